/*
 * Turns off its sphere's spawner for _timeStopSpawnPoints seconds on activation, as NipperSkill
 * does. When construction finishes, it places a Shield under this object's parent at local zero
 * and gives it the sphere's owner.
 */
using System.Collections;
using UnityEngine;

namespace Sylania
{
	public class ShieldSkill : BaseConstructionSkill
	{
		[SerializeField()]
		private float _timeStopSpawnPoints = 5;
		[SerializeField()]
		private Shield _shieldPrefab;

		protected override void OnActivate()
		{
			base.OnActivate();
			StartCoroutine(StopSpawnPointsRoutine());
		}

		private IEnumerator StopSpawnPointsRoutine()
		{
			OwnSphere.spawner.enabled = false;
			yield return new WaitForSeconds(_timeStopSpawnPoints);
			OwnSphere.spawner.enabled = true;
		}

		protected override void OnConstructTimerFinish()
		{
			base.OnConstructTimerFinish();

			Shield shield = Instantiate(_shieldPrefab, transform.parent);
			shield.transform.localPosition = Vector3.zero;
			shield.Owner = OwnSphere.Owner;
		}
	}
}
