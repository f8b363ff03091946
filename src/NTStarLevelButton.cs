/*
 * A level select button. Init, run from Start, checks levelIndex against LevelManager's level
 * count. It then wires a click to set the current level and load the Game scene, and reads the
 * level's saved prefs to set availability and stars. The label shows the index plus one, and each
 * earned star shows starOn. An unavailable level becomes non-interactable and, unless the Button
 * uses ColorTint, half transparent.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class NTStarLevelButton : MonoBehaviour
{
    [Header("Label")]
    public Text levelIndexLabel;

    [Header("Stars")]
    public Image star1;
    public Image star2;
    public Image star3;

    [Header("Sprites")]
    public Sprite starOff;
    public Sprite starOn;

    [HideInInspector]
    [SerializeField]
    int _levelIndex = -1;
    [HideInInspector]
    public bool forceAvaliable;

    Button button;
    Image image;

    Level level;

    Color tempColor;

    public int levelIndex
    {
        get { return _levelIndex; }
        set
        {
            _levelIndex = value;

            if (levelIndexLabel)
                levelIndexLabel.text = (_levelIndex + 1).ToString();
        }
    }

    int _stars;
    public int stars
    {
        get { return _stars; }
        set
        {
            // For example, 5 becomes 3 and -1 becomes 0.
            _stars = Mathf.Clamp(value, 0, 3);
            SetStars(_stars);
        }
    }

    bool _showStars;
    public bool showStars
    {
        get { return _showStars; }
        set
        {
            _showStars = value;
            star1.gameObject.SetActive(_showStars);
            star2.gameObject.SetActive(_showStars);
            star3.gameObject.SetActive(_showStars);
        }
    }

    bool _available;
    public bool available
    {
        get { return _available; }
        set
        {
            _available = value;
            button.interactable = _available;

            // ColorTint already shows the disabled state itself, so half alpha is applied only for
            // other transitions.
            if (button.transition != Selectable.Transition.ColorTint)
            {
                tempColor = image.color;
                tempColor.a = _available ? 1 : 0.5f;
                image.color = tempColor;
            }
        }
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // The available setter needs both components, so they are fetched before it runs.
        button = GetComponent<Button>();
        image = GetComponent<Image>();

        if (levelIndex < 0 || levelIndex >= LevelManager.instance.levelsTotal)
        {
            Debug.LogError("Incorrect level index: " + levelIndex);
            return;
        }

        // Clearing first stops repeated Init calls from stacking click listeners.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            LevelManager.instance.currentLevel = levelIndex;
            Main.LoadSceneS("Game", false);
        });

        level = LevelManager.instance.GetLevelPrefs(levelIndex);
        available = forceAvaliable || level.available || Main.unlock;
        stars = level.stars;
    }

    void SetStars(int count)
    {
        // A count of 2 gives on, on, off.
        star1.sprite = count > 0 ? starOn : starOff;
        star2.sprite = count > 1 ? starOn : starOff;
        star3.sprite = count > 2 ? starOn : starOff;
    }

}
