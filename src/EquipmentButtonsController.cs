/*
 * Manages five equipment slot buttons (left hand, right hand, head, chest, legs) and their item
 * popups. Init runs once, from Start or from an earlier call. It builds a name-to-sprite lookup
 * and wires each button to open its popup if any item of that slot's types is bought, or to open
 * the shop otherwise. It then paints every button from the player's current equipment, fills each
 * popup and subscribes to its item clicks. UpdateButtonView repaints one button, choosing a
 * background by item class and an icon by id, then raises OnButtonViewUpdated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentButtonsController : MonoBehaviour
{
    public EquipmentPopupController leftHandPopup;
    public EquipmentPopupController rightHandPopup;
    public EquipmentPopupController headPopup;
    public EquipmentPopupController bodyPopup;
    public EquipmentPopupController legsPopup;

    public EquipmentIconButton leftHandButton;
    public EquipmentIconButton rightHandButton;
    public EquipmentIconButton headButton;
    public EquipmentIconButton bodyButton;
    public EquipmentIconButton legsButton;

    public Sprite emptyBack;
    public Sprite bronzeBack;
    public Sprite silverBack;
    public Sprite goldenBack;

    /// <summary>
    /// Keyed by sprite name across all five icon arrays, so item ids must equal sprite names.
    /// </summary>
    Dictionary<string, Sprite> iconsDictionary;
    public Sprite[] weaponIcons;
    public Sprite[] helmetIcons;
    public Sprite[] shieldIcons;
    public Sprite[] bodyClothIcons;
    public Sprite[] bootsIcons;

    /// <summary>
    /// Kept separate from inited because GetIconSprite may build the dictionary before Init runs.
    /// </summary>
    bool dictionaryInited;

    bool inited;

    /// <summary>
    /// Raised after each repaint with the slot and the item id that was given to UpdateButtonView.
    /// </summary>
    public event Action<BodyPart, string> OnButtonViewUpdated;

    /// <summary>
    /// Any other body part opens nothing.
    /// </summary>
    public void OpenPanel(BodyPart bodyPart)
    {
        switch (bodyPart)
        {
            case BodyPart.Head:
                headPopup.OpenPanel();
                break;
            case BodyPart.Chest:
                bodyPopup.OpenPanel();
                break;
            case BodyPart.LeftHand:
                leftHandPopup.OpenPanel();
                break;
            case BodyPart.RightHand:
                rightHandPopup.OpenPanel();
                break;
            case BodyPart.Legs:
                legsPopup.OpenPanel();
                break;
        }
    }

    void InitDictionary()
    {
        if (dictionaryInited) return;

        // The capacity is the total icon count, so adding entries never resizes the dictionary.
        iconsDictionary = new Dictionary<string, Sprite>(weaponIcons.Length + helmetIcons.Length + shieldIcons.Length + bodyClothIcons.Length + bootsIcons.Length);
        Sprite[][] iconArrays = { weaponIcons, helmetIcons, shieldIcons, bodyClothIcons, bootsIcons };
        foreach (var iconsArray in iconArrays)
            foreach (var icon in iconsArray)
            {
                // A name seen twice, in one array or across arrays, is logged, and the first
                // sprite with that name is kept.
                try
                {
                    iconsDictionary.Add(icon.name, icon);
                }
                catch (ArgumentException)
                {
                    Debug.LogError("Dictionary already contains key " + icon.name);
                }
            }

        dictionaryInited = true;
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Listeners are added below, so a second run would make each click fire twice.
        if (inited) return;

        inited = true;

        InitDictionary();

        //Buttons on main panel:

        leftHandButton.button.onClick.AddListener(() =>
        {
            // The left hand takes weapons and shields; its popup opens only if one of them is
            // bought, otherwise the weapon shop opens.
            if (Array.Exists(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Weapon, ItemType.Shield }, true, true), x => x.isBought))
                OpenPanel(BodyPart.LeftHand);
            else
                StickmanMain.instance.OpenShop(ItemType.Weapon);
        });

        rightHandButton.button.onClick.AddListener(() =>
        {
            if (Array.Exists(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Weapon }, true, true), x => x.isBought))
                OpenPanel(BodyPart.RightHand);
            else
                StickmanMain.instance.OpenShop(ItemType.Weapon);
        });

        headButton.button.onClick.AddListener(() =>
        {
            if (Array.Exists(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Helmet }, true, true), x => x.isBought))
                OpenPanel(BodyPart.Head);
            else
                StickmanMain.instance.OpenShop(ItemType.Helmet);
        });

        bodyButton.button.onClick.AddListener(() =>
        {
            if (Array.Exists(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Chestguard }, true, true), x => x.isBought))
                OpenPanel(BodyPart.Chest);
            else
                StickmanMain.instance.OpenShop(ItemType.Chestguard);
        });

        legsButton.button.onClick.AddListener(() =>
        {
            if (Array.Exists(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Boots }, true, true), x => x.isBought))
                OpenPanel(BodyPart.Legs);
            else
                StickmanMain.instance.OpenShop(ItemType.Boots);
        });

        //starting buttons update
        UpdateButtonView(BodyPart.LeftHand, PlayerStickmanProfile.LeftHandId);
        UpdateButtonView(BodyPart.RightHand, PlayerStickmanProfile.RightHandId);
        UpdateButtonView(BodyPart.Head, PlayerStickmanProfile.HelmetId);
        UpdateButtonView(BodyPart.Chest, PlayerStickmanProfile.ChestGuardId);
        UpdateButtonView(BodyPart.Legs, PlayerStickmanProfile.BootsId);

        //Callbacks on item clicked(selected) in popups inited 
        leftHandPopup.InitItems(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Weapon, ItemType.Shield }, true, true));
        rightHandPopup.InitItems(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Weapon }, true, true));
        headPopup.InitItems(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Helmet }, true, true));
        bodyPopup.InitItems(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Chestguard }, true, true));
        legsPopup.InitItems(AllXmlParameters.itemsInfo.GetAllItems(new ItemType[] { ItemType.Boots }, true, true));

        // Popup events carry (BodyPart, string), so a chosen item repaints the matching button
        // directly.
        leftHandPopup.OnItemButtonClicked += UpdateButtonView;
        rightHandPopup.OnItemButtonClicked += UpdateButtonView;
        headPopup.OnItemButtonClicked += UpdateButtonView;
        bodyPopup.OnItemButtonClicked += UpdateButtonView;
        legsPopup.OnItemButtonClicked += UpdateButtonView;
    }

    public Sprite GetIconSprite(string id)
    {
        // A null or empty id means an empty slot: no icon is shown, and the dictionary is not
        // touched.
        if (id == null || id == string.Empty)
            return null;

        // Builds the dictionary on demand, so icon lookups work even before Init.
        InitDictionary();

        Sprite result = null;
        // An unknown id is logged and gives null, which ChangeIcon shows as a hidden icon.
        try
        {
            result = iconsDictionary[id];
        }
        catch (KeyNotFoundException)
        {
            Debug.LogError("id " + id + " not found in dictionary");
        }

        return result;
    }

    Sprite GetBackSprite(string itemID)
    {
        // An empty slot gets emptyBack; otherwise the item's class picks the bronze, silver or
        // gold background.
        if (itemID == null || itemID == string.Empty)
            return emptyBack;

        switch (AllXmlParameters.itemsInfo.GetItemParameters(itemID).itemClass)
        {
            case ItemClass.Bronze:
                return bronzeBack;
            case ItemClass.Silver:
                return silverBack;
            case ItemClass.Gold:
                return goldenBack;
            default:
                Debug.LogError("Unknown error. Probably unknown ItemClass");
                // Any other class logs an error and leaves the background sprite null.
                return null;
        }
    }

    void UpdateButtonView(BodyPart bodyPart, string newItemID)
    {
        EquipmentIconButton buttonToChange = null;
        switch (bodyPart)
        {
            case BodyPart.Head:
                buttonToChange = headButton;
                break;
            case BodyPart.LeftHand:
                buttonToChange = leftHandButton;
                break;
            case BodyPart.RightHand:
                buttonToChange = rightHandButton;
                break;
            case BodyPart.Chest:
                buttonToChange = bodyButton;
                break;
            case BodyPart.Legs:
                buttonToChange = legsButton;
                break;
            default:
                Debug.LogError("Wrong Body Part");
                break;
        }
        // The background is set first, then the icon, and listeners are told only after both are
        // applied.
        buttonToChange.ChangeBack(GetBackSprite(newItemID));
        buttonToChange.ChangeIcon(GetIconSprite(newItemID));
        if (OnButtonViewUpdated != null)
            OnButtonViewUpdated(bodyPart, newItemID);
    }

    public EquipmentItemScript GetItemButtonByID(BodyPart bodyPart, string itemID)
    {
        // A null or empty id returns null without asking any popup.
        if (itemID == null || itemID.Equals(string.Empty))
            return null;

        switch (bodyPart)
        {
            case BodyPart.LeftHand:
                return leftHandPopup.GetItemButton(itemID);
            case BodyPart.RightHand:
                return rightHandPopup.GetItemButton(itemID);
            case BodyPart.Head:
                return headPopup.GetItemButton(itemID);
            case BodyPart.Legs:
                return legsPopup.GetItemButton(itemID);
            case BodyPart.Chest:
                return bodyPopup.GetItemButton(itemID);
            default:
                Debug.LogError("Wrong body part " + bodyPart.ToString());
                return null;
        }
    }
}
