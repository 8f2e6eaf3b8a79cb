// Stand-in for the Unity engine's Camera, Screen, Canvas, CanvasGroup and ICanvasRaycastFilter.
// Nothing is drawn: a camera is a pinhole at its transform looking along +z onto a fixed 1920x1080 screen.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;      // vertical, degrees
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        // the enabled camera tagged "MainCamera", else the first camera
        public static Camera main
        {
            get
            {
                var all = Object.FindObjectsOfType<Camera>();
                return all.FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        float Focal => Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // pixels from the lower left corner; z = depth in front of the camera
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            return new Vector3(Screen.width * 0.5f + l.x * Focal / z, Screen.height * 0.5f + l.y * Focal / z, l.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float dx = position.x - Screen.width * 0.5f, dy = position.y - Screen.height * 0.5f;
            return new Ray(transform.position, transform.rotation * new Vector3(dx / Focal, dy / Focal, 1f));
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public static void ForceUpdateCanvases() { } // layout is not computed: nothing to bring up to date
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
