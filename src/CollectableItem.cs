/*
 * Turns a scene object into a pickup. On Start it looks up its itemType's description and
 * usability in ItemList, and it destroys itself if either entry is missing. While a collider
 * tagged "PlayerCollector" overlaps its trigger, it sits in the parent object's
 * PlayerController.currentItems list, and it leaves that list on exit. PickupItem, called from
 * outside, plays the collect sound and fires the task and storypoint hooks. Only when
 * currentlyCollectable is true does it add an InventoryItem to the singleton Inventory and destroy
 * its own game object.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class CollectableItem : MonoBehaviour
{
    public string itemType = null;
    string itemDescription;
    bool isUsable = false;
    public int amount = 1;

    public string taskUpdateOnPickup = "";
    public string storypointOnPickup = "";

    public string soundOnCollect = "";

    public bool runTaskWhenNotCollectable = false;
    public bool runStorypointWhenNotCollectable = false;

    /// <summary>
    /// When false, PickupItem leaves the object in the scene and adds nothing to the inventory. The
    /// sound still plays, and each hook runs only if its matching runWhenNotCollectable flag is
    /// set.
    /// </summary>
    public bool currentlyCollectable = true;

    /*
     * Grabs the description of the item, if it doesn't have one the item is destroyed since it is useless
     */
    void Start()
    {
        // TryGetValue also fills itemDescription, which PickupItem later passes into the new
        // InventoryItem.
        if(!ItemList.itemDescriptions.TryGetValue(itemType, out itemDescription))
        {
            UnityEngine.Debug.LogWarning("Error: " + itemType + " missing from list of descriptions");
            UnityEngine.Debug.LogWarning("Deleting item from scene");
            Destroy(gameObject);
            return;
        }

        //checking if the item can be used
        if (!ItemList.itemUsabilities.ContainsKey(itemType))
        {
            Debug.Log("Error: " + itemType + " missing from list of usabilities");
            Debug.LogWarning("Deleting item from scene");
            Destroy(gameObject);
            return;
        }
        // Indexing cannot throw here because the key was checked just above.
        isUsable = ItemList.itemUsabilities[itemType];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "PlayerCollector")
        {
            // The collector collider sits on a child of the player, so PlayerController is looked
            // up on the parent object.
            GameObject player = collision.gameObject.transform.parent.gameObject;
            player.GetComponent<PlayerController>().currentItems.Add(this);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "PlayerCollector")
        {
            GameObject player = collision.gameObject.transform.parent.gameObject;
            PlayerController pc = player.GetComponent<PlayerController>();
            if (pc.currentItems.Contains(this))
            {
                pc.currentItems.Remove(this);
            }
        }
    }

    public void PickupItem()
    {
        //item should always be found when grabbng inventory's item,
        //checking just in case it isn't found so nothing breaks
        if (Inventory.PlayerInventory == null)
        {
            Debug.Log("Error: no inventory in scene");
        }

        // An empty soundOnCollect plays nothing.
        if(soundOnCollect.Length >0)
        {
            SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect(soundOnCollect);
        }

        // Example: with currentlyCollectable false and runTaskWhenNotCollectable true, the task is
        // advanced by amount, but the item stays in the scene.
        if (currentlyCollectable || runTaskWhenNotCollectable)
        {
            if (taskUpdateOnPickup.Length > 0)
            {
                PlayerTasks.Tasks.UpdateTask(taskUpdateOnPickup, amount);
            }
        }

        if (currentlyCollectable || runStorypointWhenNotCollectable)
        {
            if (storypointOnPickup.Length > 0)
            {
                StorypointMessenger.Messenger.RelayMessage(storypointOnPickup);
            }
        }

        if (currentlyCollectable){
            Inventory.PlayerInventory.AddItem(new InventoryItem(itemType, itemDescription, isUsable, amount));
            Destroy(this.gameObject);
        }
    }
}
