using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds one button per inventory entry on enable, destroys them on disable, and wires explicit
/// grid navigation to the exit button and scrollbars.
/// </summary>
public class InventoryUIController : MonoBehaviour, IMenuController
{
    public Transform gridArea; //The object transform inventory items are child of
    public GameObject uiItemPrefab; //prefab for inventory item UI options
    public TextMeshProUGUI itemName; //Text for the name of the current selected item
    public TextMeshProUGUI itemDescription; //text for the description of the currently selected item
    public Button exitButton; //the button to exit the inventory UI. Used for button navigation, since I'm unsure on how to do this dynamically
    public Scrollbar itemsScrollbar; //item scrollbar. Used for button navigation, since I'm unsure on how to do this dynamically
    public Scrollbar descriptionScrollbar; //description scrollbar. Used for button navigation, since I'm unsure on how to do this dynamically
    public GameObject InventoryGrid; //Object the inventory items are grids in

    public ScrollRect InventoryScroller;

    [SerializeField]
    private GameObject firstSelected; //if we want the menu to default to something new. Otherwise the top left of the inventory is the default

    private int numColumns; //number of columns in the inventory grid. Used for button navigation
    private int numRows; //number of rows in the inventory grid. Used for button navigation
    private GameObject selectedEntry; //the currently selected inventory item
    
    private void OnEnable()
    {
        PopulateInventory();
    }

    private void OnDisable()
    {
        //destroy inventory items when closing the menu
        for (int i = gridArea.childCount - 1; i >= 0; i--)
        {
            Destroy(gridArea.GetChild(i).gameObject);
        }
    }

    /**
    * Adds each inventory item to the grid groups, adds the onclick function and sets the image of the item
    */
    public void PopulateInventory()
    {
        int i = 0;
        foreach (InventoryItem item in Inventory.PlayerInventory.Items)
        {
            GameObject itemO = Instantiate(uiItemPrefab, gridArea);
            InventoryUIItem itemC = itemO.GetComponent<InventoryUIItem>();
            // Create is called before the null check, so a prefab without InventoryUIItem throws
            // here rather than returning.
            itemC.Create(item);

            if (itemC == null)
            {
                return;
            }
            itemC.item = item;
            
            // Sprites are loaded from Resources/InventoryDisplay by exact item name.
            itemO.GetComponent<Image>().sprite = Resources.Load<Sprite>("InventoryDisplay/" + item.Name);
            if (itemO.GetComponent<Image>().sprite == null)
            {
                Debug.Log("no image for the inventory item: " + item.Name);
            }

            // A stack of 1 hides the amount badge; larger stacks show the number.
            if(item.Amount > 1)
            {
                if(itemC.amountText != null)
                {
                    itemC.amountText.text = item.Amount.ToString();
                }
            }
            else
            {
                if(itemC.amountDisplay != null)
                {
                    itemC.amountDisplay.SetActive(false);
                }
            }

            //if first element, set up the texts and inventory button operation
            if (i == 0)
            {
                SelectObject(itemO);
            }
            i++;
        }
        // Reads layout positions of the buttons just created; these must already be placed by the
        // grid for the counts to be right.
        FindGridColumnAndRowCounts();

        if (gridArea.childCount == 0)
        {
            return;
        }

        Navigation navigation = exitButton.navigation;
        Navigation descriptionNavigation = descriptionScrollbar.navigation;
        Navigation itemsNavigation = itemsScrollbar.navigation;

        navigation.selectOnRight = gridArea.GetChild(0).gameObject.GetComponent<Button>();
        descriptionNavigation.selectOnRight = gridArea.GetChild(0).gameObject.GetComponent<Button>();
        // With only one row, or fewer items than columns, moving left from the items scrollbar
        // goes to the last item.
        if (gridArea.childCount < numColumns || numRows <= 1)
        {
            itemsNavigation.selectOnLeft = gridArea.GetChild(gridArea.childCount - 1).gameObject.GetComponent<Button>();
        }
        else
        {
            itemsNavigation.selectOnLeft = gridArea.GetChild(numColumns - 1).gameObject.GetComponent<Button>();
        }

        exitButton.navigation = navigation;
        descriptionScrollbar.navigation = descriptionNavigation;
        itemsScrollbar.navigation = itemsNavigation;


        for (i = 0; i < gridArea.childCount; i++)
        {
            Navigation nav = new Navigation();
            nav.mode = Navigation.Mode.Explicit;

            // Index maps to row i / numColumns and column i % numColumns, e.g. 4 columns: index 5
            // is row 1, column 1.
            if (i % numColumns == 0) //if at left of grid
            {
                nav.selectOnLeft = descriptionScrollbar;
                if (i + 1 < gridArea.childCount)
                {
                    nav.selectOnRight = gridArea.GetChild(i + 1).gameObject.GetComponent<Button>();
                }
                else
                {
                    nav.selectOnRight = itemsScrollbar;
                }

            }
            else if (i % numColumns == numColumns - 1 || i == gridArea.childCount - 1) //if at right of grid or last item
            {
                nav.selectOnRight = itemsScrollbar;
                nav.selectOnLeft = gridArea.GetChild(i - 1).gameObject.GetComponent<Button>();
            }
            else
            {
                nav.selectOnLeft = gridArea.GetChild(i - 1).gameObject.GetComponent<Button>();
                nav.selectOnRight = gridArea.GetChild(i + 1).gameObject.GetComponent<Button>();
            }
            

            if (i < numColumns) //if at top of grid
            {
                nav.selectOnUp = exitButton;
            }
            else
            {
                nav.selectOnUp = gridArea.GetChild(i - numColumns).gameObject.GetComponent<Button>();
            }

            // Down from the bottom row wraps to the top of the same column, e.g. 4 columns, 6
            // items: index 5 goes down to 1.
            if (i + numColumns >= gridArea.childCount) //if at bottom or middle of grid
            {
                nav.selectOnDown = gridArea.GetChild(i % numColumns).gameObject.GetComponent<Button>();
            }
            else
            {
                nav.selectOnDown = gridArea.GetChild(i + numColumns).gameObject.GetComponent<Button>();
            }

            Button currButton = gridArea.GetChild(i).gameObject.GetComponent<Button>();
            currButton.navigation = nav;
        }
    }

