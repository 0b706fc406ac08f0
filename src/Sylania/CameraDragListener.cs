/*
 * Draws a screen-space selection rectangle while rect selection mode is on and the shared selector
 * reports a selection in progress. In release builds it also tells MouseController each frame
 * whether the cursor is over one of this object's children. Start caches the children and
 * publishes the static instance that MouseController reads its scroll speed from. Each LateUpdate
 * updates the rectangle first, then clears the cursor flag and sets it again only when a hovered
 * child matches.
 */
using UnityEngine;

namespace Sylania
{
    public class CameraDragListener: MonoBehaviour
    {
        public static CameraDragListener Instance;
        public float Speed { get { return DragSpeed; } }

        [SerializeField] protected float DragSpeed = 7f;
        [SerializeField] protected UISprite RectSelection;
        
        protected Vector3 InitialScreenPos;
        protected Vector3 FinalScreenPos;
        protected GameObject[] Children;
        protected Vector3? InitialSelectionPos;

        public Vector2 Min
        {
            // Returns the start point only when it is below-left of the current point on both
            // axes; in every other case it returns the current point.
            get { return InitialScreenPos.x < FinalScreenPos.x && InitialScreenPos.y < FinalScreenPos.y ? InitialScreenPos : FinalScreenPos; }
        }

        public Vector2 Max
        {
            get { return InitialScreenPos.x < FinalScreenPos.x && InitialScreenPos.y < FinalScreenPos.y ? FinalScreenPos : InitialScreenPos; }
        }

        private void Start()
        {
            Instance = this;
            var transforms = GetComponentsInChildren<Transform>();
            var i = 0;
            Children = new GameObject[transforms.Length];
            // GetComponentsInChildren includes this object's own transform, so hovering the root
            // also counts as a match in LateUpdate.
            foreach (var transform in transforms) Children[i++] = transform.gameObject;
            
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        private void LateUpdate()
        {
            ProcessSelection();
            // In debug builds the rest of the method is skipped, so the cursor flag keeps whatever
            // value it last had.
            if (Debug.isDebugBuild) return;
            MouseController.Instance.DontMovedByCursor();
            foreach (var child in Children)
            {
                if (UICamera.hoveredObject != child) continue;
                MouseController.Instance.MoveByCursor();
                return;
            }
        }

        private void ProcessSelection()
        {
            if (UserSettings.Instance.SelectionMode != SelectionType.Rect) return;
            var selector = Selector.Instance;
            if (Utils.IsPaused() || !selector.InSelection || UICamera.currentCamera == null)
            {
                HideSelection();
                return;
            }
            
            RectSelection.gameObject.SetActive(true);

            var mousePosition = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
            // Converts the point into the rectangle parent's local space, so localPosition, width
            // and height all use the same units.
            mousePosition = RectSelection.parent.transform.InverseTransformPoint(mousePosition);
            // Only the first frame of a selection anchors the rectangle; HideSelection clears the
            // anchor so the next selection starts fresh.
            if (!InitialSelectionPos.HasValue)
            {
                InitialScreenPos = Input.mousePosition;
                InitialSelectionPos = mousePosition;
                RectSelection.transform.localPosition = InitialSelectionPos.Value;
            }
            FinalScreenPos = Input.mousePosition;
            
            // The pivot is set to the anchored corner and the offset is made positive; for
            // example, an offset of (-30, 20) picks BottomRight, and after x is flipped the
            // rectangle becomes 30 wide and 20 high.
            var dist = mousePosition - InitialSelectionPos.Value;
            if (dist.x > 0 && dist.y > 0) RectSelection.pivot = UIWidget.Pivot.BottomLeft;
            else if (dist.x > 0 && dist.y < 0)
            {
                RectSelection.pivot = UIWidget.Pivot.TopLeft;
                dist.y *= -1;
            }
            else if (dist.x < 0 && dist.y < 0)
            {
                RectSelection.pivot = UIWidget.Pivot.TopRight;
                dist = -dist;
            }
            else if (dist.x < 0 && dist.y > 0)
            {
                RectSelection.pivot = UIWidget.Pivot.BottomRight;
                dist.x = -dist.x;
            }
            RectSelection.width = (int)dist.x;
            RectSelection.height = (int)dist.y;
        }

        private void HideSelection()
        {
            InitialSelectionPos = null;
            RectSelection.gameObject.SetActive(false);
        }
    }
}
