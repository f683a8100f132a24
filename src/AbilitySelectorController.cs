using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Ability part of the selector menu: steps left and right through the abilities listed in the
/// Abilities PlayerPrefs string.
/// </summary>
public class AbilitySelectorController : MonoBehaviour
{
    public string currentlySelected = "nothing"; //name of the chosen ability, "nothing" for none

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
        // A name learned twice counts once.
        List<string> abilities = PlayerPrefs.GetString("Abilities", "nothing").Split(',').Distinct().ToList();
        // A selection no longer in the list counts as the first entry.
        int index = Mathf.Max(abilities.IndexOf(currentlySelected), 0);
        currentlySelected = abilities[(index + direction + abilities.Count) % abilities.Count];
    }
}
