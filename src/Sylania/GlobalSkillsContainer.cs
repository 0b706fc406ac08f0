/*
 * Singleton that holds per-owner clones of the global skills. On Start it gives the local player a
 * clone of each global skill that passes the DLC check, waiting frame by frame until
 * SkillsController exists. Each clone gets the owner id, is parented at this object's origin and
 * is listed in OwnerSkills, which GetSkill and GetSkills read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sylania
{
	public class GlobalSkillsContainer : MonoBehaviour {

		public static GlobalSkillsContainer Instance { get; private set; }

		public Dictionary<int, List<SkillBase>> OwnerSkills = new Dictionary<int, List<SkillBase>>();

		public void AddSkillsToOwner(int owner)
		{
			// Calling this twice for one owner adds a second set of clones, and GetSkill then
			// returns the first match.
			StartCoroutine(AddSkillsRoutine (owner));
		}

		private void Awake()
		{
			Instance = this;
		}

		private void Start()
		{
			AddSkillsToOwner(Sphere.PlayerIdx);
		}

		private IEnumerator AddSkillsRoutine(int owner)
		{
			// Polls once per frame, because SkillsController may run its Awake after this object
			// starts.
			while(SkillsController.Instance == null)
			{
				yield return null;
			}

			foreach(SkillBase skill in SkillsController.Instance.GlobalSkills)
			{
				if(GameSettings.CanUseSkillStaticDLC(skill.Type))
				{
					AddSkill(owner, skill);
				}
			}
		}

		private void AddSkill(int owner, SkillBase skill)
		{
			// Skills that fail the DLC check are never cloned, whichever caller reaches this
			// method.
			if(GameSettings.CanUseSkillStaticDLC(skill.Type) == false)
			{
				return;
			}

			SkillBase skillClone = Instantiate(skill);
			skillClone.OwnerID = owner;
			skillClone.transform.parent = transform;
			skillClone.transform.localPosition = Vector3.zero;

			if (OwnerSkills.ContainsKey(owner) == false)
			{
				OwnerSkills.Add(owner, new List<SkillBase>());
			}
			OwnerSkills[owner].Add(skillClone);
		}

		public SkillBase GetSkill(int owner, PlayerSkill skillType)
		{
			if (OwnerSkills.ContainsKey(owner))
			{
				foreach (var skill in OwnerSkills[owner])
				{
					if (skill.Type == skillType)
					{
						return skill;
					}
				}
			}
			return null;
		}

		public List<SkillBase> GetSkills(int owner)
		{
			// Returns the stored list itself, or null when the owner has no skills.
			return OwnerSkills.ContainsKey(owner) ? OwnerSkills[owner] : null;
		}
	}
}
