/*
 * Exercises item pickup into the inventory, the inventory grid screen, task counting with its
 * story messages, and the journal tabs. Each test builds objects inside Build or a registered
 * scene, steps time with Frame and Run, and then asserts on component state and on recorded lists.
 * Scene installs the shared messenger, task list and alert box, with two recorders: Story collects
 * story messages in arrival order, and Alerts collects alert texts. Because the tests compare
 * whole ordered lists, an extra, missing or reordered message or alert fails them.
 */
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class InventoryAndTaskTests : GameTest
{
    /// <summary>
    /// Its private methods have no callers here; each runs when a storypoint of the same name
    /// reaches it, so heard lists the storypoints in the order they fired.
    /// </summary>
    class Story : MonoBehaviour
    {
        public List<string> heard;
        void Found() { heard.Add("Found"); }
        void DucksFound() { heard.Add("DucksFound"); }
        void Entered() { heard.Add("Entered"); }
    }

    // Records each alert as its box comes up.
    class Alerts : MonoBehaviour
    {
        public TMP_Text text;
        public List<string> shown;
        bool up;
        /// <summary>
        /// Logs only on the frame the box goes from hidden to shown, with up holding last frame's
        /// state, so an alert staying up across frames is counted once. A new text swapped into a
        /// box that never hides would be missed.
        /// </summary>
        void LateUpdate()
        {
            if (text.gameObject.activeSelf && !up) shown.Add(text.text);
            up = text.gameObject.activeSelf;
        }
    }

    // Places each item button in a three-column grid, as the grid layout does.
    class GridCell : MonoBehaviour
    {
        void Awake()
        {
            // Sibling index 4 gives column 4 % 3 = 1 and row 4 / 3 = 1, so (100, -100); index 2
            // gives (200, 0), the right end of the first row.
            int i = transform.GetSiblingIndex();
            GetComponent<RectTransform>().anchoredPosition = new Vector2(i % 3 * 100, -(i / 3) * 100);
        }
    }

    Story story;
    Alerts alerts;

    /// <summary>
    /// The alert box's displayTime is 0.1, so boxes close between the steps the tests take and
    /// Alerts sees each alert as a separate rise. The Story object is a child of the messenger so
    /// it receives what the messenger relays.
    /// </summary>
    void Scene()
    {
        story = Make<Story>("Story", Make<StorypointMessenger>("Messenger").transform);
        Make<PlayerTasks>("Tasks");
        AlertDisplay d = Make<AlertDisplay>("AlertDisplay");
        d.alertText = Make<TextMeshProUGUI>("AlertText", d.transform);
        d.displayTime = 0.1f;
        alerts = d.gameObject.AddComponent<Alerts>();
        alerts.text = d.alertText;
    }

    static T Trigger<T>(string name) where T : Component
    {
        T c = Make<T>(name);
        c.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        return c;
    }

    [Fact]
    public void InteractPicksUpItemsInReachMergingStacksAndFiringTasksAndStory()
    {
        PlayerController luna = null;
        CollectableItem crystal = null, rock = null;
        Build(() =>
        {
            Scene();
            Make<Inventory>("Inventory");
            Make<DynamicInputController>("Input");
            luna = Make<PlayerController>("Luna");
            BoxCollider2D collector = Make<BoxCollider2D>("Collector", luna.transform);
            collector.isTrigger = true;
            collector.tag = "PlayerCollector";
            crystal = Trigger<CollectableItem>("Crystal");
            crystal.itemType = "crystal";
            crystal.amount = 3;
            crystal.taskUpdateOnPickup = "Crystals";
            crystal.storypointOnPickup = "Found";
            rock = Trigger<CollectableItem>("Rock");
            rock.itemType = "rock";
        });
        // The inventory starts with 2 crystals, so picking up the stack of 3 must merge into one
        // entry of 5 rather than add a second entry.
        Inventory inv = Inventory.PlayerInventory;
        inv.AddItem(new InventoryItem("crystal", 2), true);
        // The goal of 5 is set before pickup, which produces the "(0/5)" alert; the pickup then
        // advances the task by its amount, 3, giving "(3/5)".
        PlayerTasks.Tasks.AddTask("Crystals", 5);
        // After one frame the rock is gone while the crystal sits in Luna's currentItems through
        // her trigger collider tagged PlayerCollector.
        Frame();
        Assert.True(rock == null);
        Assert.Contains(crystal, luna.currentItems);

        // Interact takes items in reach; the expected alert order is the task alert first, then
        // the update, then the item alert carrying the new total.
        InputSim.PressAction("Interact");
        Run(1.5f);
        Assert.True(crystal == null);
        Assert.Empty(luna.currentItems);
        Assert.Equal(5, Assert.Single(inv.Items).Amount);
        Assert.Equal(new[] { "Found" }, story.heard);
        Assert.Equal(new[] { "New task: Crystals (0/5)", "Task updated: Crystals (3/5)", "Got Crystal (5)" }, alerts.shown);

        // With both a cup and a wooden canteen held, the canteen is the reported water container.
        inv.AddItem(new InventoryItem("cup"), true);
        inv.AddItem(new InventoryItem("wooden canteen"), true);
        Assert.Equal("wooden canteen", inv.GetWaterContainer());
        // Removing 6 from a stack of 5 still succeeds and drops the entry; a second removal finds
        // nothing and returns false.
        Assert.True(inv.RemoveItem("crystal", 6));
        Assert.False(inv.ContainsItem("crystal"));
        Assert.False(inv.RemoveItem("crystal"));
    }

    [Fact]
    public void InventoryScreenBuildsItemButtonsShowsTheSelectionAndCleansUp()
    {
        // GridCell on the prefab places each spawned button by its sibling index, so the
        // navigation checks below have a three-column layout to work with.
        GameObject prefab = EngineLoop.NewPrefab("Item", typeof(RectTransform), typeof(Image), typeof(Button), typeof(InventoryUIItem), typeof(GridCell));
        Make<TextMeshProUGUI>("Amount", Make<Image>("Badge", prefab.transform).transform);
        GameObject screen = new GameObject("InventoryUI");
        // The screen is inactive while its fields are wired, so the controller does not start
        // until every reference is set; activating it at the end builds the grid.
        screen.SetActive(false);
        screen.tag = "InventoryUI";
        InventoryUIController ui = screen.AddComponent<InventoryUIController>();
        ui.gridArea = Make<RectTransform>("Grid", ui.transform);
        ui.InventoryGrid = ui.gridArea.gameObject;
        ui.uiItemPrefab = prefab;
        ui.exitButton = Make<Button>("Exit");
        ui.itemsScrollbar = Make<Scrollbar>("Items");
        ui.descriptionScrollbar = Make<Scrollbar>("Description");
        ui.itemName = Make<TextMeshProUGUI>("Name");
        ui.itemDescription = Make<TextMeshProUGUI>("Text");
        Make<Inventory>("Inventory");
        Inventory.PlayerInventory.AddItem(new InventoryItem("wooden canteen"), true);
        Inventory.PlayerInventory.AddItem(new InventoryItem("crystal", 4), true);
        screen.SetActive(true);

        Transform grid = ui.gridArea;
        Button a = grid.GetChild(0).GetComponent<Button>(), b = grid.GetChild(1).GetComponent<Button>();
        // The canteen's button shows a sprite named after the item and hides its badge for a
        // single item, while the crystal badge reads 4. The first item starts selected, with its
        // name title-cased.
        Assert.Equal("wooden canteen", a.GetComponent<Image>().sprite.name);
        Assert.False(a.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("4", b.GetComponentInChildren<TMP_Text>().text);
        Assert.Equal("Wooden Canteen", ui.itemName.text);
        // Horizontal navigation runs exit button, first item, second item, then the items
        // scrollbar.
        Assert.Same(a, ui.exitButton.navigation.selectOnRight);
        Assert.Same(b, a.navigation.selectOnRight);
        Assert.Same(ui.itemsScrollbar, b.navigation.selectOnRight);

        // Clicking a button shows that item's name and its description from
        // ItemList.itemDescriptions.
        b.onClick.Invoke();
        Assert.Equal("Crystal", ui.itemName.text);
        Assert.Equal(ItemList.itemDescriptions["crystal"], ui.itemDescription.text);
        // Using the selected crystal removes its button and moves the selection back to the
        // canteen. The frame is stepped first because destroyed objects leave the hierarchy only
        // after the frame ends.
        ui.UseItem();
        Frame();
        Assert.Equal(1, grid.childCount);
        Assert.Equal("Wooden Canteen", ui.itemName.text);
        // Closing the screen clears every button once the frame has passed.
        screen.SetActive(false);
        Frame();
        Assert.Equal(0, grid.childCount);

        // Five items in three columns: two rows, the right column leads to the items scrollbar
        foreach (string item in new[] { "cup", "peter", "purpleberry" })
        {
            Inventory.PlayerInventory.AddItem(new InventoryItem(item), true);
        }
        screen.SetActive(true);
        // Index 2 ends the first row, so its right neighbour is the items scrollbar and the
        // scrollbar's left leads back to it. Index 3 starts the second row, and its up neighbour
        // is index 0.
        Assert.Same(ui.itemsScrollbar, grid.GetChild(2).GetComponent<Button>().navigation.selectOnRight);
        Assert.Same(grid.GetChild(0).GetComponent<Button>(), grid.GetChild(3).GetComponent<Button>().navigation.selectOnUp);
        Assert.Same(grid.GetChild(2).GetComponent<Button>(), ui.itemsScrollbar.navigation.selectOnLeft);
    }

    [Fact]
    public void TasksCountCompleteRelayTheirFunctionAndAreListed()
    {
        // Each entry prefab gets Text as child 0 and Check as child 1; the checks below rely on
        // that order.
        GameObject entry = EngineLoop.NewPrefab("Entry");
        Make<TextMeshProUGUI>("Text", entry.transform);
        Make<Image>("Check", entry.transform);
        TaskUIController list = null;
        StorypointOnDestroy clint = null;
        Build(() =>
        {
            Scene();
            list = Make<TaskUIController>("TaskList");
            list.taskEntry = entry;
            list.taskDisplayer = new GameObject("Entries").transform;
            list.gameObject.SetActive(false);
            clint = Make<StorypointOnDestroy>("Clint");
            clint.task = "Talk to Clint";
            StorypointOnTrigger zone = Trigger<StorypointOnTrigger>("Zone");
            zone.storypoint = "Entered";
            zone.destroyOnTrigger = true;
            Trigger<Rigidbody2D>("Luna").tag = "Player";
        });
        PlayerTasks tasks = PlayerTasks.Tasks;
        // "DucksFound" is the storypoint this task sends when it completes.
        tasks.AddTask("Find ducks", 2, "DucksFound");
        tasks.AddTask("Talk to Clint");
        tasks.AddTask("Fill cup", 1);
        // Re-adding an existing task has no effect: only one "New task" alert appears, and the
        // goal stays 2.
        tasks.AddTask("Find ducks", 5);
        tasks.UpdateTask("Find ducks");
        Frame();
        Assert.Null(GameObject.Find("Zone"));
        // Enabling the duck's StorypointOnEnable advances "Find ducks" to 2/2, which completes it
        // and sends DucksFound. Destroying Clint completes "Talk to Clint".
        Build(() => Make<StorypointOnEnable>("Duck").task = "Find ducks");
        Object.Destroy(clint.gameObject);
        Run(2);
        // Updating a completed task and adding it again produce no alerts, as the full expected
        // list shows.
        tasks.UpdateTask("Talk to Clint");
        tasks.AddTask("Talk to Clint");
        Run(1);
        Assert.Equal(new[] { "Entered", "DucksFound" }, story.heard);
        Assert.Equal(new[] { "New task: Find ducks (0/2)", "New task: Talk to Clint", "New task: Fill cup",
            "Task updated: Find ducks (1/2)", "Task complete: Find ducks (2/2)", "Task complete: Talk to Clint" }, alerts.shown);

        // Enabling the list builds one entry per task. Completed entries are struck through with
        // their check shown; "Fill cup" at index 2 is unfinished, so its check stays hidden.
        // Disabling the list removes the entries after a frame.
        list.gameObject.SetActive(true);
        Transform shown = list.taskDisplayer;
        TMP_Text done = shown.GetChild(0).GetComponentInChildren<TMP_Text>();
        Assert.Equal("Find ducks (2/2)", done.text);
        Assert.Equal(FontStyles.Strikethrough, done.fontStyle);
        Assert.True(shown.GetChild(0).GetChild(1).gameObject.activeSelf);
        Assert.False(shown.GetChild(2).GetChild(1).gameObject.activeSelf);
        list.gameObject.SetActive(false);
        Frame();
        Assert.Equal(0, shown.childCount);
    }

    [Fact]
    public void JournalTabsShowTasksFriendsWithHeadshotsAndTheSceneMap()
    {
        GameObject entry = EngineLoop.NewPrefab("Friend", typeof(Image));
        Make<Text>("Info", entry.transform);
        JournalController j = null;
        // The map sprite names and the HasCompletedWorld1-1 key checked here both carry the 1-1 of
        // this registered scene name.
        SceneManager.RegisterScene("GameScene1-1", () =>
        {
            Make<SoundEffectsPlayer>("Sfx");
            Make<SceneController>("Scenes");
            Make<FriendsManager>("Friends");
            j = Make<JournalController>("Journal");
            j.tasksButton = Make<Button>("TasksTab");
            j.friendButton = Make<Button>("FriendsTab");
            j.mapButton = Make<Button>("MapTab");
            j.tasksSection = new GameObject("Tasks");
            j.friendsSection = new GameObject("Friends");
            j.mapSection = new GameObject("Map");
            j.taskHolder = j.tasksSection.transform;
            Make<Button>("Task1", j.taskHolder);
            Make<Button>("Task2", j.taskHolder);
            j.no_friends_journal_entry = new GameObject("NoFriends");
            j.friendEntryPrefab = entry;
            j.friendsEntryParent = j.friendsSection.transform;
            j.map = Make<Image>("MapImage");
            // firstSelected is set through reflection; the journal opens on the tasks tab.
            SetField(j, "firstSelected", j.tasksButton.gameObject);
        });
        SceneManager.LoadScene("GameScene1-1");
        Frame();
        Transform friends = j.friendsEntryParent;
        // While tasks are shown, moving down from the map tab lands on the last task button.
        Assert.Same(j.taskHolder.GetChild(1).GetComponent<Button>(), j.mapButton.navigation.selectOnDown);

        // With no friends, the placeholder entry is shown.
        j.DisplayFriendsList();
        Assert.True(j.no_friends_journal_entry.activeSelf);
        FriendsManager.MyFriendsManager.AddFriend("Clint");
        // Two rebuilds still leave a single entry after the frame, so each rebuild replaces the
        // earlier entries instead of adding to them. The entry text and headshot sprite come from
        // the friend's name.
        j.DisplayFriendsList();
        j.DisplayFriendsList();
        Frame();
        Assert.Equal(1, friends.childCount);
        Assert.StartsWith("Name: Clint\nHome: The bottom", friends.GetComponentInChildren<Text>().text);
        Assert.Equal("Clint", friends.GetComponentInChildren<Image>().sprite.name);
        // Showing friends hides the tasks section and clears the map tab's down link.
        Assert.False(j.tasksSection.activeSelf);
        Assert.Null(j.mapButton.navigation.selectOnDown);

        // The map sprite switches from the start image to the complete image once the completion
        // pref is set; showing the map also hides the friends section.
        j.DisplayMap();
        Assert.Equal("1-1-start", j.map.sprite.name);
        Assert.False(j.friendsSection.activeSelf);
        PlayerPrefs.SetInt("HasCompletedWorld1-1", 1);
        j.DisplayMap();
        Assert.Equal("1-1-complete", j.map.sprite.name);
    }
}
