using UnityEngine;

/// <summary>
/// The levels: how many there are, the one to play and each one's saved progress ("LevelStars" + index in
/// PlayerPrefs). It outlives scene loads, so the level chosen on the menu is still there in the "Game" scene.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public int levelsTotal;
    public int currentLevel;

    private static LevelManager _instance;
    public static LevelManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<LevelManager>();
            return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The first level is always available; any other once the one before it has stars.
    /// </summary>
    public Level GetLevelPrefs(int index)
    {
        return new Level
        {
            stars = PlayerPrefs.GetInt("LevelStars" + index),
            available = index == 0 || PlayerPrefs.GetInt("LevelStars" + (index - 1)) > 0
        };
    }
}
