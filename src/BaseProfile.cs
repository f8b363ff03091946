using UnityEngine;

/// <summary>
/// The player's base profile. buyNOAD, kept in PlayerPrefs, is true until no-ads is bought.
/// </summary>
public class BaseProfile
{
    public static readonly BaseProfile instance = new BaseProfile();

    public bool buyNOAD
    {
        get { return PlayerPrefs.GetInt("buyNOAD", 1) == 1; }
        set { PlayerPrefs.SetInt("buyNOAD", value ? 1 : 0); }
    }
}
