/*
 * Placement skill. Activation sets a custom cursor and subscribes to the mouse-down and escape
 * signals. A left click then uses the skill by creating a FieldBase at the clicked point, sized by
 * Size and owned by the player, and then leaves placement mode. Escape leaves placement mode
 * without using the skill.
 */
using UnityEngine;

namespace Sylania
{
    public class FrozenSkill : SkillBase
    {
        [SerializeField] protected FieldBase FieldPrefab;
        [SerializeField] protected float Size;
        [SerializeField] protected Texture2D Icon;
        [SerializeField] protected Vector2 Offset;
        
        bool _isActive;
        protected override void OnActivate()
        {
            // Prevents subscribing twice if activated while already waiting for a click.
            if (_isActive) return;
            _isActive = true;
            SetIndicatorVisible(true);
            RegisterMouseHook();
        }

        void RegisterMouseHook()
        {
            MouseController.Instance.OnMouseButtonDownSignal.AddListener(OnMouseClick);
            MouseController.Instance.OnEscapeDownSignal.AddListener(OnEscape);
        }
        
        void UnregisterMouseHook()
        {
            MouseController.Instance.OnMouseButtonDownSignal.RemoveListener(OnMouseClick);
            MouseController.Instance.OnEscapeDownSignal.RemoveListener(OnEscape);
        }

        void OnEscape()
        {
            UnregisterMouseHook();
            SetIndicatorVisible(false);
            _isActive = false;
        }

        void OnMouseClick(int idx, Vector3 worldPos)
        {
            // Other mouse buttons are ignored and leave the skill waiting for a click.
            if (idx != 0)
            {
                return;
            }

            // The base activation runs only when a placement actually happens.
            base.OnActivate();
            Spawn(worldPos);
            OnEscape();
        }

        void SetIndicatorVisible(bool visible)
        {
            if (visible)
            {
                Cursor.SetCursor(Icon, Offset, CursorMode.ForceSoftware);
            }
            else
            {
                CursorController.Instance.InitCursor();
            }
        }

        protected void Spawn(Vector3 worldPos)
        {
            GameObject go = Instantiate(FieldPrefab.gameObject);
            // Z is set to 0, so the field lies on the 2D play plane whatever depth the click
            // position had.
            worldPos.z = 0f;
            go.transform.position = worldPos;
            FieldBase field = go.GetComponent<FieldBase>();
            field.Initialize(Size);
            field.BossIdx = Sphere.PlayerIdx;
        }
    }
}
