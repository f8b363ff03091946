using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A popup: its CanvasGroup shows it and its content when it opens and hides them when it closes, while the
/// objects stay active. onOpenPanel is raised when it opens, onClosePanel when closing starts and
/// onPanelClosed once it is closed.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class PopupPanel : MonoBehaviour
{
    public UnityEvent onOpenPanel;
    public UnityEvent onClosePanel;
    public UnityEvent onPanelClosed;

    public bool isShowing { get; private set; }

    CanvasGroup group { get { return GetComponent<CanvasGroup>(); } }

    /// <summary>
    /// Animated, it fades in over a few frames; otherwise it shows at once.
    /// </summary>
    public void OpenPanel(bool animated = true)
    {
        isShowing = true;
        group.alpha = animated ? 0 : 1;
        group.blocksRaycasts = true;
        onOpenPanel.Invoke();
    }

    public void ClosePanel()
    {
        if (!isShowing)
            return;

        onClosePanel.Invoke();
        isShowing = false;
        group.alpha = 0;
        group.blocksRaycasts = false;
        onPanelClosed.Invoke();
    }

    void Update()
    {
        if (isShowing && group.alpha < 1)
            group.alpha = Mathf.Clamp(group.alpha + 0.1f, 0, 1);
    }
}
