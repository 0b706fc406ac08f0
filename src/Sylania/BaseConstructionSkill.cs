/*
 * Skill that runs a construction countdown. Initialize creates the timer, and activation restarts
 * it. If the parent sphere belongs to the player, activation also shows a progress bar that Update
 * fills with elapsed time over _constructTime. The timer callback then hides the bar and stops the
 * timer. The owning sphere is read from the parent one frame after Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sylania
{
    public class BaseConstructionSkill : SkillBase
    {
        [SerializeField] private float _constructTime = 5f;
        [SerializeField] private GameObject _barGO;
        [SerializeField] private Image _imageProgress;

        public DummyTimer ConstructionTimer { get; protected set; }
        public Sphere OwnSphere { get; private set; }

        bool _isActive;
        
        private System.Collections.IEnumerator Start()
        {
            // Waits one frame before reading the parent's Sphere, so OwnSphere, which OnActivate
            // dereferences, is not set until a frame after Start.
            yield return null;
            OwnSphere = transform.parent.GetComponent<Sphere>();
        }
        
        public override void Initialize()
        {
            base.Initialize();
            ConstructionTimer = TimerManager.Create(OnConstructTimerFinish, _constructTime, false, false);
        }
        
        protected override void OnActivate()
        {
            base.OnActivate();
            ConstructionTimer.Restart();

            if (OwnSphere.Owner == Sphere.PlayerIdx)
            {
                _barGO.SetActive(true);
            }

            _isActive = true;
        }
        
        void Update()
        {
            if (_isActive)
            {
                // Example: with _constructTime 5 and 2 seconds passed, the bar is 0.4 full.
                _imageProgress.fillAmount = ConstructionTimer.TimePassed / _constructTime;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ConstructionTimer.Dispose();
        }
        
        protected virtual void OnConstructTimerFinish()
        {
            _barGO.SetActive(false);
            _isActive = false;
            ConstructionTimer.Stop();
        }
    }
}
