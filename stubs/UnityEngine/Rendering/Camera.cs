// Plain stand-in for Unity's Camera: an orthographic camera over the whole screen. Screen points
// map to the world from the camera's position and rotation, its orthographic size (half the view's
// height in world units) and the screen's width and height; a screen point's z is the distance in
// front of the camera. Camera.main is the enabled camera tagged "MainCamera", else the first
// enabled camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float _orthographicSize = 5f;
        float _nearClipPlane = 0.3f;
        int _cullingMask = -1;

        public static Camera main
        {
            get
            {
                Camera[] cameras = allCameras;
                foreach (Camera camera in cameras)
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        // The enabled cameras of active objects.
        public static Camera[] allCameras
        {
            get
            {
                var cameras = new List<Camera>();
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled)
                    {
                        cameras.Add(camera);
                    }
                }
                return cameras.ToArray();
            }
        }

        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return _nearClipPlane; }
            set { _nearClipPlane = value; }
        }

        public int cullingMask
        {
            get { return _cullingMask; }
            set { _cullingMask = value; }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = (position.x / Screen.width * 2f - 1f) * _orthographicSize * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * _orthographicSize;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = (local.x / (_orthographicSize * aspect) + 1f) / 2f * Screen.width;
            float y = (local.y / _orthographicSize + 1f) / 2f * Screen.height;
            return new Vector3(x, y, local.z);
        }

        // Whether world bounds meet what the camera shows.
        internal bool Sees(Bounds bounds)
        {
            Vector3 center = transform.position;
            float halfWidth = _orthographicSize * aspect;
            return bounds.max.x >= center.x - halfWidth && bounds.min.x <= center.x + halfWidth
                && bounds.max.y >= center.y - _orthographicSize && bounds.min.y <= center.y + _orthographicSize;
        }

        // How far in front of the camera a world point lies.
        internal float DepthOf(Vector3 position)
        {
            return (Quaternion.Inverse(transform.rotation) * (position - transform.position)).z;
        }
    }
}
