using UnityEngine;
using UnityEngine.Events;

//choose keycode or "anyKey" to fire events. if proper key is pressed, event onKeyPressed will be invoked.
//nothing is invoked while a modifier key is held or a mouse button is pressed
public class KeyboardKeyEvent : MonoBehaviour
{
    public bool anyKey;
    public KeyCode keyCode;
    public UnityEvent onKeyPresssed;

    void Update()
    {
        // Skips shortcuts like Ctrl+key, and clicks, which anyKeyDown also counts as key presses.
        if (
            Input.GetKey(KeyCode.LeftCommand) ||
            Input.GetKey(KeyCode.RightCommand) ||
            Input.GetKey(KeyCode.LeftAlt) ||
            Input.GetKey(KeyCode.RightAlt) ||
            Input.GetKey(KeyCode.LeftControl) ||
            Input.GetKey(KeyCode.RightControl) ||
            Input.GetMouseButtonDown(0) ||
            Input.GetMouseButtonDown(1) ||
            Input.GetMouseButtonDown(2)
        )
            return;

        if (enabled && gameObject.activeSelf)
            if ((anyKey && Input.anyKeyDown) || (!anyKey && Input.GetKeyDown(keyCode)))
                onKeyPresssed.Invoke();
    }
}
