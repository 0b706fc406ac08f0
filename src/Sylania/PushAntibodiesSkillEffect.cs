/*
 * Trigger zone that stops any overlapping Point not owned by _owner and shoves it away from the
 * effect's center. On first contact it also adds a TimedModifySpeed to that point for the length
 * of this object's TweenScale.
 */
using UnityEngine;

namespace Sylania
{
	public class PushAntibodiesSkillEffect : MonoBehaviour
	{
		[SerializeField]
		private float _force = 1;
		private int _owner;
		private float _timeSpeedModifier = 3;
		private float _speedModifier = -100;

		public void Setup(int owner, float timeSpeedModifier, float speedModifier)
		{
			_owner = owner;
			_timeSpeedModifier = timeSpeedModifier;
			_speedModifier = speedModifier;
		}

		private void OnTriggerStay2D(Collider2D other)
		{
			if (other.gameObject.CompareTag("Point"))
			{
				Point point = other.GetComponent<Point>();
				if (point == null || point.Owner == _owner)
				{
					return;
				}

				// The modifier is added only when the point has none, so overlapping effects don't
				// stack. It needs a TweenScale on this object for its duration.
				if (point.GetComponent<TimedModifySpeed>() == null)
				{
					TweenScale scale = GetComponent<TweenScale>();
					var timedModifySpeed = point.gameObject.AddComponent<TimedModifySpeed>();
					timedModifySpeed.Setup(_timeSpeedModifier, _speedModifier, scale.duration, false);
				}

				point.Stop();
				Vector2 dir = point.CachedTransform.position - this.transform.position;
				// Uses fixedDeltaTime because OnTriggerStay2D runs once per physics step; the
				// shove scales with the point's current rigidbody speed.
				point.CachedTransform.Translate(point.CachedRigidbody.velocity.magnitude * dir.normalized * _force * Time.fixedDeltaTime, Space.World);
			}
		}
	}
}
