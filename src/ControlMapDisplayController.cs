/*
 * Switches which set of control-map panels is shown. One of two map roots is active at a time.
 * Within that root, a named subhead child is shown on enter and hidden on exit, while a child
 * named "Blank" takes its place. Start picks the root from the saved preference before any subhead
 * call, because those calls look up children under activeMap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlMapDisplayController : MonoBehaviour
{
    public GameObject keyboard_mouse_maps;
    public GameObject controller_maps;

    public Button keyboard_mouse_button;
    public Button controller_button;

    public List<GameObject> inactive;
    public GameObject activeMap;

    // Start is called before the first frame update
    void Start()
    {       

        // Created here before the first switch call, which clears and refills it.
        inactive = new List<GameObject>();

        print("START");
        // Initialize control maps
        if (PlayerPrefs.GetInt("UsingController") == 1)
        {           
            handleControlMapDisplaySwitch("controller");
        }
        else
        {           
            // Reached for any saved value other than 1, including the 0 that GetInt returns when
            // the key was never set.
            handleControlMapDisplaySwitch("keyboard+mouse");
        }        


    }

    // Handles switching between keyboard/mouse and controller
    public void handleControlMapDisplaySwitch(string mapName)
    {
        print(mapName);
        // Only the exact string "keyboard+mouse" picks that map; any other name, including a
        // misspelling, selects the controller maps.
        if (mapName == "keyboard+mouse")
        {
            activeMap = keyboard_mouse_maps;

            // Inactive maps
            inactive.Clear();
            inactive.Add(controller_maps);
        }
        else
        {
            activeMap = controller_maps;
            // Inactive maps
            inactive.Clear();
            inactive.Add(keyboard_mouse_maps);
        }

        // The chosen map is shown first, then every map in inactive is hidden, so only one of the
        // two roots stays visible.
        activeMap.SetActive(true);
        foreach (GameObject map in inactive)
        {
            map.SetActive(false);
        }


    }

    public void handleControlMapSubheadSwitch(string subhead)
    {
        print(subhead);
        GameObject target = GetChildWithName(activeMap, subhead);
        if (target != null)
        {
            target.gameObject.SetActive(true);
        }

        // Showing a subhead hides the Blank placeholder; handleControlMapSubheadExit reverses both
        // steps.
        GameObject blankTarget = GetChildWithName(activeMap, "Blank");
        if (blankTarget != null)
        { 
            blankTarget.gameObject.SetActive(false);
        }
    }

    public void handleControlMapSubheadExit(string subhead)
    {
        print(subhead);
        GameObject target = GetChildWithName(activeMap, subhead);
        if (target != null)
        {
            target.gameObject.SetActive(false);
        }

        // If we were supposed to show a map and we're leaving it, return to the blank one.
        GameObject blankTarget = GetChildWithName(activeMap, "Blank");
        if (blankTarget != null)
        {
            blankTarget.gameObject.SetActive(true);
        }
    }

    private GameObject GetChildWithName(GameObject obj, string name)
    {
        // Transform.Find matches a direct child by name or a slash-separated path; a miss returns
        // null, which both callers skip.
        Transform trans = obj.transform.Find(name);
        if (trans != null)
        {
            return trans.gameObject;
        }
        else
        {
            return null;
        }
    }
}
