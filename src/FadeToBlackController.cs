/*
 * Fades a full-screen black Image by stepping its alpha 0.01 at a time, waiting speed seconds
 * between steps. It can relay a named event through StorypointMessenger when the fade ends.
 * fadeToBlack goes to opaque and can then go back to clear; fadeBackIn only clears; setToBlack and
 * setToTransparent jump straight to either end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static StorypointMessenger;

public class FadeToBlackController : MonoBehaviour
{
    public GameObject blackScreen;

    public void fadeToBlack(float speed, bool fadeIn, string eventAfterFade = null)
    {
        StartCoroutine(fadeToBlackRoutine(speed, fadeIn, eventAfterFade));
    }

    IEnumerator fadeToBlackRoutine(float speed, bool fadeIn, string eventAfterFade = null)
    {

        // Starts from the current alpha, so a screen that is already opaque skips the loop and
        // relays at once.
        float alpha = blackScreen.GetComponent<Image>().color.a;
        while(alpha < 1)
        {
            alpha += 0.01f;
            blackScreen.GetComponent<Image>().color = new Color(0f, 0f, 0f, alpha);
            // About 100 steps from clear to black, so a speed of 0.02 takes roughly two seconds.
            yield return new WaitForSeconds(speed);
        }
        if (eventAfterFade != null)
        {
            // Relayed while the screen is still black, before any fade back in.
            Messenger.RelayMessage(eventAfterFade);
        }
        if (fadeIn)
        {
            while (alpha > 0)
            {
                alpha -= 0.01f;
                blackScreen.GetComponent<Image>().color = new Color(0f, 0f, 0f, alpha);
                yield return new WaitForSeconds(speed);
            }
        }
    }

    public void fadeBackIn(float speed, string eventAfterFade = null)
    {
        StartCoroutine(fadeBackInRoutine(speed, eventAfterFade));
    }

    IEnumerator fadeBackInRoutine(float speed, string eventAfterFade = null)
    {
        // The same stepping in reverse, ending once alpha drops to zero or below.
        float alpha = blackScreen.GetComponent<Image>().color.a;
        while (alpha > 0)
        {
            alpha -= 0.01f;
            blackScreen.GetComponent<Image>().color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(speed);
        }
        if (eventAfterFade != null)
        {
            Messenger.RelayMessage(eventAfterFade);
        }
    }

    public void setToBlack()
    {
        blackScreen.gameObject.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
    }

    public void setToTransparent()
    {
        blackScreen.gameObject.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);        
    }
}
