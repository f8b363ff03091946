/*
 * Holds scene-wide references to sound effects and HUD text labels, reached through a single
 * instance that is looked up lazily.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameVaraibles : MonoBehaviour {

    private static GameVaraibles _instance = null;
    public static GameVaraibles instance
    {
        get 
        {
            if (_instance == null)
            {
                // Runs on first access, or again after the cached object is destroyed, because
                // Unity's == treats destroyed objects as null; it yields null if the scene has
                // none.
                _instance = GameObject.FindObjectOfType<GameVaraibles>();
            }
            return _instance;
        }
    }

    public NTSound UpSound;
    public NTSound DownSound;
    public NTSound HealSound;
    /// <summary>
    /// Holds several punch sounds rather than one.
    /// </summary>
    public NTSound[] PunchSound;
    public NTSound BlockSound;
    public NTSound PowerSound;
    public NTSound ShieldSound;
    public NTSound FistSound;
    public NTSound FootSound;
    public NTSound WinSound;
    public NTSound LoseSound;
    public NTSound LevelUpSound;

    public Text LevelLabel;
    public Text HintLabel;
    public Text ScoreLabel;
}
