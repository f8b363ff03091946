using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts shown to the player, by key, read from Resources/Localization ("key=text", one a line).
/// </summary>
public static class Localization
{
    static Dictionary<string, string> texts;

    /// <summary>
    /// An unknown key returns the key itself.
    /// </summary>
    public static string GetText(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            foreach (var line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }

        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
