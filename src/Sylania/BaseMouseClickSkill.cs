/*
 * Aims an area skill at a spot and then fires it. For the local player with mouse aiming on,
 * activation shows the area object and a custom cursor, and the area follows the mouse each frame.
 * A left click then starts the cooldown through SkillBase and runs OnMouseClickAction, while a
 * right click or escape cancels without cost. With mouse aiming off, the skill fires at once
 * wherever the area already sits, and other owners are sent to OnAIActivate, which subclasses
 * override. IsActive blocks a second activation until OnEscape, the no-mouse path, or a subclass
 * AI routine clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sylania
{
	public class BaseMouseClickSkill : SkillBase
	{
		[SerializeField()]
		private float _radius;
		[SerializeField()]
		private Texture2D _mouseIcon;
		[SerializeField()]
		private Vector2 _mouseOffset;
		[SerializeField()]
		private GameObject _areaGO;
		[SerializeField()]
		private bool _doCopyAreaOnActivate = true;
		[SerializeField()]
		private GameObject _onClickEffectPrefab;
		[SerializeField()]
		private bool _useMouse = true;
		[Space]
		[SerializeField()]
		private AudioClip _sound;

		private bool _isActive;

		public GameObject AreaGO
		{
			get { return _areaGO; }
		}

		public float Radius
		{
			get { return _radius; }
		}

		public bool IsActive
		{
			get { return _isActive; }
			set { _isActive = value; }
		}

		public GameObject OnClickEffectPrefab
		{
			get { return _onClickEffectPrefab; }
		}

		public bool DoCopyAreaOnActivate
		{
			get { return _doCopyAreaOnActivate; }
		}

		/// <summary>
		/// Picks a random point whose Owner differs from OwnerID and moves the area onto it.
		/// Returns false, leaving the area where it was, when no such point exists, for example
		/// when this owner holds every point.
		/// </summary>
		public bool SetAreaPositionOnEnemyPoint()
		{
			List<Point> list = GameMaster.Instance.Points.ToArray().ToList().FindAll(p => p.Owner != OwnerID);
			if (list == null || list.Count == 0)
			{
				return false;
			}

			Point point = list[UnityEngine.Random.Range(0, list.Count)];
			AreaGO.transform.position = point.transform.position;

			return true;
		}
		
		protected virtual void Start()
		{
			// The area stays hidden until aiming starts, and it is tinted once with the owner's
			// color.
			SetArea(false);
			SetAreaColor();
		}

		protected virtual void Update()
		{
			if (OwnerID != Sphere.PlayerIdx)
			{
				return;
			}

			if (!_useMouse)
			{
				return;
			}

			if (IsActive)
			{
				Vector3 mousePosition = Input.mousePosition;
				// Setting z to the near clip plane makes ScreenToWorldPoint return a point just in
				// front of the camera, and z is then zeroed to keep the area on the 2D game plane.
				mousePosition.z = Camera.main.nearClipPlane;
				Vector3 pos = Camera.main.ScreenToWorldPoint(mousePosition);
				pos.z = 0;
				AreaGO.transform.position = pos;
			}

			// This right-click check runs every player frame, even when not aiming, and cancels
			// through OnEscape.
			if (Input.GetMouseButtonDown(1))
			{
				OnEscape();
			}
		}

		/// <summary>
		/// Cooldown is not started here for the player aiming with the mouse; it starts in
		/// OnMouseClick via base.OnActivate, so cancelling aim with escape costs nothing.
		/// </summary>
		protected override void OnActivate()
		{
			// Re-activating while already aiming or while an AI routine is running does nothing.
			if (IsActive)
			{
				return;
			}
			IsActive = true;

			if(OwnerID == Sphere.PlayerIdx)
			{
				if (_useMouse)
				{
					SetIndicatorVisible(true);
					RegisterMouseHook();
				}
				else
				{
					// Without mouse aiming, the cooldown starts and the action fires in the same
					// call at the area's current position, so IsActive is cleared again right
					// away.
					base.OnActivate();
					OnMouseClickAction();
					IsActive = false;
				}
			}
			else
			{
				OnAIActivate();
			}
		}

		/// <summary>
		/// Leaves a copy of the area at its current pose that is destroyed after duration seconds,
		/// so the marker stays visible once the original is hidden.
		/// </summary>
		protected void TryDoCopyArea(float duration)
		{
			if (_doCopyAreaOnActivate == true)
			{
				UnityEngine.Object.Destroy(GameObject.Instantiate(_areaGO, _areaGO.transform.position, _areaGO.transform.rotation), duration);
			}
		}

		#region Mouse

		private void RegisterMouseHook()
		{
			MouseController mouse = MouseController.Instance;
			mouse.OnMouseButtonDownSignal.AddListener(OnMouseClick);
			mouse.OnEscapeDownSignal.AddListener(OnEscape);
		}

		private void UnregisterMouseHook()
		{
			MouseController mouse = MouseController.Instance;
			mouse.OnMouseButtonDownSignal.RemoveListener(OnMouseClick);
			mouse.OnEscapeDownSignal.RemoveListener(OnEscape);
		}

		private void OnEscape()
		{
			UnregisterMouseHook();
			SetIndicatorVisible (false);
			IsActive = false;
		}

		/// <summary>
		/// Only button index 0 fires the skill; other indexes leave aiming running. The order is
		/// cooldown first, then the action, then OnEscape to unhook the listeners, hide the
		/// indicator and clear IsActive.
		/// </summary>
		private void OnMouseClick(int idx, Vector3 worldPos)
		{
			if (idx != 0)
			{
				return;
			}
			
			base.OnActivate();

			OnMouseClickAction();

			OnEscape();
		}

		#endregion

		#region AI

		protected virtual void OnAIActivate()
		{
			base.OnActivate();
		}

		#endregion

		private void SetIndicatorVisible(bool visible)
		{
			SetArea(visible);

			if(visible)
			{
				Cursor.SetCursor(_mouseIcon, _mouseOffset, CursorMode.ForceSoftware);
			}
			else
			{
				// Hiding hands the cursor back to CursorController instead of setting it to null.
				CursorController.Instance.InitCursor();
			}
		}

		protected virtual void SetArea(bool value)
		{
			AreaGO.SetActive(value);
		} 

		private void SetAreaColor()
		{
			Color customColor = GameSettings.OwnerColorsData.GetColor(OwnerID);
			// Black is treated as "no custom color", which leaves the sprite's own color.
			if(customColor != Color.black)
			{
				_areaGO.GetComponent<SpriteRenderer>().color = customColor;
			}
		}

		protected virtual void OnMouseClickAction()
		{
			PlaySound();
			SpawnEffect();
			TryDoCopyArea(Duration);
		}

		protected void SpawnEffect()
		{
			if (_onClickEffectPrefab != null)
			{
				GameObject.Instantiate(_onClickEffectPrefab, _areaGO.transform.position, Quaternion.identity);
			}
		}

		protected void PlaySound()
		{
			if(_sound != null) SoundPlayer.Instance.Play2D(_sound);
		}

	}
}
