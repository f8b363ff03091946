/*
 * A drop target that claims a drag by setting DragNDropObject.currentPlaceholder when it is empty
 * or allows several objects, and, if it is restricted, only when the dragged object is on its
 * list.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine;

public class DragNDropPlaceholder : MonoBehaviour, IDropHandler
{
    [System.Serializable]
    public class GOBoolUnityEvent : UnityEvent<GameObject, bool>
    {
    }

    public bool allowMultipleObjects;
    public bool onlyAllowedObjects;
    public DragNDropObject[] allowedObjects;

    [SerializeField]
    public GOBoolUnityEvent onItemDropped;

    /// <summary>
    /// Null when there are no children; otherwise the first DragNDropObject found among them.
    /// </summary>
    public DragNDropObject item
    {
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetComponentInChildren<DragNDropObject>();
            }
            else
            {
                return null;
            }
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (allowMultipleObjects || item == null)
        {
            // A rejected drop leaves currentPlaceholder unchanged, so the object goes back to its
            // previous slot.
            if (onlyAllowedObjects && CheckAllowedObjects(DragNDropObject.draggingObject.GetComponent<DragNDropObject>()) || !onlyAllowedObjects)
            {
                DragNDropObject.currentPlaceholder = this;
            }
        }

    }

    public bool CheckAllowedObjects(DragNDropObject dObject)
    {
        foreach (DragNDropObject d in allowedObjects)
        {
            // Matches exact component instances; an empty list returns false.
            if (d.Equals(dObject))
            {
                return true;
            }
        }

        return false;
    }


}
