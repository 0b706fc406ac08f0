/*
 * Shows a boss health bar. On start it finds the spheres tagged Sphere and turns itself on only
 * when one is named as a boss and the scene is neither the main menu nor an excluded level. It
 * also works out a maximum health from the per-level table, the armor rune bonus and the boss
 * boost. Each frame it sums the health of spheres owned by the boss's owner, scales that to 0..1
 * and writes it to a shader step, animating changes with a timer. When the value reaches zero it
 * plays an alpha tween and stops updating.
 */
using System;
using System.Linq;
using Sylania;
using static Runes;
using UnityEngine;

public class BossHpBarView : MonoBehaviour
{
    public float Delay = .1f;
    public int MaxSpheres = 6;
    public float Value;

    [SerializeField]
    public float[] ExcludeOnLevels;

    private UI2DSprite _texture;
    private Sphere[] _spheres;
    private int _bossId;
    private float _maxHealth;

    private DummyTimer _timer;

    protected float health;

    private void Start ()
    {
        var levelName = Application.loadedLevelName;

        // Each exclusion number is turned into text and matched as a substring of the level name,
        // so 1 also matches a name containing 12.
        bool exclude = ExcludeOnLevels != null && ExcludeOnLevels.Any(level => levelName.Contains(level.ToString()));
            
        var spheres = GameObject.FindGameObjectsWithTag ("Sphere");
        var boss = spheres.FirstOrDefault (o => o.name.ToLower().Contains("boss"));
        var bossBarEnabled = !Utils.IsMainMenu () && boss != null && !exclude;
        gameObject.SetActive (bossBarEnabled);

        if (!bossBarEnabled) {
			return;
		}

		// The finish callback only stops the timer; drawing on each tick is attached later by
		// UpdateValue.
		_timer = TimerManager.Create (() => {
            _timer.Stop ();
        }, Delay, false, false);

        _spheres = spheres.Select(o => o.GetComponent<Sphere>()).ToArray();
        var bossSphere = boss.GetComponent<Sphere> ();
        _bossId = bossSphere.spawner.Owner;
        var armorBonusPerRune = GameMaster.Instance.GetAI(_bossId).GetRuneBonus(RuneType.Armor);
        float armor = 0;
        // Adds table entries for levels 1 to 3 plus the rune bonus, then multiplies by the smaller
        // of sphere count and MaxSpheres and by the boost; with 10 spheres and MaxSpheres 6, the
        // factor is 6.
        for (int i = 1; i < 4; i++)
        {
            armor += (GameSettings.SpheresHp[i] + armorBonusPerRune);
        }
        _maxHealth = Mathf.Min(_spheres.Length, MaxSpheres)*armor*GameSettings.BossHpBoost;

        _texture = GetComponent<UI2DSprite>();
        _texture.color = GameSettings.GetActiveColor(_bossId);
        UpdateHealth(false);
    }

    private void OnDestroy()
    {
        if (_timer != null)
        {
            _timer.Dispose();
        }
    }

    private void Update()
    {
        UpdateHealth();
    }

    private void UpdateHealth(bool animated = true)
    {
        // Clamping to the maximum keeps val at or below 1.
        health = Mathf.Min(GetCurrentHealth(), _maxHealth);
        var val = health / _maxHealth;

        // A near-equal value returns early, so the timer is not restarted every frame.
        if (Mathf.Approximately(val, Value))
        {
            return;
        }

        if (animated)
        {
            UpdateValue(Value, val);
            // Reaching zero fades the bar and disables this component, so Update stops calling
            // here.
            if (Value > 0f && val <= 0f)
            {
                GetComponent<TweenAlpha>().PlayForward();
                enabled = false;
            }
        }
        else
        {
            SetProgress(val);            
        }

        Value = val;
    }

    private void UpdateValue(float from, float to)
    {
        // Each call replaces the tick handler, so a new change lerps from the last stored Value,
        // not from the partly drawn one.
        _timer.OnTick = () =>
        {
            SetProgress(Mathf.Lerp(from, to, _timer.Progress));
        };
        _timer.Restart();
    }

    private float GetCurrentHealth()
    {
        // Only spheres whose spawner owner equals the boss owner are counted.
        return _spheres
            .Where(sphere => sphere.spawner.Owner == _bossId)
            .Select(sphere => GetSphereTotalHealth(sphere))
            .Sum();
    }

    private float GetSphereTotalHealth(Sphere sphere)
    {
        float health = sphere.Hp;
        
        // At level 1 or below only current Hp counts; level 3 adds table entries 1 and 2 (each
        // plus the rune bonus), scaled by the boss boost.
        if (sphere.Level <= 1)
        {
            return health;
        }

        float additional = 0;
        var armorBonusPerRune = GameMaster.Instance.GetAI(_bossId).GetRuneBonus(RuneType.Armor);
        for (int i = 1; i < sphere.Level; i++)
        {
            additional += GameSettings.SpheresHp[i] + armorBonusPerRune;
        }

        additional *= GameSettings.BossHpBoost;
        return health + additional;
    }

    private void SetProgress(float value)
    {
        // The fill lives in the material's _Step float; removing the widget from its panel and
        // marking it changed makes it rebuild with the new value.
        _texture.material.SetFloat("_Step", value);
        _texture.RemoveFromPanel();
        _texture.MarkAsChanged();
    }
}
