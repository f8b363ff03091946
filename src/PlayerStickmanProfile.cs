/*
 * Keeps the crystal count and the five equipped item ids in PlayerPrefs, reading and writing them
 * on every access. EquipmentPopupController sets the slot ids when an item is picked.
 */
using UnityEngine;

/// <summary>
/// The player's crystals and equipped items, kept in PlayerPrefs. An empty slot's item id is "".
/// </summary>
public static class PlayerStickmanProfile
{
    public static void AddCrystal(int count)
    {
        // A missing key reads as 0, so the first AddCrystal(5) stores 5; a negative count
        // subtracts.
        PlayerPrefs.SetInt("Crystals", PlayerPrefs.GetInt("Crystals") + count);
    }

    public static string LeftHandId { get { return PlayerPrefs.GetString("LeftHandId"); } set { PlayerPrefs.SetString("LeftHandId", value); } }
    public static string RightHandId { get { return PlayerPrefs.GetString("RightHandId"); } set { PlayerPrefs.SetString("RightHandId", value); } }
    public static string HelmetId { get { return PlayerPrefs.GetString("HelmetId"); } set { PlayerPrefs.SetString("HelmetId", value); } }
    public static string ChestGuardId { get { return PlayerPrefs.GetString("ChestGuardId"); } set { PlayerPrefs.SetString("ChestGuardId", value); } }
    public static string BootsId { get { return PlayerPrefs.GetString("BootsId"); } set { PlayerPrefs.SetString("BootsId", value); } }
}
