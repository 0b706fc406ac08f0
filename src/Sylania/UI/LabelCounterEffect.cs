using UnityEngine;

namespace Sylania.UI
{
    /// <summary>
    /// Counts its label's number up or down to each new value instead of jumping to it. Runs on
    /// real time, as the panels it sits in may pause the game.
    /// </summary>
    [RequireComponent(typeof(UILabel))]
    public class LabelCounterEffect : MonoBehaviour
    {
        /// <summary>
        /// Units counted per second.
        /// </summary>
        [SerializeField] protected float Speed = 100f;

        private UILabel _label;
        private float _shown;
        private int _target;

        private void Awake()
        {
            _label = GetComponent<UILabel>();
        }

        public void SetValue(int value)
        {
            _target = value;
        }

        private void Update()
        {
            if (_shown == _target)
            {
                return;
            }
            _shown = Mathf.MoveTowards(_shown, _target, Speed * RealTime.deltaTime);
            _label.text = Mathf.RoundToInt(_shown).ToString();
        }
    }
}
