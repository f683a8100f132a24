using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Throw part of the selector menu: steps left and right through the throws listed in the
/// KnownThrows PlayerPrefs string, equips the chosen one on Luna and saves it under
/// CurrentlySelectedThrow for PlayerFighter to equip on the next load.
/// </summary>
public class ThrowSelectorController : MonoBehaviour
{
    public string currentlySelected = "nothing"; //name of the chosen throw, "nothing" for none
    public PlayerFighter playerFighter; //Luna's fighter

    void Start()
    {
        // CurrentlySelectedThrow is 1-based into PlayerFighter.throwItemNames and 0 means nothing.
        int saved = PlayerPrefs.GetInt("CurrentlySelectedThrow", 0);
        if (saved > 0 && saved <= playerFighter.throwItemNames.Length)
        {
            currentlySelected = playerFighter.throwItemNames[saved - 1];
        }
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
        // A name learned twice counts once.
        List<string> knownThrows = PlayerPrefs.GetString("KnownThrows", "nothing").Split(',').Distinct().ToList();
        // A selection no longer in the list counts as the first entry.
        int index = Mathf.Max(knownThrows.IndexOf(currentlySelected), 0);
        currentlySelected = knownThrows[(index + direction + knownThrows.Count) % knownThrows.Count];

        // Saved as PlayerFighter reads it: 0 for nothing or a throw it has no entry for.
        PlayerPrefs.SetInt("CurrentlySelectedThrow", System.Array.IndexOf(playerFighter.throwItemNames, currentlySelected) + 1);
        playerFighter.EquipThrowItem(currentlySelected);
    }
}
