/*
 * Backs one button in the inventory grid. Create must run right after the prefab is spawned. It
 * finds the object tagged "InventoryUI" and wires this button's click to that controller's
 * SelectObject, passing this game object. It adds a click sound when a SoundEffectsPlayer instance
 * exists. It takes the amount badge from the first child and its text from that child's first
 * child, then stores the item that ItemInfo returns.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryUIItem : MonoBehaviour
{
    private Button myButton;
    private InventoryUIController inventoryController;
    private InventoryItem itemInfo;
    public InventoryItem item;

    public GameObject amountDisplay;
    public TextMeshProUGUI amountText;

    public InventoryItem ItemInfo
    {
        get
        {
            return itemInfo;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Create(InventoryItem item)
    {
        var canvasItem = GameObject.FindGameObjectWithTag("InventoryUI"); //only works with one inventory ui existing at a time. 
        if (canvasItem == null)
        {
            Debug.Log("error finding InventoryUI, inventory not set up");
            // These early returns happen before itemInfo is set, so ItemInfo stays null for this
            // button.
            return;
        }
        inventoryController = canvasItem.GetComponent<InventoryUIController>();
        if (inventoryController == null)
        {
            Debug.Log("InventoryUI doees not have InventoryUIController script, inventory not set up");
            return;
        }

        myButton = gameObject.GetComponent<Button>();
        // The lambda captures this game object, and SelectObject reads ItemInfo from it to fill
        // the name and description texts.
        myButton.onClick.AddListener(() => { inventoryController.SelectObject(gameObject); });
        if (SoundEffectsPlayer.MySoundEffectsPlayer != null)
        {
            myButton.onClick.AddListener(() => { SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("ButtonClick"); }); ;
        }

        // The prefab must have the badge as child 0 with the text component on its child 0, since
        // both are found by position.
        amountDisplay = gameObject.transform.GetChild(0).gameObject;
        if(amountDisplay == null)
        {
            Debug.Log("error finding display for amount of item");
        }
        amountText = gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        if (amountText == null)
        {
            Debug.Log("error finding text for amount of item");
        }

        itemInfo = item;
    }
}
