using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The item picker of one body part: a button for each item under it. A bought item's button equips the
/// item in that slot, raises OnItemButtonClicked and closes the picker; the others cannot be pressed.
/// </summary>
public class EquipmentPopupController : PopupPanel
{
    public BodyPart bodyPart;

    public event Action<BodyPart, string> OnItemButtonClicked;

    readonly List<EquipmentItemScript> itemButtons = new List<EquipmentItemScript>();

    public void InitItems(ItemParameters[] items)
    {
        foreach (var item in items)
        {
            var itemObject = new GameObject(item.id, typeof(RectTransform));
            itemObject.transform.SetParent(transform, false);
            var button = itemObject.AddComponent<Button>();
            button.interactable = item.isBought;
            var itemButton = itemObject.AddComponent<EquipmentItemScript>();
            itemButton.itemId = item.id;
            itemButtons.Add(itemButton);
            button.onClick.AddListener(() => Equip(itemButton.itemId));
        }
    }

    void Equip(string itemId)
    {
        switch (bodyPart)
        {
            case BodyPart.LeftHand:
                PlayerStickmanProfile.LeftHandId = itemId;
                break;
            case BodyPart.RightHand:
                PlayerStickmanProfile.RightHandId = itemId;
                break;
            case BodyPart.Head:
                PlayerStickmanProfile.HelmetId = itemId;
                break;
            case BodyPart.Chest:
                PlayerStickmanProfile.ChestGuardId = itemId;
                break;
            case BodyPart.Legs:
                PlayerStickmanProfile.BootsId = itemId;
                break;
        }

        if (OnItemButtonClicked != null)
            OnItemButtonClicked(bodyPart, itemId);
        ClosePanel();
    }

    /// <summary>
    /// That item's button, or null.
    /// </summary>
    public EquipmentItemScript GetItemButton(string itemId)
    {
        return itemButtons.Find(x => x.itemId == itemId);
    }
}
