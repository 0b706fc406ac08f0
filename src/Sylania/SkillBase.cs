/*
 * Base skill that gates activation on State. Activate runs OnActivate only when the skill is
 * Ready, and the default OnActivate switches to Cooldown and restarts CooldownTimer, whose finish
 * callback sets Ready again. The timer is built in Awake from CooldownDelay and disposed on
 * destroy. SpawnRoutine gives subclasses repeated Spawn calls spread over Duration.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Sylania
{
	public class SkillBase : MonoBehaviour
	{
		public PlayerSkill Type;
		[SerializeField]
		protected float CooldownDelay;
		[SerializeField]
		protected float Duration;
		/// <summary>
		/// Ready is the enum's first value, so a new skill starts usable.
		/// </summary>
		protected SkillState State;

		public DummyTimer CooldownTimer { get; protected set; }
		public int OwnerID { get; set; }

		protected enum SkillState
		{
			Ready,
			Cooldown
		}

		private void Awake()
		{
			Initialize();
		}

		protected IEnumerator SpawnRoutine(float density)
		{
			// For example, Duration 6 and density 3 give a step of 2, so Spawn runs at 0 and then
			// near 2, 4 and possibly 6 seconds. Resetting step to 0 drops each frame's overshoot,
			// which makes the later spawns drift later.
			float stepTimer = Duration / density;
			float step = 0;
			float passedTime = 0;

			Spawn();

			while (passedTime < Duration)
			{
				passedTime += Time.deltaTime;
				step += Time.deltaTime;

				if (step < stepTimer)
				{
					yield return step;
				}
				else
				{
					step = 0;
					Spawn();
					yield return step;
				}
			}
		}

		protected virtual void Spawn()
		{}

		protected virtual void OnDestroy()
		{
			CooldownTimer.Dispose();
		}

		public virtual void Initialize()
		{
			CooldownTimer = TimerManager.Create(OnCooldownFinish, CooldownDelay, false, false);
		}

		public bool IsReady()
		{
			return State == SkillState.Ready;
		}

		private void OnCooldownFinish()
		{
			State = SkillState.Ready;
		}

		public virtual void Activate()
		{
			if(!IsReady())
			{
				return;
			}

			OnActivate();
		}

		protected virtual void OnActivate()
		{
			State = SkillState.Cooldown;
			CooldownTimer.Restart();
		}

		protected Sphere[] GetPlayerSpheres()
		{
			return GameMaster.Instance.SpheresByID(id => id == Sphere.PlayerIdx);
		}
	}
}
