/*
 * Construction skill that turns off its sphere's spawner for _timeStopSpawnPoints seconds on
 * activation. When the construction timer finishes, it spawns a Nipper at this position,
 * initialized with the sphere's owner.
 */
using System.Collections;
using UnityEngine;

namespace Sylania
{
	public class NipperSkill : BaseConstructionSkill
	{
		[SerializeField()]
		private float _timeStopSpawnPoints = 5;
		[SerializeField()]
		private Nipper _nipperPrefab;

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

			Instantiate(_nipperPrefab, transform.position, Quaternion.identity).Init(OwnSphere.Owner);
		}
	}
}
