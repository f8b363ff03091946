// The start: builds the menu scene, then runs the typed commands, one a line, until quit or the end of input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var scene = MenuScene.Build(args);
        string line;
        while ((line = Console.ReadLine()) != null && scene.Run(line))
        {
        }
    }
}
