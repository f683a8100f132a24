using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Yarn;
using Yarn.Unity;

public class LocateCreatureBubbleController : MonoBehaviour
{
    
    public RectTransform carat;
    public Transform luna;

    public Transform clintDialogue;
   
    public GameObject transform_parent;
    
    public RectTransform helpCanvas;
    private RectTransform bubbleRect;

    public DialogueRunner dialogueRunnerPopups;

    public Camera cam;
    public Canvas canvas;
    public GameObject caret;
    public GameObject caret_alt;
    
    public GameObject helpBubbleContainer;

    public float updateTime = 2;

    private bool creatureOnScreen;
    // Start is called before the first frame update
    void Start()
    {
        bubbleRect = GetComponent<RectTransform>();

        dialogueRunnerPopups.StartDialogue("Clint.Intro");
        
        dialogueRunnerPopups.AddCommandHandler("restartLoop", RestartDialogueLoop);
        
        StartCoroutine(MoveBubble());
    }

    // Update is called once per frame
    void Update()
    {
     
    }
  
    public void SetCreatureIsOnScreen(bool onScreen)
    {
        creatureOnScreen = onScreen;
    }
    
    /// <summary>
    /// Repositions the bubble every updateTime seconds while the creature is off screen, then
    /// reparents it once it is seen.
    /// </summary>
    private IEnumerator MoveBubble()
    {
        while (!creatureOnScreen)
        {
            // Unit direction from luna toward clintDialogue, so each component lies between -1 and
            // 1 and scales the limits below.
            Vector2 direction = (clintDialogue.position - luna.position).normalized;

            // Half the canvas minus half the bubble, the caret size and a 0.1 margin keeps the
            // bubble inside the canvas. Example: canvas 400, bubble 100, caret 20 gives 200 - 50 -
            // 20 - 0.1 = 129.9.
            float bubbleHeightLim = helpCanvas.sizeDelta.y / 2 - bubbleRect.sizeDelta.y / 2 - carat.sizeDelta.y - 0.1f;
            float bubbleWidthLim = helpCanvas.sizeDelta.x / 2 - bubbleRect.sizeDelta.x / 2 - carat.sizeDelta.y - 0.1f;
            
            bubbleRect.anchoredPosition = new Vector3(direction.x * bubbleWidthLim, direction.y * bubbleHeightLim, 0);
         
            // Each pass ends by completing the shown line and handing input back to luna, so the
            // intro loop never holds the dialogue input map.
            yield return new WaitForSeconds(updateTime);
            DialogueUI diaUI = dialogueRunnerPopups.gameObject.GetComponent<DialogueUI>();
            diaUI.MarkLineComplete();
            DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
            DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);
        }
        
        // So, We need to change the parent to the Transform Canvas, Once it is seen onscreen.
        // This keeps the bubble adjusting to the character. 
        // Do not change, this worked the best for the time frame. 
        // P.s. Bubbles are finicky...
        caret.SetActive(false);
        caret_alt.SetActive(true);

        bubbleRect.anchoredPosition = new Vector3(0, 0, 0);
    
        
        // The bubble's parent is moved under transform_parent, and both offsets are zeroed so it
        // sits on that object.
        bubbleRect.parent.GetComponent<RectTransform>().SetParent(transform_parent.gameObject.transform);
        bubbleRect.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        bubbleRect.anchoredPosition = new Vector3(0, 0, 0);


        
    }

    // This displays Clint's Dialogue for Letting Luna know Where Clint is.
    private void RestartDialogueLoop(string[] parameters)
    {
        dialogueRunnerPopups.StartDialogue("Clint.Intro");
    }
}
