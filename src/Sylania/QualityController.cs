/*
 * Applies the user's quality level on Awake by setting the frame rate and toggling grass objects,
 * the background manager and point trails. Targets are gathered once, before the first adjustment.
 * Later calls to AdjustQuality reuse the same cached grass and background.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Sylania
{
    public class QualityController : MonoBehaviour
    {
        void Awake()
        {
            this.CollectTargets();
            this.AdjustQuality();
        }
        
        
        private SimpleBackgroundManager _backgroundManager;
        private GameObject[] _grass;

        private void CollectTargets()
        {
            this._backgroundManager = FindObjectOfType<SimpleBackgroundManager>();
            // Grass is any object whose name contains "Grass" and that has no TriggerSpawner in
            // its children. FindObjectsOfType returns only active objects, so grass must be active
            // at Awake to be managed.
            this._grass = FindObjectsOfType<GameObject>()
                .Where(o => o.name.Contains("Grass") && o.GetComponentInChildren<TriggerSpawner>() == null).ToArray();
        }

        public void AdjustQuality()
        {
            this.AdjustQuality(UserSettings.Instance.QualityLevel);
        }

        public void AdjustQuality(Quality qLevel)
        {
            switch (qLevel)
            {
                // Low turns off all three visuals at 30 fps, Medium keeps only grass at 30 fps,
                // and High turns all of them on at 60 fps.
                case Quality.Low:
                    SetFps(30);
                    this.SetVisualActive(false);
                    break;
                case Quality.Medium:
                    SetFps(30);
                    this.SetBackgroundActive(false);
                    SetPointTrailActive(false);
                    this.SetGrassActive(true);
                    break;
                case Quality.High:
                    SetFps(60);
                    this.SetVisualActive(true);
                    break;
            }
        }

        private void SetVisualActive(bool isActive)
        {
            this.SetGrassActive(isActive);
            this.SetBackgroundActive(isActive);
            SetPointTrailActive(isActive);
        }

        private static void SetPointTrailActive(bool isActive)
        {
            // Sets the shared static flag, then tells each existing bouncer to reapply it.
            Bouncer.IsTailAvailable = isActive;

            Bouncer[] bouncers = FindObjectsOfType<Bouncer>();
            foreach (Bouncer bouncer in bouncers)
            {
                bouncer.AdjustTailAvailable();
            }
        }

        private void SetBackgroundActive(bool isActive)
        {
            // Skips the background when no SimpleBackgroundManager was found at Awake.
            if (!this._backgroundManager)
            {
                return;
            }
            _backgroundManager.gameObject.SetActive(isActive);
        }

        private void SetGrassActive(bool isActive)
        {
            foreach (GameObject go in this._grass)
            {
                go.SetActive(isActive);
            }
        }

        private static void SetFps(int fps)
        {
            Application.targetFrameRate = fps;
        }
    }
}
