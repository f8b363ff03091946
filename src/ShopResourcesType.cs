/*
 * Lists the shop resource kinds: Gold, Crystal and Energy.
 */
using UnityEngine;


public enum ShopResourcesType {
    Gold,
    Crystal,
    Energy
}
