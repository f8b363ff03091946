using AMConfigsParser;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Build-wide settings and scene loading.
/// </summary>
public static class Main
{
    /// <summary>
    /// "pro" builds have no in-app store; this build is the free one.
    /// </summary>
    public static readonly string payment = "free";
    /// <summary>
    /// Unlocks every level and removes the no-ads offer; locked in this build.
    /// </summary>
    public static readonly bool unlock = false;

    /// <summary>
    /// Reads this build's params through AMConfigsParser and logs them.
    /// </summary>
    public static void CheckBuildParams()
    {
        Debug.Log("Build params: innerID " + AMParseJsonConfig.GetAMBuildParams().innerID);
    }

    /// <summary>
    /// With showAd, an interstitial is shown before the scene loads.
    /// </summary>
    public static void LoadSceneS(string sceneName, bool showAd)
    {
        if (showAd)
            AMEvents.Ad.Interstitial.ShowInterstitial();
        SceneManager.LoadScene(sceneName);
    }
}
