/*
 * Lets a UI element or a 2D world object be dragged by the pointer and dropped into a
 * DragNDropPlaceholder. Awake gives UI objects a CanvasGroup, and gives other objects a trigger
 * BoxCollider2D plus a Physics2DRaycaster on the main camera. OnBeginDrag stores the object and
 * its parent placeholder in static fields and stops the object blocking raycasts, so the OnDrop of
 * a placeholder under it can replace currentPlaceholder. OnEndDrag then sends the object to
 * whichever placeholder is current, tweened or at once, and CompleteDrag parents it there and
 * raises the events.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine;

public class DragNDropObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private const float returnSpeed = 15;

    [Header("Events")][SerializeField]
    public UnityEvent onDragStarted;
    [Header("Events")][SerializeField]
    public UnityEvent onDragCompleted;
    public bool useTweenForReturn = true;
    public LeanTweenType easeType = LeanTweenType.easeInOutCubic;

    public static GameObject draggingObject;
    /// <summary>
    /// Holds the slot the object came from until a placeholder's OnDrop replaces it; OnEndDrag
    /// sends the object to whatever this holds at that point.
    /// </summary>
    public static DragNDropPlaceholder currentPlaceholder;

    CanvasGroup group;
    BoxCollider2D bc;
    Vector3 initScale;
    Vector3 tempV3;

    void Awake()
    {
        //RectTransform for UI 
        if(GetComponent<RectTransform>() != null)
        {   
            group = GetComponent<CanvasGroup>();
            if(group == null)
            {
                group = gameObject.AddComponent<CanvasGroup>();
            }
        }
        else // if not, add collider if not exist
        {
            if(Camera.main.gameObject.GetComponent<Physics2DRaycaster>() == null)
                Camera.main.gameObject.AddComponent<Physics2DRaycaster>();
            bc = GetComponent<BoxCollider2D>();
            if(bc == null)
            {
                bc = gameObject.AddComponent<BoxCollider2D>();
            }
            bc.isTrigger = true;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        draggingObject = gameObject;
        // A parent without a DragNDropPlaceholder gives null, which leaves the object nowhere to
        // return to.
        currentPlaceholder = transform.parent != null ? transform.parent.GetComponent<DragNDropPlaceholder>() : null;

        initScale = transform.localScale;
        if (currentPlaceholder != null)
        {
            // This keeps the world position and leaves the placeholder with no children, so its
            // item getter reports it as empty and it can accept the object back.
            transform.SetParent(transform.root, true);
        }

        if (bc && transform.parent != null)
        {
            // Divides the world scale by the new parent's lossy scale so the object keeps its size on
            // screen after reparenting, e.g. a world scale of 1 under a parent scaled 2 becomes 0.5.
            tempV3 = transform.lossyScale;
            tempV3.x /= transform.parent.lossyScale.x;
            tempV3.y /= transform.parent.lossyScale.y;
            tempV3.z /= transform.parent.lossyScale.z;
            transform.localScale = tempV3;
        }

        if (group)
        {
            group.blocksRaycasts = false;
        }

        if (bc)
        {
            bc.enabled = false;
        }

        onDragStarted.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Assigning a Vector2 sets z to 0.
        transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);   
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (group)
        {
            group.blocksRaycasts = true;
        }

        if (bc)
        {
            bc.enabled = true;
        }

        // Without a placeholder, the object stays where it was released with its scale restored,
        // and onDragCompleted is not raised.
        if (currentPlaceholder == null)
        {
            transform.localScale = initScale;
            draggingObject = null;
            return;
        }

        if (useTweenForReturn)
        {
            // The duration is the distance divided by 15, capped at 0.4 s: 3 units gives 0.2 s,
            // and 9 units gives 0.6 s, which is capped to 0.4 s.
            float distance = Vector2.Distance(transform.position, currentPlaceholder.transform.position);
            LeanTween.move(gameObject, currentPlaceholder.transform.position, Mathf.Clamp(distance/returnSpeed, 0, 0.4f)).setEase(easeType).setOnComplete(CompleteDrag).setIgnoreTimeScale(true);
        }
        else
        {
            CompleteDrag();
        }  
    }

    void CompleteDrag()
    {
        transform.SetParent(currentPlaceholder.transform, false);
        transform.localPosition = Vector3.zero;
        transform.localScale = initScale;

        //call to event
        onDragCompleted.Invoke();
        // Passes whether the object is in this placeholder's allowed list, even when
        // onlyAllowedObjects is off.
        currentPlaceholder.onItemDropped.Invoke(gameObject, currentPlaceholder.CheckAllowedObjects(this));

        draggingObject = null;
    }
}
