// Plain stand-in for Unity's mouse messages to colliders (the Physics2D part, EngineMouse): each
// frame the topmost enabled collider under Input.mousePosition, seen through Camera.main (nearest
// the camera, on a layer the camera sees, not on Ignore Raycast), has its object sent OnMouseEnter,
// OnMouseOver and OnMouseExit; mouse button 0 sends OnMouseDown to the object under it, then
// OnMouseDrag each frame it is held, and on release OnMouseUpAsButton (if still over it) and
// OnMouseUp to the same object.
namespace UnityEngine
{
    public static partial class Physics2D
    {
        static GameObject _hovered;
        static GameObject _pressed;

        internal static void EngineMouse()
        {
            GameObject over = ObjectUnderMouse();

            if (Input.GetMouseButtonDown(0))
            {
                _pressed = over;
                SendMouse(_pressed, "OnMouseDown");
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (_pressed != null && _pressed == over)
                {
                    SendMouse(_pressed, "OnMouseUpAsButton");
                }
                SendMouse(_pressed, "OnMouseUp");
                _pressed = null;
            }
            else if (Input.GetMouseButton(0))
            {
                SendMouse(_pressed, "OnMouseDrag");
            }

            if (over != _hovered)
            {
                SendMouse(_hovered, "OnMouseExit");
                _hovered = over;
                SendMouse(_hovered, "OnMouseEnter");
            }
            SendMouse(_hovered, "OnMouseOver");
        }

        static GameObject ObjectUnderMouse()
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return null;
            }
            Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition);
            Collider2D best = null;
            float bestDepth = 0f;
            foreach (Collider2D collider in OverlapPointAll(point, camera.cullingMask & ~IgnoreRaycastLayer))
            {
                float depth = camera.DepthOf(collider.transform.position);
                if (best == null || depth < bestDepth)
                {
                    best = collider;
                    bestDepth = depth;
                }
            }
            return best != null ? best.gameObject : null;
        }

        static void SendMouse(GameObject target, string message)
        {
            if (target != null && target.activeInHierarchy)
            {
                target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }

        static void ResetMouse()
        {
            _hovered = null;
            _pressed = null;
        }
    }
}
