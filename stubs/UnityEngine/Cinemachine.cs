// Stand-in for the Cinemachine camera plug-in (namespace Cinemachine, 2.0-era API): the brain puts its camera where the
// live virtual camera is; the orbital transposer keeps its virtual camera on an orbit around the Follow target.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
        public float NearClipPlane;
        public float FarClipPlane;
        public static LensSettings Default => new LensSettings { FieldOfView = 40f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
    }

    public static class CinemachineCore
    {
        public delegate float AxisInputDelegate(string axisName);
        public static AxisInputDelegate GetInputAxis = Input.GetAxis;
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        internal abstract void MutateCameraState(CinemachineVirtualCamera vcam, float deltaTime);
    }

    // heading turns by the "orbit" input axis (degrees per second = input clamped to -1..1 times m_MaxSpeed);
    // position = Follow + heading rotation * (0, m_HeightOffset, -m_Radius)
    public class CinemachineOrbitalTransposer : CinemachineComponentBase
    {
        public float m_HeightOffset = 5.5f;
        public float m_Radius = 4.25f;
        public float m_HeadingBias;
        public float m_MaxSpeed = 180f;
        public string m_InputAxisName = "orbit";
        float heading;

        internal override void MutateCameraState(CinemachineVirtualCamera vcam, float deltaTime)
        {
            if (CinemachineCore.GetInputAxis != null && !string.IsNullOrEmpty(m_InputAxisName))
                heading = (heading + Mathf.Clamp(CinemachineCore.GetInputAxis(m_InputAxisName), -1f, 1f) * m_MaxSpeed * deltaTime) % 360f;
            if (vcam.Follow == null) return;
            // This stub sets the position at once with no damping, unlike Cinemachine, whose
            // transposer eases the camera toward its place by its damping settings.
            vcam.transform.position = vcam.Follow.position + Quaternion.Euler(0, heading + m_HeadingBias, 0) * new Vector3(0, m_HeightOffset, -m_Radius);
        }
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        static int activations;
        int activatedAt;
        public int Priority = 10;
        public Transform LookAt;
        public Transform Follow;
        public LensSettings m_Lens = LensSettings.Default;

        void OnEnable() { activatedAt = ++activations; }
        internal int ActivatedAt => activatedAt;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);

        internal void UpdateCameraState(float deltaTime)
        {
            foreach (var c in GetComponentsInChildren<CinemachineComponentBase>()) if (c.enabled) c.MutateCameraState(this, deltaTime);
            if (LookAt != null && LookAt.position != transform.position)
                transform.rotation = Quaternion.LookRotation(LookAt.position - transform.position, Vector3.up);
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public Camera OutputCamera => GetComponent<Camera>();
        /// <summary>
        /// Always false in this stub, which cuts between virtual cameras at once, unlike
        /// Cinemachine, whose brain blends from one live camera to the next and reports true while
        /// doing so.
        /// </summary>
        public bool IsBlending => false;

        // highest Priority among the active enabled virtual cameras; the latest activated wins a tie
        public CinemachineVirtualCamera ActiveVirtualCamera
        {
            get
            {
                CinemachineVirtualCamera live = null;
                foreach (var vc in FindObjectsOfType<CinemachineVirtualCamera>())
                {
                    if (!vc.isActiveAndEnabled) continue;
                    if (live == null || vc.Priority > live.Priority || (vc.Priority == live.Priority && vc.ActivatedAt > live.ActivatedAt)) live = vc;
                }
                return live;
            }
        }

        void LateUpdate()
        {
            var vc = ActiveVirtualCamera;
            if (vc == null) return;
            vc.UpdateCameraState(Time.deltaTime);
            transform.position = vc.transform.position;
            transform.rotation = vc.transform.rotation;
            var cam = OutputCamera;
            if (cam != null)
            {
                cam.fieldOfView = vc.m_Lens.FieldOfView;
                cam.nearClipPlane = vc.m_Lens.NearClipPlane;
                cam.farClipPlane = vc.m_Lens.FarClipPlane;
            }
        }
    }
}
