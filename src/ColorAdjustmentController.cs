/*
 * Fades the color filter of the Volume's ColorAdjustments override toward a target color over a
 * set time, one frame at a time in a coroutine. Awake sets the filter to white. A new ChangeColor
 * replaces any running fade, and ResetColor stops the fade and snaps back to white.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

[RequireComponent(typeof(Volume))]
public class ColorAdjustmentController : MonoBehaviour
{
    private Volume postProcessVolume;
    private ColorAdjustments colorAdjust;

    private Coroutine colorAdjustCoroutine;
    private float colorAdjustAnimTime = 1.5f;

    private void Awake()
    {
        postProcessVolume = GetComponent<Volume>();

        postProcessVolume.profile.TryGet(out colorAdjust);
        if (colorAdjust == null)
        {
            Debug.LogWarning("Could not find color adjustment component");
            return;
        }

        colorAdjust.colorFilter.value = Color.white;

    }

    public void ChangeColor(Color colorTarget, float time = 1.5f)
    {
        // The coroutine reads this field every frame, so a zero or negative time skips the loop
        // and sets the target color at once.
        colorAdjustAnimTime = time;
        if (colorAdjustCoroutine != null)
        {
            StopCoroutine(colorAdjustCoroutine);
        }
        colorAdjustCoroutine = StartCoroutine(UpdateColor(colorTarget));
    }

    public void ResetColor()
    {
        if (colorAdjustCoroutine != null)
        {
            StopCoroutine(colorAdjustCoroutine);
        }
        colorAdjust.colorFilter.Override(Color.white);
    }


    private IEnumerator UpdateColor(Color colorTarget)
    {
        // Fades start from the current filter, so an interrupted fade continues from where it
        // stopped; with a time of 1.5 s the color is halfway at 0.75 s.
        Color startColor = colorAdjust.colorFilter.value;

        float timePassed = 0f;

        while(timePassed < colorAdjustAnimTime)
        {
            timePassed += Time.deltaTime;

            colorAdjust.colorFilter.Interp(startColor, colorTarget, timePassed / colorAdjustAnimTime);
            yield return null;

        }

        // The last frame's fraction can pass 1, so the filter is set exactly to the target.
        colorAdjust.colorFilter.value = colorTarget;
    }
}
