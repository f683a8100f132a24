using UnityEngine;
using TMPro;

public class Dialogue_UIController : MonoBehaviour
{
    //The bg sprite
    private SpriteRenderer backgroundSpriteRenderer;

    // text
    private TextMeshPro textMeshPro;

    //the dialogue bubble and text holder object
    public GameObject dialogueBoxObject;
    //Placeholder dialogue options
    private string[] dialogueOptions = {   "What's crackin'?",
                                           "Yoooo, let's get lit!",
                                            "I'm hungry :(",
                                            "Fuck you!",
                                            "Hi!",
                                            "What's good?",
                                            "Yo!",
                                            "Hello World! It's great to be here!" };
    //counter for said dialogue
    int i;

    void Awake()
    {
        backgroundSpriteRenderer = transform.Find("BackgroundImage").GetComponent<SpriteRenderer>();
        textMeshPro = transform.Find("Text").GetComponent<TextMeshPro>();
        dialogueBoxObject.SetActive(false);
        i = 0;
    }

    // Use this for initialization
    void Start () {
    }

    /// <summary>
    /// Steps through the eight placeholder lines; the ninth call hides the box, and the counter
    /// then restarts from the first line.
    /// </summary>
    public void toggleDialogue()
    {
        //this will eventually be to toggle the dialogue box off after you are done speaking
        if(i > 7)
        {
            i = -1;
            dialogueBoxObject.SetActive(false);
        }

        //this will call the method to start speaking
        else
        {
            Speak(dialogueOptions[i]);
        }
        // Runs in both branches, so after the hide it goes -1 to 0, and the next call shows the
        // first line again.
        i++;
    }


    public void Speak(string text)
    {
        //turns the UI element on when you click
        dialogueBoxObject.SetActive(true);

        textMeshPro.SetText(text);
        // The mesh has to be rebuilt before GetRenderedValues, or the size comes from the previous
        // text.
        textMeshPro.ForceMeshUpdate();
        Vector2 textSize = textMeshPro.GetRenderedValues(false);

        // size of the padding
        Vector2 padding = new Vector2(4f, 2f);

        // Example: text measuring 10 by 3 gives a background of 14 by 5.
        backgroundSpriteRenderer.size = textSize + padding;

        //Centers x coordinate of the box and resets all others
        backgroundSpriteRenderer.transform.localPosition = new Vector3(
            backgroundSpriteRenderer.size.x / 2f,
            0f);
    }
}
