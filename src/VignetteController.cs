/*
 * Raises the vignette intensity of the Volume's Vignette override toward a target at a steady rate
 * in a coroutine. Awake sets intensity to 0. ChangeVignette sets the color at once and replaces
 * any running ramp, and ResetVignette stops the ramp and returns to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

[RequireComponent(typeof(Volume))]
public class VignetteController : MonoBehaviour
{
    private Volume postProcessVolume;
    private Vignette vignette;

    private Coroutine vignetteCoroutine;
    /// <summary>
    /// Intensity units per second, set to 1/time; the default time of 0.2 gives 5, so a ramp from 0
    /// to 0.5 takes 0.1 s.
    /// </summary>
    private float vignetteAnimRate = .2f;

    private void Awake()
    {
        postProcessVolume = GetComponent<Volume>();

        postProcessVolume.profile.TryGet(out vignette);
        if (vignette == null)
        {
            Debug.LogWarning("Could not find camera vignette component");
            return;
        }

        vignette.intensity.value = 0f;

    }

    public void ChangeVignette(float targetIntensity, Color color, float time = 0.2f)
    {
        // time is the seconds a fade from 0 to 1 takes; a running fade is replaced.
        vignetteAnimRate = 1f / time;
        vignette.color.value = color;
        if (vignetteCoroutine != null)
        {
            StopCoroutine(vignetteCoroutine);
        }
        vignetteCoroutine = StartCoroutine(UpdateVignette(targetIntensity));
    }

    public void ResetVignette()
    {
        if (vignetteCoroutine != null)
        {
            StopCoroutine(vignetteCoroutine);
        }
        vignette.intensity.value = 0f;
    }

    private IEnumerator UpdateVignette(float targetIntensity)
    {

        // The ramp only rises: if the target is at or below the current intensity, the loop is
        // skipped and the value is set directly.
        while (vignette.intensity.value < targetIntensity)
        {
            vignette.intensity.value += Time.deltaTime * vignetteAnimRate;
            yield return null;
        }

        // The last step can overshoot, so the value is set exactly to the target.
        vignette.intensity.value = targetIntensity;
    }
}
