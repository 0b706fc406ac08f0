/*
 * Targeted skill that links this object's parent sphere to another sphere. Activation enters an
 * aiming mode that shows the area indicator and a custom cursor. Each frame, Update picks one of
 * two icons depending on whether the mouse is within _radius. A right click or the escape signal
 * leaves the mode. While aiming, an ORGANISM_PLAYER_SELECTED event for a sphere in range spawns a
 * Connection child and records it in Connections. CONNECTION_DESTROYED events remove the matching
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Sylania
{
    public class ConnectionSkill : SkillBase, IListener
    {
        [SerializeField] private Connection _connectionPrefab;
        [SerializeField] private float _radius = 30f;
        [SerializeField] private float _reduceDamagePercent = 50f;
        
        [SerializeField] private Texture2D _iconCan;
        [SerializeField] private Texture2D _iconNotCan;
        [SerializeField] private Vector2 _offset;
        [SerializeField] private GameObject _areaGO;

        bool _isActive;
        Texture2D _icon;        
        Sphere _sphere;

        public float Radius
        {
            get { return _radius; }
        }

        public List<Connection> Connections { get; private set; } = new List<Connection>();
        
        System.Collections.IEnumerator Start()
        {
            // The indicator starts hidden. Listeners are registered before the one-frame wait, but
            // _sphere, which TrySpawn dereferences, is read only after it.
            _areaGO.SetActive(false);

            EventManager.Instance.AddListener(EVENT_TYPE.ORGANISM_PLAYER_SELECTED, this);
            EventManager.Instance.AddListener(EVENT_TYPE.CONNECTION_DESTROYED, this);
            
            yield return null;
            
            _sphere = transform.parent.GetComponent<Sphere>();
        }
        
        void Update()
        {
            if (_isActive)
            {
                // 2D distance in world units between this object and the mouse, projected through
                // the main camera, checked against the same _radius that TrySpawn uses.
                if (Vector2.Distance(transform.position, MouseController.Handler.MainCamera.ScreenToWorldPoint(Input.mousePosition)) > _radius)
                {
                    _icon = _iconNotCan;
                }
                else
                {
                    _icon = _iconCan;
                }

                // Reapplied every frame so the cursor follows the icon chosen just above.
                SetIndicatorVisible(true);
                
                // A right click cancels aiming the same way the escape signal does.
                if (Input.GetMouseButtonDown(1))
                {
                    OnEscape();
                }
            }
        }
        
        protected override void OnActivate()
        {
            // Guard so that activating while already aiming does not add the escape listener a
            // second time.
            if (_isActive) return;
            _isActive = true;
            SetIndicatorVisible(true);
            RegisterMouseHook();
        }

        void RegisterMouseHook()
        {
            MouseController.Instance.OnEscapeDownSignal.AddListener(OnEscape);
        }
        
        void UnregisterMouseHook()
        {
            MouseController.Instance.OnEscapeDownSignal.RemoveListener(OnEscape);
        }

        void OnEscape()
        {
            UnregisterMouseHook();
            SetIndicatorVisible(false);
            _isActive = false;
        }

        void SetIndicatorVisible(bool visible)
        {
            _areaGO.SetActive(visible);
            if (visible)
            {
                Cursor.SetCursor(_icon, _offset, CursorMode.ForceSoftware);
            }
            else
            {
                CursorController.Instance.InitCursor();
            }
        }

        void TrySpawn(Sphere sphere)
        {
            // Only a parent sphere owned by the player can link, and never to itself.
            if (_sphere.Owner != Sphere.PlayerIdx ||
                sphere == _sphere)
                return;
            
            // Strict less-than: a sphere exactly _radius away is not linked, even though the
            // cursor icon in Update counts that distance as in range.
            if (Vector2.Distance(transform.position, sphere.transform.position) < _radius)
            {
                Spawn(sphere);
                OnEscape();
            }
        }

        public void Spawn(Sphere sphere)
        {
            // Spawned as a child at the local origin, so the line starts at this skill's position.
            Connection connection = Instantiate(_connectionPrefab, transform);
            connection.transform.localPosition = Vector2.zero;
            connection.Init(sphere.transform, _reduceDamagePercent, sphere);

            Connections.Add(connection);
            
            // The base activation runs here, only after a successful link. The OnActivate override
            // never calls it, so cancelling aiming does not use the skill.
            base.OnActivate();
        }

        void OnDestroyConnection(Connection connection)
        {
            // Every ConnectionSkill receives every destroyed connection, so connections that
            // belong to other skills are skipped here.
            if (Connections.Contains(connection))
            {
                Connections.Remove(connection);
            }
        }

        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
        {
            if (Event_Type == EVENT_TYPE.ORGANISM_PLAYER_SELECTED && _isActive)
            {
                TrySpawn((Sphere)Param);
            }

            if (Event_Type == EVENT_TYPE.CONNECTION_DESTROYED)
            {
                OnDestroyConnection((Connection)Param);
            }
        }
    }
}
