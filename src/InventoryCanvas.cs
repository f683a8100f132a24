/*
 * Keeps the player's items in a scene singleton. Awake stores the first Inventory in a static
 * field and destroys any later one's game object, so PlayerInventory always returns the first.
 * Items are matched by name, with one entry per name whose Amount holds the count. AddItem merges
 * into an existing entry or appends a new one, and RemoveItem subtracts and drops the entry once
 * its Amount is zero or less. Unless silent is set, changes raise an alert through AlertDisplay.
 * InventoryItem is the serializable name, description, usability and amount record, built from
 * explicit values or looked up in ItemList.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[System.Serializable]
public class Inventory: MonoBehaviour
{

    /// <summary>
    /// Null until the first Inventory's Awake runs, so PlayerInventory reads before then return
    /// null.
    /// </summary>
    private static Inventory _inventory = null;
    public static Inventory PlayerInventory //a way to access player's inventory for adding items and checking if some items are available
    {
        get
        {
            return _inventory;
        }
    }
    
    private List<InventoryItem> items = new List<InventoryItem>();
    /// <summary>
    /// Returns the live list, not a copy, so changes made through it change the inventory itself.
    /// </summary>
    public List<InventoryItem> Items //getter for use in inventorycontroller
    {
        get
        {
            return items;
        }
    }

    private void Awake()
    {
        // The duplicate's whole game object is destroyed, not just this component.
        if(_inventory != null && _inventory != this)
        {
            Destroy(this.gameObject);
            return;
        }
        Inventory._inventory = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public bool ContainsItem(string item)
    {
        foreach(InventoryItem i in items)
        {
            if (i.Name.Equals(item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false only when no entry has the name, even if fewer than amount were held. Example:
    /// "crystal" at 3 with RemoveItem("crystal", 5) becomes -2, is removed, and returns true. The
    /// return right after items.Remove stops the foreach from continuing over the changed list.
    /// </summary>
    public bool RemoveItem(string item, int amount = 1)
    {
        foreach (InventoryItem i in items)
        {
            if (i.Name.Equals(item))
            {
                i.UpdateItemAmount(-amount);
                if (i.Amount <= 0)
                {
                    items.Remove(i);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// If an entry with the same name exists, only the passed item's Amount is used, added to that
    /// entry. The passed object is then dropped, along with its description and usability.
    /// </summary>
    public void AddItem(InventoryItem item, bool silent = false)
    {
        if(!CheckItemAndUpdate(item.Name, item.Amount, silent))
        {
            items.Add(item);
            if (!silent)
            {
                AlertDisplay.MyAlertDisplay.AddItemAlert(item);
            }
        }
    }

    /// <summary>
    /// Returns true when the amount was merged into an existing entry. The alert shows that entry
    /// with its new total.
    /// </summary>
    bool CheckItemAndUpdate(string itemName, int amount, bool silent = false)
    {
        foreach (InventoryItem i in items)
        {
            if (i.Name.Equals(itemName))
            {
                i.UpdateItemAmount(amount);
                if (!silent)
                {
                    AlertDisplay.MyAlertDisplay.AddItemAlert(i);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the held item with the largest waterContainerSize. The strict comparison keeps the
    /// first one found on a tie. Example: holding "cup" (1) and "wooden canteen" (2) gives "wooden
    /// canteen". With no container, maxCapacity stays 0 and "cup" is returned.
    /// </summary>
    public string GetWaterContainer()
    {
        float maxCapacity = 0;
        float currCapacity;
        string container = "";

        foreach(InventoryItem item in items)
        {
            if (ItemList.waterContainerSize.ContainsKey(item.Name))
            {
                currCapacity = ItemList.waterContainerSize[item.Name];
                if(maxCapacity < currCapacity)
                {
                    container = item.Name;
                    maxCapacity = currCapacity;
                }
            }
        }
        if(maxCapacity == 0)
        {
            Debug.Log("Error: no water container in inventory, giving default");
            return "cup";
        }
        return container;
    }

    /// <summary>
    /// Appends each item as it is, without the name merging or alerts that AddItem does.
    /// </summary>
    public void SetItems(List<InventoryItem> newItems)
    {
        foreach(InventoryItem i in newItems)
        {
            items.Add(i);
        }
    }
}

[System.Serializable]
public class InventoryItem
{
    string name;
    string description;
    bool isUsable;
    int amount;

    public string Name
    {
        get { return name; }
    }

    public int Amount
    {
        get
        {
            return amount;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public bool IsUsable
    {
        get
        {
            return isUsable;
        }
    }
    public InventoryItem(string name, string description, bool isUsable, int amount)
    {
        this.name = name;
        this.description = description;
        this.isUsable = isUsable;
        this.amount = amount;
    }

    /// <summary>
    /// On a catalog hit, usability is read by indexing itemUsabilities, so a name with a
    /// description must also have a usability entry. A miss gives an empty description and not
    /// usable.
    /// </summary>
    public InventoryItem(string name, int amount = 1)
    {
        string description;
        bool success = ItemList.itemDescriptions.TryGetValue(name, out description);

        this.name = name;
        this.amount = amount;

        if(success)
        {
            this.description = description;
            this.isUsable = ItemList.itemUsabilities[name];
            return;
        }

        Debug.LogWarning("Item not in catalog: " + name);
        this.description = "";
        this.isUsable = false;
    }

    /// <summary>
    /// Negative values subtract, which RemoveItem relies on.
    /// </summary>
    public void UpdateItemAmount(int amountAdded)
    {
        amount += amountAdded;
    }
    /// <summary>
    /// Formats as name (amount): description, e.g. "potion (2): This is a delicious potion."
    /// </summary>
    public override string ToString()
    {
        return name + " (" + amount + "): " + description;
    }
}
