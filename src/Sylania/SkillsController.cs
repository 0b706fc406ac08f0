/*
 * Singleton that, in Awake, clones the Skills entry matching the user's chosen ActiveSkill type
 * and forwards its cooldown ticks as a remaining fraction. The skill hotkey listener is added on
 * the first Update and removed on destroy, and the hotkey calls Activate on the clone. When no
 * entry matches, the component disables itself, so Update never hooks the hotkey. SkillsExtra and
 * GlobalSkills are read by the skill containers.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Sylania
{
	public class SkillsController : MonoBehaviour
	{
		public static SkillsController Instance { get; private set; }

		public strange.extensions.signal.impl.Signal<float> OnCooldownTickSignal = new strange.extensions.signal.impl.Signal<float>();

		public SkillBase[] Skills;
		public SkillBase[] SkillsExtra;
		public SkillBase[] GlobalSkills;
		[SerializeField]
		protected PlayerSkill SkillToTest;
		protected SkillBase ActiveSkill;

		private bool _initialized;

		private void Awake()
		{
			Instance = this;
			Initialize();
		}
		
		public bool IsSkillReady()
		{
			return ActiveSkill.IsReady();
		}

		private void Initialize()
		{
			var skillType = UserSettings.Instance.ActiveSkill;

			SkillBase skillToUse = Skills.FirstOrDefault(data => data.Type == skillType);
			if (skillToUse == null)
			{
				enabled = false;
				return;
			}

			var clone = Instantiate(skillToUse.gameObject);
			clone.transform.parent = transform;

			ActiveSkill = clone.GetComponent<SkillBase>();
			ActiveSkill.CooldownTimer.OnTick = () =>
			{
				// Sends the fraction of cooldown still left; for example, progress 0.25 dispatches
				// 0.75.
				OnCooldownTickSignal.Dispatch(1 - ActiveSkill.CooldownTimer.Progress);
			};
		}

		private void OnDestroy()
		{
			MouseController.Instance.OnSkillHotkeyDownSignal.RemoveListener(ActivateSkill);
		}

		protected void Update()
		{
			if(_initialized)
			{
				return;
			}

			// Hooking here rather than in Awake lets MouseController finish its own setup first;
			// _initialized makes this happen once.
			MouseController.Instance.OnSkillHotkeyDownSignal.AddListener(ActivateSkill);
			_initialized = true;
		}

		[ContextMenu("ActivateSkill")]
		public void ActivateSkill()
		{
			ActiveSkill.Activate();
		}
	}
}
