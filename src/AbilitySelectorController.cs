using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ability part of the selector menu: steps left and right through the abilities listed in the
/// Abilities PlayerPrefs string and keeps the chosen one under CurrentlySelectedAbility.
/// </summary>
public class AbilitySelectorController : MonoBehaviour
{
    public string currentlySelected = "nothing"; //name of the chosen ability, "nothing" for none
    public Image selectedIcon; //shows the sprite of the chosen ability
    public string[] iconNames; //ability names, paired by index with iconSprites
    public Sprite[] iconSprites;
    private bool loadedSelection = false;

    private void OnEnable()
    {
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
    /// Moves by direction through the known abilities, wrapping at both ends.
    /// </summary>
    private void Step(int direction)
    {
        LoadSelection();
        List<string> abilities = GetAbilities();
        int index = abilities.IndexOf(currentlySelected);
        // A selection no longer in the list counts as the first entry.
        if (index < 0)
        {
            index = 0;
        }
        index = (index + direction + abilities.Count) % abilities.Count;

        currentlySelected = abilities[index];
        PlayerPrefs.SetString("CurrentlySelectedAbility", currentlySelected);
        UpdateDisplay();
    }

    /// <summary>
    /// Abilities is a comma list such as "nothing,waterslap". Repeated names are kept once, and an
    /// empty list still offers "nothing".
    /// </summary>
    private List<string> GetAbilities()
    {
        List<string> abilities = new List<string>();
        foreach (string abilityName in PlayerPrefs.GetString("Abilities", "nothing").Split(','))
        {
            string trimmed = abilityName.Trim();
            if (trimmed.Length > 0 && !abilities.Contains(trimmed))
            {
                abilities.Add(trimmed);
            }
        }
        if (abilities.Count == 0)
        {
            abilities.Add("nothing");
        }
        return abilities;
    }

    // Once per scene the saved choice is read back; one no longer known falls back to "nothing".
    private void LoadSelection()
    {
        if (loadedSelection)
        {
            return;
        }
        loadedSelection = true;
        currentlySelected = PlayerPrefs.GetString("CurrentlySelectedAbility", "nothing");
        if (!GetAbilities().Contains(currentlySelected))
        {
            currentlySelected = "nothing";
        }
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
