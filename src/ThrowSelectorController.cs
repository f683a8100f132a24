using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Throw part of the selector menu: steps left and right through the throws listed in the
/// KnownThrows PlayerPrefs string, equips the chosen one on Luna and saves it under
/// CurrentlySelectedThrow for PlayerFighter to equip on the next load.
/// </summary>
public class ThrowSelectorController : MonoBehaviour
{
    public string currentlySelected = "nothing"; //name of the chosen throw, "nothing" for none
    public PlayerFighter playerFighter; //Luna's fighter; found in the scene when left empty
    public Image selectedIcon; //shows the sprite of the chosen throw
    public string[] iconNames; //throw names, paired by index with iconSprites
    public Sprite[] iconSprites;
    private bool loadedSelection = false;

    private void OnEnable()
    {
        // The known throws can grow while the menu is closed (StartWaterTutorial adds waterball).
        LoadSelection();
        UpdateDisplay();
    }

    public void SelectLeft()
    {
        Step(-1);
    }

    public void SelectRight()
    {
        Step(1);
    }

    /// <summary>
    /// Moves by direction through the known throws, wrapping at both ends, and equips the result.
    /// </summary>
    private void Step(int direction)
    {
        LoadSelection();
        List<string> knownThrows = GetKnownThrows();
        int index = knownThrows.IndexOf(currentlySelected);
        // A selection no longer in the list counts as the first entry.
        if (index < 0)
        {
            index = 0;
        }
        index = (index + direction + knownThrows.Count) % knownThrows.Count;

        currentlySelected = knownThrows[index];
        SaveSelection();
        if (FindPlayerFighter() != null)
        {
            playerFighter.EquipThrowItem(currentlySelected);
        }
        UpdateDisplay();
    }

    /// <summary>
    /// KnownThrows is a comma list such as "nothing,crystal,waterball". Repeated names are kept
    /// once, and an empty list still offers "nothing".
    /// </summary>
    private List<string> GetKnownThrows()
    {
        List<string> knownThrows = new List<string>();
        foreach (string throwName in PlayerPrefs.GetString("KnownThrows", "nothing").Split(','))
        {
            string trimmed = throwName.Trim();
            if (trimmed.Length > 0 && !knownThrows.Contains(trimmed))
            {
                knownThrows.Add(trimmed);
            }
        }
        if (knownThrows.Count == 0)
        {
            knownThrows.Add("nothing");
        }
        return knownThrows;
    }

    /// <summary>
    /// Once per scene the selection is read back the way PlayerFighter reads it:
    /// CurrentlySelectedThrow is 1-based into PlayerFighter.throwItemNames and 0 means nothing.
    /// </summary>
    private void LoadSelection()
    {
        if (loadedSelection || FindPlayerFighter() == null)
        {
            return;
        }
        loadedSelection = true;
        int saved = PlayerPrefs.GetInt("CurrentlySelectedThrow", 0);
        if (saved > 0 && saved <= playerFighter.throwItemNames.Length)
        {
            currentlySelected = playerFighter.throwItemNames[saved - 1];
        }
        else
        {
            currentlySelected = "nothing";
        }
        if (!GetKnownThrows().Contains(currentlySelected))
        {
            currentlySelected = "nothing";
        }
    }

    /// <summary>
    /// Saved as PlayerFighter reads it: the 1-based index into its throwItemNames, 0 for nothing
    /// or a throw it has no entry for.
    /// </summary>
    private void SaveSelection()
    {
        int saved = 0;
        if (FindPlayerFighter() != null)
        {
            saved = System.Array.IndexOf(playerFighter.throwItemNames, currentlySelected) + 1;
        }
        PlayerPrefs.SetInt("CurrentlySelectedThrow", saved);
    }

    private PlayerFighter FindPlayerFighter()
    {
        if (playerFighter == null)
        {
            playerFighter = FindObjectOfType<PlayerFighter>();
        }
        return playerFighter;
    }

    private void UpdateDisplay()
    {
        if (selectedIcon == null || iconNames == null || iconSprites == null)
        {
            return;
        }
        int index = System.Array.IndexOf(iconNames, currentlySelected);
        if (index >= 0 && index < iconSprites.Length)
        {
            selectedIcon.sprite = iconSprites[index];
        }
        else
        {
            selectedIcon.sprite = null;
        }
    }
}
