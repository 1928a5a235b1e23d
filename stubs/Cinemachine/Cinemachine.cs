// Stand-in for Cinemachine (Cinemachine, Cinemachine.PostFX): plain holders of what the scripts set; nothing is drawn.
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Cinemachine
{
    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
    }
}

namespace Cinemachine.PostFX
{
    public class CinemachinePostFX : MonoBehaviour
    {
        public PostProcessingProfile m_Profile;
    }
}
