// A stand-in for Cinemachine that lets the scripts run here: a virtual camera with its body and aim, and the brain that places the real camera.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineComponentBase : MonoBehaviour { }

    public class Cinemachine3rdPersonFollow : CinemachineComponentBase
    {
        public Vector3 ShoulderOffset;
    }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public Vector3 m_TrackedObjectOffset;
    }

    public class CinemachineHardLookAt : CinemachineComponentBase { }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        public Transform LookAt;
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }

    /// <summary>
    /// After every LateUpdate, places its camera at the live virtual camera's Follow plus Follow's rotation
    /// times the body's offset, turned to look at LookAt.
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        void Awake() { Camera.onPreCull += PlaceCamera; }

        void PlaceCamera(Camera cam)
        {
            if (this == null || !isActiveAndEnabled || cam != GetComponent<Camera>()) { return; }
            CinemachineVirtualCamera live = FindObjectsOfType<CinemachineVirtualCamera>().LastOrDefault(v => v.enabled && v.Follow != null);
            if (live == null) { return; }
            var follow = live.GetCinemachineComponent<Cinemachine3rdPersonFollow>();
            var framing = live.GetCinemachineComponent<CinemachineFramingTransposer>();
            Vector3 offset = follow != null ? follow.ShoulderOffset : framing != null ? framing.m_TrackedObjectOffset : Vector3.zero;
            Transform t = live.transform;
            t.position = live.Follow.position + live.Follow.rotation * offset;
            t.rotation = live.LookAt != null ? Quaternion.LookRotation(live.LookAt.position - t.position) : live.Follow.rotation;
            cam.transform.position = t.position;
            cam.transform.rotation = t.rotation;
        }
    }
}
