// Stand-in for the Unity engine's UI, events and event system (not the engine): the members the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable = true;
        public Transition transition = Transition.ColorTint;
    }

    // A click reaches onClick only while the button is active, enabled and interactable.
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are called in the order they were added; a listener may add or remove listeners meanwhile.
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        protected readonly List<TAction> calls = new List<TAction>();

        public void AddListener(TAction call) { calls.Add(call); }
        public void RemoveListener(TAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var call in calls.ToArray()) call(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (var call in calls.ToArray()) call(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    // Lets world objects with colliders receive pointer events; the host delivers them here.
    public class Physics2DRaycaster : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    // Loading a scene destroys every object not kept by DontDestroyOnLoad; the new scene itself is not built here.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            foreach (var go in GameObject.all.FindAll(g => g.transform.parent == null && !g.keep))
                Object.Destroy(go);
            Debug.Log("Loaded scene " + sceneName);
        }
    }
}
