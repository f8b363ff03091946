/*
 * A clickable 2D sprite that receives EventSystem pointer events through its Collider2D. Pressing
 * marks it pressed, applies the transition (a sprite swap or shrinking by scaleFactor) and fires
 * onDown. A click, or the pointer leaving while pressed, undoes the transition and fires onClick.
 * When it is not interactable, presses are ignored and the sprite shows disabledSprite or half
 * alpha.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Collider2D))]
[ExecuteInEditMode]
public class WorldButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerExitHandler
{

    public enum Transition
    {
        None,
        SpriteSwap,
        Scale
    }

    const float disabledAlpha = 0.5f;
    public Transition transition;

    public Sprite normalSprite;
    public Sprite pressedSprite;
    public Sprite disabledSprite;

    [SerializeField]
    public GOUnityEvent onDown;
    [SerializeField]
    public GOUnityEvent onClick;

    [HideInInspector]
    public bool pressed;
    [HideInInspector]
    [SerializeField]
    bool _interactable = true;
    public bool interactable
    {
        get
        {
            return _interactable;
        }

        set
        {
            _interactable = value;
            // With SpriteSwap and a disabledSprite, the sprite itself changes, and re-enabling
            // picks the pressed or normal sprite; otherwise the alpha becomes 1 or 0.5.
            if (transition == Transition.SpriteSwap && disabledSprite != null)
                spriteRenderer.sprite = value ? (pressed ? pressedSprite : normalSprite) : disabledSprite;
            else
            {
                var color = spriteRenderer.color;
                color.a = value ? 1 : disabledAlpha;
                spriteRenderer.color = color;
            }
        }
    }

    public float scaleFactor = 0.9f;

    SpriteRenderer sr;
    public SpriteRenderer spriteRenderer
    {
        get
        {
            // Fetched on first use, so the property works in edit mode and before Awake.
            if (sr == null)
                sr = GetComponent<SpriteRenderer>();
            return sr;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (interactable)
            ButtonPress();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (interactable && pressed)
            ButtonClick();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving a pressed button ends the press and also raises onClick.
        if (interactable && pressed)
            ButtonClick();
    }

    void Awake()
    {
        // Keeps the renderer's starting sprite so SpriteSwap can restore it after a press.
        if (normalSprite == null)
            normalSprite = spriteRenderer.sprite;

        if (transition == Transition.SpriteSwap && pressedSprite == null)
        {
            Debug.LogError(gameObject.name + ": Не указан спрайт нажатого состояния!");
        }
    }

    void ButtonPress()
    {
        pressed = true;
        switch (transition)
        {
            case Transition.None: break;

            case Transition.SpriteSwap:
                spriteRenderer.sprite = pressedSprite;
                break;

            case Transition.Scale:
                // A scale of 1 becomes 0.9 here and returns to 1 in ButtonClick.
                transform.localScale *= scaleFactor;
                break;
        }

        onDown.Invoke(gameObject);
    }

    void ButtonClick()
    {
        pressed = false;
        switch (transition)
        {
            case Transition.None: break;

            case Transition.SpriteSwap:
                spriteRenderer.sprite = normalSprite;
                break;

            case Transition.Scale:
                transform.localScale /= scaleFactor;
                break;
        }
        onClick.Invoke(gameObject);
    }

    [System.Serializable]
    public class GOUnityEvent : UnityEngine.Events.UnityEvent<GameObject>
    {
    }

}
