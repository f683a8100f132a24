/*
 * Static lookup tables, keyed by lower-case item name, for item text and game values. The keys
 * must match exactly, case included. A name missing from itemDescriptions or itemUsabilities makes
 * a CollectableItem destroy itself. Inventory.GetWaterContainer reads waterContainerSize to pick a
 * container, and Throwable reads damage, range and poison values by its itemName. "waterball" and
 * "watergrenade" appear only in the throw tables, so they have no description for the inventory.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ItemList
{
    /// <summary>
    /// Each key here also needs an itemUsabilities entry, because the catalog InventoryItem
    /// constructor indexes that table directly after a description hit.
    /// </summary>
    public static Dictionary<string, string> itemDescriptions = new Dictionary<string, string>()
    {
        {"sword", "This is a really cool sword." },
        {"potion", "This is a delicious potion." },
        { "cup", "A small cup for water - better stay close to the stream!"},
        { "wooden canteen", "Made with love but only holds a little water."},
        { "crystal", "These are a dime a dozen down here, but they make decent ammo."},
        { "peter", "Clint's favorite wooden duck. Not super useful, but it's cute I guess."},
        { "purpleberry", "Potent but pretty purple berry."}
    };

    public static Dictionary<string, bool> itemUsabilities = new Dictionary<string, bool>()
    {
        {"sword", false },
        {"potion", true },
        {"cup", false},
        {"wooden canteen", false}, 
        {"crystal", false},
        {"peter", false},
        {"purpleberry", false}
    };

    /// <summary>
    /// Only names listed here count as water containers. A capacity of 0 would be treated by
    /// GetWaterContainer the same as having none.
    /// </summary>
    public static Dictionary<string, float> waterContainerSize = new Dictionary<string, float>()
    {
        {"cup", 1 },
        {"wooden canteen", 2 },
    };

    /// <summary>
    /// Distance from the thrower's position at which a Throwable stops, drops its collectible
    /// prefab if one is set, and destroys itself.
    /// </summary>
    public static Dictionary<string, int> throwItemRange = new Dictionary<string, int>()
    {
        {"crystal", 5 },
        {"waterball", 7 },
        { "watergrenade", 10 },
        { "purpleberry", 10 },
    };

    public static Dictionary<string, int> throwItemDamage = new Dictionary<string, int>()
    {
        {"crystal", 1 },
        {"waterball", 3 },
        { "watergrenade", 4 },
        { "purpleberry", 1 },
    };

    public static Dictionary<string, float> throwItemWaterUse = new Dictionary<string, float>()
    {
        {"crystal", 0 },
        {"waterball", 0.1f },
        { "watergrenade", 0.2f },
        { "purpleberry", 0 },
    };

    public static Dictionary<string, bool> throwItemFromInventory = new Dictionary<string, bool>()
    {
        {"crystal", true },
        {"waterball", false },
        { "watergrenade", false },
        { "purpleberry", true },
    };

    public static Dictionary<string, float> throwItemPoisonTime = new Dictionary<string, float>()
    {
        {"crystal", 0f },
        {"waterball", 0f },
        { "watergrenade", 0f },
        { "purpleberry", 30f },
    };

    /// <summary>
    /// Throwable uses the poisoning GetHit overload only when this value is above 0, and in that
    /// case skips the push. For "purpleberry" that means 0.1 over the 30 from throwItemPoisonTime.
    /// </summary>
    public static Dictionary<string, float> throwItemPoisonAmount = new Dictionary<string, float>()
    {
        {"crystal", 0f },
        {"waterball", 0f },
        { "watergrenade", 0f },
        { "purpleberry", 0.1f },
    };
}
