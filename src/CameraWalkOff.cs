using UnityEngine;
using Cinemachine;
using UnityEngine.SceneManagement;

// Placeholder for the camera going off screen once a cutscene starts
public class CameraWalkOff : MonoBehaviour
{
    /// <summary>
    /// Unused for now; the class does nothing at runtime.
    /// </summary>
    CinemachineVirtualCamera cam;
    void Start()
    {
         
    }

    void Update()
    {
        

    }
}
