/*
 * Shows one of several option objects at a time and cycles through them with left and right
 * controls that wrap at both ends. The selection index is 1-based.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ToggleButtonController : MonoBehaviour
{

    public int currentOptionSelected;
    public GameObject[] options;
    public int totalNumberOfOptions;
    
    // Start is called before the first frame update
    void Start()
    {
        // Indices are 1-based here; setOptionActive maps them to 0-based array positions.
        currentOptionSelected = 1;
        // Start overwrites any inspector value here with the array length. It does not call
        // setOptionActive, so the options keep their scene visibility until the first toggle.
        totalNumberOfOptions = options.Length;
    }

    public void toggleRight()
    {
        currentOptionSelected += 1;
        // With 3 options, moving right from 3 gives 4, which wraps to 1.
        if (currentOptionSelected > totalNumberOfOptions)
        {
            currentOptionSelected = 1;
            setOptionActive(currentOptionSelected);
        } 
        else
        {
            setOptionActive(currentOptionSelected);
        }
    }
    
    public void toggleLeft()
    {
        currentOptionSelected -= 1;
        // With 3 options, moving left from 1 gives 0, which wraps to 3.
        if (currentOptionSelected < 1)
        {
            currentOptionSelected = totalNumberOfOptions;
            setOptionActive(currentOptionSelected);
        } 
        else
        {
            setOptionActive(currentOptionSelected);
        }
    }

    public void setOptionActive(int x)
    {
        for (int i = 0; i < totalNumberOfOptions; i++)
        {
            // Index x maps to array slot x-1. An x outside 1..totalNumberOfOptions hides every
            // option.
            if (i == x - 1)
            {
                options[i].SetActive(true);
            }
            else
            {
                options[i].SetActive(false);
            }
        }
    }
}
