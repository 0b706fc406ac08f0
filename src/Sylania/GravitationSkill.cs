/*
 * Pulls enemy points toward the area for Duration seconds after a click. The AI variant first
 * places the area on a random enemy point and shows it for _pauseCaptureAI seconds.
 */
using System.Collections;
using UnityEngine;

namespace Sylania
{
	public class GravitationSkill : BaseMouseClickSkill
	{
		[SerializeField]
		private float _force = 1;
		[SerializeField]
		private float _pauseCaptureAI = 3;


		protected override void OnAIActivate()
		{
			StartCoroutine(CaptureAIRoutine());

			base.OnAIActivate();
		}

		protected override void OnMouseClickAction()
		{
			base.OnMouseClickAction();
			StartCoroutine(GravitationRoutine());
		}

		private IEnumerator CaptureAIRoutine()
		{
			if (SetAreaPositionOnEnemyPoint() == false)
			{
				IsActive = false;
				yield break;
			}

			SetArea(true);

			yield return new WaitForSeconds(_pauseCaptureAI);

			TryDoCopyArea(Duration);

			// The pull routine is started but not awaited, so the area hides and IsActive clears
			// while the pull goes on for Duration seconds around the area's last position.
			StartCoroutine(GravitationRoutine());

			SetArea(false);
			SpawnEffect();

			IsActive = false;
		}

		/// <summary>
		/// Each frame, every non-owned point within Radius is stopped and then moved toward the
		/// area by its rigidbody speed × _force × deltaTime. For example, speed 2, force 1 and a
		/// 0.016 s frame move it 0.032 units.
		/// </summary>
		private IEnumerator GravitationRoutine()
		{
			float t = 0;
			while (t < Duration)
			{
				for (int i = 0; i < GameMaster.Instance.Points.size; i++)
				{
					Point point = GameMaster.Instance.Points[i];
					if (point.Owner == OwnerID)
					{
						continue;
					}

					Vector2 dir = AreaGO.transform.position - point.CachedTransform.position;
					if (dir.magnitude <= Radius)
					{
						point.Stop();
						point.CachedTransform.Translate(point.CachedRigidbody.velocity.magnitude * dir.normalized * _force * Time.deltaTime, Space.World);
					}
				}
				yield return null;
				t += Time.deltaTime;
			}
		}
	}
}
