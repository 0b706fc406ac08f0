/*
 * On each ADD_SKILL_TO_ORGANISMS event, waits until SkillsController exists and then clones the
 * matching SkillsExtra prefab under this object. The clone is added to Skills, and a Connection
 * skill is also exposed through ConnectionSkill.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sylania
{
	public class OrganismSkillsContainer : MonoBehaviour, IListener
	{
		public List<SkillBase> Skills
		{
			get { return _skills; }
			set { _skills = value; }
		}

		public ConnectionSkill ConnectionSkill { get; private set; }

		private List<SkillBase> _skills = new List<SkillBase>();

		private void Start()
		{
			EventManager.Instance.AddListener(EVENT_TYPE.ADD_SKILL_TO_ORGANISMS, this);
		}

		private void OnAddSkill(PlayerSkill skill)
		{
			StartCoroutine(AddSkillRoutine(skill));
		}

		private IEnumerator AddSkillRoutine(PlayerSkill skill)
		{
			while (SkillsController.Instance == null)
			{
				yield return null;
			}

			// Uses the first SkillsExtra entry whose Type equals the requested skill. The clone
			// sits at this object's local origin.
			GameObject clone = Instantiate(SkillsController.Instance.SkillsExtra.FirstOrDefault(data => data.Type == skill).gameObject);
			clone.transform.parent = transform;
			clone.transform.localPosition = Vector3.zero;

			SkillBase skillBase = clone.GetComponent<SkillBase>();
			Skills.Add(skillBase);

			if(skill == PlayerSkill.Connection)
			{
				ConnectionSkill = (ConnectionSkill)skillBase;
			}
		}

		public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
		{
			if(Event_Type == EVENT_TYPE.ADD_SKILL_TO_ORGANISMS)
			{
				// Param is unboxed as a PlayerSkill, so senders of this event must pass that type.
				OnAddSkill((PlayerSkill)Param);
			}
		}
	}
}
