/*
 * Converts enemy points within Radius of the area to this owner. On the player path, capture
 * happens Duration seconds after the click, at the spot where the area was left. On the AI path,
 * the area is moved onto a random enemy point and shown for _pauseCaptureAI seconds, then the
 * capture happens at once and the area is hidden.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


namespace Sylania
{
	public class CaptureAntibodiesSkill : BaseMouseClickSkill
	{
		[SerializeField]
		private float _pauseCaptureAI = 3;
		[SerializeField]
		private OwnerLayersData _ownerLayersData;

		protected override void OnAIActivate()
		{
			StartCoroutine(CaptureAIRoutine());

			// The coroutine runs up to its first yield before this line, so the cooldown starts
			// even when no enemy point was found.
			base.OnAIActivate();
		}

		protected override void OnMouseClickAction()
		{
			base.OnMouseClickAction();
			StartCoroutine(CaptureRoutine());
		}

		private IEnumerator CaptureRoutine()
		{
			yield return new WaitForSeconds(Duration);
			Capture();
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

			Capture();
			
			SetArea(false);
			SpawnEffect();

			IsActive = false;
		}

		private void Capture()
		{
			// Each point not already owned here that lies within Radius by 2D distance takes this
			// owner, sprite and owner layer. An InfidelPoint is also re-enabled and starts
			// orbiting from where it stands.
			for (int i = 0; i < GameMaster.Instance.Points.size; i++)
			{
				Point point = GameMaster.Instance.Points[i];
				if (point.Owner == OwnerID)
				{
					continue;
				}

				if (Vector2.Distance(AreaGO.transform.position, point.transform.position) <= Radius)
				{
					point.Owner = OwnerID;
					point.SetSprite();
					point.SetLayer((int)_ownerLayersData.GetLayer(OwnerID));

					if(point is InfidelPoint)
					{
						(point as InfidelPoint).IgnoreUpdate = false;
						(point as InfidelPoint).Start_KeepOrbit(point.CachedTransform.position);
					}
				}
			}
		}
	}
}
