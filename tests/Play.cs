using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one world per process: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's own scene for a test and reads what the scripts printed.
/// </summary>
public abstract class Play
{
    protected MenuScene scene;
    readonly StringWriter console = new StringWriter();

    protected void Start(params string[] args)
    {
        Console.SetOut(console);
        scene = MenuScene.Build(args);
    }

    protected void Run(params string[] commands)
    {
        foreach (var command in commands)
            scene.Run(command);
    }

    // Clicks each crystal pack once and reads the player's crystals after each click.
    protected int[] CrystalsAfterEachPack()
    {
        return new[] { "Pack1", "Pack2", "Pack3" }.Select(pack =>
        {
            Run("click " + pack);
            return PlayerPrefs.GetInt("Crystals");
        }).ToArray();
    }

    protected string Output { get { return console.ToString(); } }

    protected int Count(string text) { return Regex.Matches(Output, Regex.Escape(text)).Count; }

    // An active object of the scene by name, hidden by its popup or not.
    protected static T Get<T>(string name)
    {
        return Object.FindObjectsOfType<Transform>().First(t => t.name == name).GetComponent<T>();
    }

    protected static PurchaceMessagePopup Message { get { return Object.FindObjectOfType<PurchaceMessagePopup>(); } }
}
