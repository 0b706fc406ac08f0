/*
 * Turns clicks and touch drags into selection and order calls on Selector. OnClick handles a
 * single point, with the left button selecting and the right button ordering. The touch handlers
 * build an area selection that starts on touch start, collects points on each move and resolves on
 * finish. _selectStarted links those three calls and is cleared by a click or by Abort.
 */
using UnityEngine;

namespace Sylania
{
    public static class TouchSelector
    {
        public enum MouseButton
        {
            Left,
            Right
        }



        private static bool _selectStarted;

        public static void OnClick(Vector3 point, MouseButton btn)
        {
            // A click ends any touch drag in progress, so a later move or finish is ignored.
            _selectStarted = false;
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(point);
            Collider2D[] hits = Physics2D.OverlapPointAll(worldPoint);

            if (btn == MouseButton.Left)
            {
                var hold = Input.GetKey(UserSettings.Instance.PlusSphereKey);

                // Points are always cleared; spheres stay selected only while PlusSphereKey is
                // held.
                Selector.Instance.UnselectAllPoints();
                if (!hold)
                {
                    Selector.Instance.UnselectSpheres();
                }

               EventManager.Instance.PostNotification(EVENT_TYPE.NIPPER_SELECTED, null);
                foreach (Collider2D hit in hits)
                {
                    var instance = hit.gameObject;

                    // A nipper takes priority over the Sphere tag on the same object.
                    Nipper nipper = instance.GetComponent<Nipper>();
                    if (nipper != null)
                    {
                        Selector.Instance.LeftClickNipper(nipper);
                        continue;
                    }

                    if (instance.tag == "Sphere")
                    {
                        var sphere = instance.GetComponent<Sphere>();

                        Selector.Instance.LeftClickSphere(sphere, !hold);
                    }
                }
            }
            else
            {
                var needSetTarget = false;
                GameObject target = null;
                // Shields are skipped so the click reaches what lies under them; when several
                // targets overlap, the last one hit becomes the target.
                foreach (Collider2D hit in hits)
                {
                    var instance = hit.gameObject;
                    if (instance.GetComponent<Shield>())
                    {
                        continue;
                    }
                    
                    if (instance.tag == "Sphere")
                    {
                        var sphere = instance.GetComponent<Sphere>();
                        Selector.Instance.RightClickSphere(sphere);

                        needSetTarget = true;
                        target = instance;
                    }
                    else if (instance.tag == "Bomb")
                    {
                        var bomb = instance.GetComponent<Bomb>();
                        Selector.Instance.ClickAttack(bomb);
                        
                        needSetTarget = true;
                        target = instance;
                    }
                    else if (instance.tag == "Alien" || instance.CompareTag("Nipper"))
                    {
                        var oneTrickElement = instance.GetComponent<OneTrickElement>();

                        Selector.Instance.ClickAttack(oneTrickElement);


                        needSetTarget = true;
                        target = instance;
                    }
                }

	            if (needSetTarget)
	            {
	                EventManager.Instance.PostNotification(EVENT_TYPE.SET_TARGET_TO_NIPPER, null, target.transform);
	            }
	            else
	            {
	                // With nothing to target, the click becomes a point order on the z = 0 plane.
	                worldPoint.z = 0;
	                Selector.Instance.ClickPoint(worldPoint);
	            }
            }
        }

        #region Touch handlers

        public static void OnTouchStart(Vector3 point)
        {
            // Touches are ignored while paused, leaving _selectStarted false so the move and
            // finish handlers do nothing.
            if (Utils.IsPaused()) return;

            _selectStarted = true;
            Selector.Instance.ClearSelection();
        }

        public static void OnTouchMove(Vector3 point)
        {
            if (!_selectStarted) return;

            // Dragging drops any sphere selection before the point is added to the area.
            if (Selector.Instance.HasSphereSelected)
            {
                Selector.Instance.UnselectSpheres();
            }

            EventManager.Instance.PostNotification(EVENT_TYPE.NIPPER_SELECTED, null);

            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(point);
            
            worldPoint.z = 0;
            Selector.Instance.AddSelectPoint(worldPoint);
        }

        public static void OnTouchFinish(Vector3 point)
        {
            if (!_selectStarted) return;
            
            _selectStarted = false;
            // Only runs if the start handler armed the selection.
            Selector.Instance.SelectAllByArea();
        }

        /// <summary>
        /// Cancels an area selection without selecting anything.
        /// </summary>
        public static void Abort()
        {
            _selectStarted = false;
            Selector.Instance.ClearSelection();
        }

        #endregion
    }
}
