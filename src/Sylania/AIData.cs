/*
 * Holds AI tuning values in a ScriptableObject asset that GameSettings.Init loads and exposes
 * statically. The two update intervals are per-difficulty tables searched on every read for
 * UserSettings.Instance.Difficulty, so a change of difficulty applies at the next access.
 */
using System.Linq;
using Sylania;
using UnityEngine;

namespace Sylania
{
public class AIData : ScriptableObject
{
	[System.Serializable]
	public class UpdateTimeData
	{
		public DifficultyLevel DifficultyLevel;
		public float UpdateTime;
	}
	
	[Header("Настройки защитного поведения организма")] 
	[SerializeField, Tooltip("Частота проверки от уровня сложности(чем больше время, тем тупее)")]
	private UpdateTimeData[] _updateTimeDefenceSelf;

	[SerializeField, Tooltip("Радиус поиска опасных антител и своих антител для контратаки")]
	private float _radiusDefenseSelf = 30f;
	
	[SerializeField, Tooltip("Угроза жизни. Процент ХП, который могут выбить вражеские антитела, чтобы сработала защита.")]
	private float _dangerousPercentDefenceSelf = 10f;

	[SerializeField, Tooltip("Время апдейта юзания скиллов")] 
	private UpdateTimeData[] _skillsUpdateTiems;
	
	public float UpdateTimeDefenseSelf
	{
		get
		{
			// Each difficulty needs an entry here: with none, FirstOrDefault yields null and
			// reading UpdateTime throws; with duplicates, the first one in the array wins.
			return _updateTimeDefenceSelf.FirstOrDefault(p => p.DifficultyLevel.Equals(UserSettings.Instance.Difficulty)).UpdateTime;
		}
	}

	public float RadiusDefenseSelf
	{
		get { return _radiusDefenseSelf; }
	}

	public float DangerousPercentDefenceSelf
	{
		get { return _dangerousPercentDefenceSelf; }
	}

	public float UpdateTimeSkills
	{
		get
		{
			return _skillsUpdateTiems.FirstOrDefault(p => p.DifficultyLevel.Equals(UserSettings.Instance.Difficulty)).UpdateTime;
		}
	}
}
}