    /**
     * Overwrites item name and description with passed in inventory item
     */
    public void SelectObject(GameObject selectedButton)
    {
        if (selectedButton != null && Inventory.PlayerInventory.Items.Count > 0)
        {
            // Title case is done with en-US rules so names display the same on any system culture,
            // e.g. "wooden canteen" becomes "Wooden Canteen".
            TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
            InventoryItem infoHolder = selectedButton.GetComponent<InventoryUIItem>().ItemInfo;
            itemName.text = myTI.ToTitleCase(infoHolder.Name);
            itemDescription.text = infoHolder.Description;
            selectedEntry = selectedButton;
            return;
        }
        Debug.Log("Could not set selector");
    }

    public void UseItem()
    {
        if (selectedEntry == null)
        {
            Debug.Log("Error: no item selected");
            return;
        }
        int grid_count = selectedEntry.transform.parent.childCount;
        Transform newTransform = null;
        GameObject oldObject = selectedEntry;
        // With other buttons left, selection moves to the next sibling, or the previous one when
        // this is the last.
        if (grid_count != 1) //if more than one child in grid
        {
            if(selectedEntry.transform.GetSiblingIndex() == grid_count - 1) //if the last child in the grid
            {
                newTransform = selectedEntry.transform.parent.GetChild(selectedEntry.transform.GetSiblingIndex()-1);
            }
            else if (grid_count != 1) //if not the last child in the grid
            {
                newTransform = selectedEntry.transform.parent.GetChild(selectedEntry.transform.GetSiblingIndex()+1);
            }
            SelectObject(newTransform.gameObject);
        }
        // Only the button is destroyed; the entry in Inventory is left as is.
        Destroy(oldObject);
    }

    /**
    * Find the number of columns and rows for the inventory (grid) to use for keyboard/controller navigation
    */
    void FindGridColumnAndRowCounts()
    {
        numColumns = 0;
        numRows = 0;

        if (InventoryGrid.transform.childCount == 0)
        {
            return;
        }

        numColumns = 1;
        numRows = 1;

        Vector2 pos = InventoryGrid.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        bool foundColumnCount = false;

        for (int i = 1; i < InventoryGrid.transform.childCount; i++)
        {
            Vector2 childPos = InventoryGrid.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition;
            if (pos.x == childPos.x)
            {
                numRows++;
                foundColumnCount = true;
                continue;
            }
            if (foundColumnCount == false)
            {
                numColumns++;
            }
        }
    }

    public void PressButton()
    {
    }

    public GameObject GetFirstSelected()
    {
        return firstSelected;
    }
}
