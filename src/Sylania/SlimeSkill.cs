/*
 * On activation, starts the cooldown and runs SpawnRoutine. Each step spawns a SlimeCloud at every
 * sphere of the local player, and each cloud is initialized with the player index rather than
 * OwnerID.
 */
using UnityEngine;

namespace Sylania
{
	public class SlimeSkill : SkillBase
	{
		[Tooltip("Duration divided by density results amount of clouds spawned during activation")]
		[SerializeField]
		protected float Density = 1;
		[SerializeField]
		protected SlimeCloud Cloud;

		protected override void OnActivate()
		{
			base.OnActivate();
			StartCoroutine(SpawnRoutine(Density));
		}

		protected override void Spawn()
		{
			Sphere[] spheres = GetPlayerSpheres();
			foreach(Sphere sphere in spheres)
			{
				SpawnCloud(sphere.CachedTransform.position);
			}
		}

		private void SpawnCloud(Vector3 position)
		{
			Instantiate(Cloud.gameObject, position, Quaternion.identity)
				.GetComponent<SlimeCloud>()
				.Initialize(Sphere.PlayerIdx);
		}
	}
}
