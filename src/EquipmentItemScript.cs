using UnityEngine;

/// <summary>
/// One item's button in an equipment picker.
/// </summary>
public class EquipmentItemScript : MonoBehaviour
{
    public string itemId;
}
