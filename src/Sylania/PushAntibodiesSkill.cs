/*
 * Pushes enemy points away from every sphere this owner holds. It first shows copies of the area
 * on each sphere, waits, and then spawns one PushAntibodiesSkillEffect per sphere, set up with the
 * owner and the speed-modifier values. The player path waits _pausePlayerUse seconds, and the AI
 * path waits _pauseCaptureAI seconds.
 */
using System.Collections;
using UnityEngine;

namespace Sylania
{
	public class PushAntibodiesSkill : BaseMouseClickSkill
	{
		[SerializeField]
		private PushAntibodiesSkillEffect _skillEffectPrefab;
		[SerializeField]
		private float _timeSpeedModifier = 3;
		[SerializeField]
		private float _speedModifier = -100;
		[SerializeField]
		private float _pauseCaptureAI = 3f;
		[SerializeField]
		private float _pausePlayerUse = 1f;

		protected override void OnAIActivate()
		{
			StartCoroutine(WavesAIRoutine());

			base.OnAIActivate();
		}

		protected override void OnMouseClickAction()
		{
			// Replaces the base click action: the cooldown is set here directly, and no area copy
			// or click effect is placed at the cursor. OnMouseClick has already started the
			// cooldown, so this restarts it.
			State = SkillState.Cooldown;
			CooldownTimer.Restart();
			
			StartCoroutine(WavesRoutine());
			IsActive = false;

			PlaySound();
		}

		private IEnumerator WavesRoutine()
		{
			DoAreas(_pausePlayerUse);

			yield return new WaitForSeconds(_pausePlayerUse);

			DoWaves();
		}

		private IEnumerator WavesAIRoutine()
		{
			// AI area copies last Duration + pause seconds. For example, Duration 5 and pause 3
			// keep them for 8 seconds, covering both the wait and the push.
			DoAreas(Duration + _pauseCaptureAI);

			yield return new WaitForSeconds(_pauseCaptureAI);

			DoWaves();
			
			IsActive = false;
		}

		private void DoAreas(float duration)
		{
			if(DoCopyAreaOnActivate == false)
			{
				return;
			}

			// Area copies are shown only when DoCopyAreaOnActivate is set; each copy is activated
			// and destroyed after the given time.
			Sphere[] playerSpheres = GameMaster.Instance.SpheresByID(id => id == OwnerID);
			for (int i = 0; i < playerSpheres.Length; i++)
			{
				GameObject clone = Instantiate(AreaGO, playerSpheres[i].CachedTransform.position, Quaternion.identity);
				clone.SetActive(true);
				Destroy(clone, duration);
			}
		}

		protected void DoWaves()
		{
			Sphere[] playerSpheres = GameMaster.Instance.SpheresByID(id => id == OwnerID);
			for (int i = 0; i < playerSpheres.Length; i++)
			{
				PushAntibodiesSkillEffect skillEffect = Instantiate(_skillEffectPrefab, playerSpheres[i].CachedTransform.position, Quaternion.identity);
				skillEffect.Setup(OwnerID, _timeSpeedModifier, _speedModifier);

				if(OnClickEffectPrefab != null)
				{
					Instantiate(OnClickEffectPrefab, playerSpheres[i].CachedTransform.position, Quaternion.identity);
				}
			}
		}
	}
}
