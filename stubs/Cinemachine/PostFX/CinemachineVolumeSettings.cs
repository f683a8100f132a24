// Stand-in for Cinemachine.PostFX.CinemachineVolumeSettings (Cinemachine not available here): holds a profile for its camera; nothing is rendered.
using UnityEngine;
using UnityEngine.Rendering;

namespace Cinemachine.PostFX
{
    public class CinemachineVolumeSettings : MonoBehaviour
    {
        public VolumeProfile m_Profile;
    }
}
