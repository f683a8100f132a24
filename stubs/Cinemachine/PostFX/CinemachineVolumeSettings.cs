// Stand-in for Cinemachine.PostFX.CinemachineVolumeSettings (Cinemachine not available here): the game only imports the namespace.
using UnityEngine;

namespace Cinemachine.PostFX
{
    public class CinemachineVolumeSettings : MonoBehaviour
    {
    }
}
