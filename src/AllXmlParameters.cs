using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The game's parameters, read from the XML data files in Resources.
/// </summary>
public static class AllXmlParameters
{
    public static readonly ItemsInfo itemsInfo = new ItemsInfo(Resources.Load<TextAsset>("Items").text);
}

/// <summary>
/// The items of Resources/Items.xml. An item's id is the name of its icon sprite.
/// </summary>
public class ItemsInfo
{
    readonly ItemParameters[] items;

    public ItemsInfo(string xml)
    {
        items = XDocument.Parse(xml).Root.Elements("item").Select(x => new ItemParameters
        {
            id = (string)x.Attribute("id"),
            itemType = (ItemType)Enum.Parse(typeof(ItemType), (string)x.Attribute("type")),
            itemClass = (ItemClass)Enum.Parse(typeof(ItemClass), (string)x.Attribute("class")),
            isBought = (bool?)x.Attribute("bought") == true
        }).ToArray();
    }

    /// <summary>
    /// The items of those types: the bought ones if includeBought, the others if includeNotBought.
    /// </summary>
    public ItemParameters[] GetAllItems(ItemType[] types, bool includeBought, bool includeNotBought)
    {
        return Array.FindAll(items, x => Array.IndexOf(types, x.itemType) >= 0 && (x.isBought ? includeBought : includeNotBought));
    }

    /// <summary>
    /// The item with that id, or null.
    /// </summary>
    public ItemParameters GetItemParameters(string id)
    {
        return Array.Find(items, x => x.id == id);
    }
}

public class ItemParameters
{
    public string id;
    public ItemType itemType;
    public ItemClass itemClass;
    public bool isBought;
}
