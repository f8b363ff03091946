/*
 * Drives the equipment screen in the scene that Play builds. Clicking a slot opens its picker, and
 * picking an item sets it on the static PlayerStickmanProfile, redraws the slot and raises
 * OnButtonViewUpdated with the body part and id. A slot with nothing bought opens the shop
 * instead, and items not bought or unknown ids are expected to change nothing and give null.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EquipmentTests : Play
{
    static EquipmentIconButton Slot(string name) { return Get<EquipmentIconButton>(name); }
    static Image Back(string slot) { return Get<Image>(slot); }
    /// <summary>
    /// The slot's background is the Image on the slot itself; the item icon is the Image on its
    /// first child.
    /// </summary>
    static Image Icon(string slot) { return Get<EquipmentIconButton>(slot).transform.GetChild(0).GetComponent<Image>(); }

    [Fact]
    public void PickingAnItemEquipsItAndRedrawsItsSlot()
    {
        Start();
        Run("frames 1");
        Assert.Equal("emptyBack", Back("LeftHandSlot").sprite.name);
        Assert.False(Icon("LeftHandSlot").enabled);
        string updated = null;
        Object.FindObjectOfType<EquipmentButtonsController>().OnButtonViewUpdated += (part, id) => updated = part + " " + id;

        Run("click LeftHandSlot");
        var picker = Get<EquipmentPopupController>("LeftHandPicker");
        Assert.True(picker.isShowing);
        Run("click wooden_shield");
        Assert.Equal("wooden_shield", PlayerStickmanProfile.LeftHandId);
        // The background follows the picked item: bronzeBack for wooden_shield here, and
        // silverBack for knight_armour below.
        Assert.Equal("bronzeBack", Back("LeftHandSlot").sprite.name);
        Assert.True(Icon("LeftHandSlot").enabled);
        Assert.Equal("wooden_shield", Icon("LeftHandSlot").sprite.name);
        Assert.Equal("LeftHand wooden_shield", updated);
        Assert.False(picker.isShowing);

        Run("click ChestSlot", "click knight_armour");
        Assert.Equal("knight_armour", PlayerStickmanProfile.ChestGuardId);
        Assert.Equal("silverBack", Back("ChestSlot").sprite.name);
        Assert.Equal("wooden_shield", PlayerStickmanProfile.LeftHandId);
    }

    [Fact]
    public void ASlotWithNothingBoughtOpensTheShopOnItsKind()
    {
        Start();
        Run("frames 1", "click LegsSlot");
        var shop = Get<StickmanShopPopup>("ShopPopup");
        Assert.True(shop.isShowing);
        // itemTabs is indexed by ItemType, so LegsSlot is expected to open the Boots tab.
        Assert.True(shop.itemTabs[(int)ItemType.Boots].activeSelf);
        Assert.False(shop.noAdsTab.activeSelf);
        Assert.False(Get<EquipmentPopupController>("LegsPicker").isShowing);
    }

    [Fact]
    public void ItemsNotBoughtCannotBePickedAndUnknownIdsHaveNoIcon()
    {
        Start();
        Run("frames 1", "click RightHandSlot");
        var mace = Get<EquipmentPopupController>("RightHandPicker").GetItemButton("mace");
        Assert.False(mace.GetComponent<Button>().interactable);
        Run("click mace");
        // The mace is not interactable, so the click leaves RightHandId empty.
        Assert.Equal("", PlayerStickmanProfile.RightHandId);
        Assert.Null(Get<EquipmentPopupController>("RightHandPicker").GetItemButton("unknown"));

        var equipment = Object.FindObjectOfType<EquipmentButtonsController>();
        Assert.Null(equipment.GetIconSprite("unknown"));
        Assert.Contains("id unknown not found in dictionary", Output);
        // An empty id finds no button, while a known id gives the same button the picker holds.
        Assert.Null(equipment.GetItemButtonByID(BodyPart.RightHand, ""));
        Assert.Same(mace, equipment.GetItemButtonByID(BodyPart.RightHand, "mace"));
    }
}
