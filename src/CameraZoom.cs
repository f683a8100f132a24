using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class CameraZoom : MonoBehaviour
{
    // This is the speed the camera moves in and out.
    public float zoomSpeed = 1;
    CinemachineVirtualCamera cam;

    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<CinemachineVirtualCamera>();
    }

    public void ZoomToSize(float targetSize)
    {
        float startZoom = cam.m_Lens.OrthographicSize;
        // Calls are not cancelled, so a second zoom started mid-zoom runs alongside the first on
        // the same lens.
        StartCoroutine(Zoom(startZoom, targetSize));
    }

    IEnumerator Zoom(float startSize, float endSize)
    {
        // Zoom out, increasing the camd.orthagraphicSize by zoomspeed per second
        if (endSize > startSize)
        {
            while (cam.m_Lens.OrthographicSize < endSize)
            {
                // Example: with zoomSpeed 1, going from 5 to 8 takes about 3 seconds regardless of
                // frame rate.
                cam.m_Lens.OrthographicSize += zoomSpeed * Time.deltaTime;
                // A zero wait resumes on the next frame.
                yield return new WaitForSeconds(0f);
            }
        }

        // Zoom in, decreasing the cam.orthographicSize by zoomSpeed per second
        else
        {
            while (cam.m_Lens.OrthographicSize > endSize)
            {
                cam.m_Lens.OrthographicSize -= zoomSpeed * Time.deltaTime;
                yield return new WaitForSeconds(0f);
            }
        }
        // Assign the final zoom value to ensure it's exactly correct
        cam.m_Lens.OrthographicSize = endSize;
    }
}
