/*
 * Shows an equipment slot: its own Image is the background and its first child's Image is the item
 * icon, both set through ChangeBack and ChangeIcon.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class EquipmentIconButton : MonoBehaviour {

    public Button button { get; private set; }
    private Image back;
    private Image icon;

    bool inited;

    void Init()
    {
        if(inited)
            return;

        inited = true;

        button = GetComponent<Button>();
        back = GetComponent<Image>();
        icon = transform.GetChild(0).GetComponent<Image>();
    }

    void Awake()
    {
        Init();
    }

    public void ChangeIcon(Sprite newSprite)
    {
        // A null sprite hides the icon instead of drawing an empty one.
        if (newSprite == null)
            icon.enabled = false;
        else
        {
            icon.enabled = true;
            icon.sprite = newSprite;
        }

    }

    public void ChangeBack(Sprite newBack)
    {
        back.sprite = newBack;
    }
}
