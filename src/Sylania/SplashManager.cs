/*
 * Persistent object, created once from Resources by Initialize and kept across scenes. It pools
 * particle systems cloned from Sample. SpawnSplashSignal takes one from the pool, places and
 * restarts it, and Update hands finished systems back. A right in-game click instead instantiates
 * ClickEffect, unpooled, at the mouse's world position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sylania
{
	public class SplashManager : MonoBehaviour
	{
		[SerializeField]
		protected GameObject Sample;
		[SerializeField]
		protected GameObject ClickEffect;

		private readonly List<ParticleSystem> _spawned = new  List<ParticleSystem>();
		private readonly List<ParticleSystem> _pooled = new  List<ParticleSystem>();
		private static GameObject _instance;

		private void Start () 
		{
			SignalProvider.OnRightMouseIngameClickSignal.AddListener(OnRightClick);
			SignalProvider.SpawnSplashSignal.AddListener(Spawn);
			// Pre-creates 10 systems so the first splashes need no instantiation.
			ExtendPool (10);
		}

		private void OnDestroy()
		{
			SignalProvider.OnRightMouseIngameClickSignal.RemoveListener(OnRightClick);
			SignalProvider.SpawnSplashSignal.RemoveListener(Spawn);
		}

		private void OnTap(Gesture gesture)
		{
			OnRightClick();
		}

		private void OnRightClick()
		{
			// Converting to Vector2 drops z, so the effect is placed at z 0.
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Instantiate (ClickEffect, mousePosition, Quaternion.identity);
		}

        private void OnLevelWasLoaded()
        {
            // Systems still playing at scene load are stopped and hidden. They stay in _spawned
            // until Update sees they are not playing and pools them.
            foreach (var item in _spawned)
            {
				item.Stop();
                item.gameObject.SetActive(false);
            }
        }

        private void Update () 
		{
			if (_spawned.Count == 0)
			{
				return;
			}

			// Non-playing systems are pooled first, and then the same test removes them from
			// _spawned, so each finished system moves from one list to the other.
			foreach(ParticleSystem system in _spawned)
			{
				if(!system.isPlaying)
				{
					system.gameObject.SetActive(false);
					_pooled.Add(system);
				}
			}
			_spawned.RemoveAll(system => !system.isPlaying);
		}

		private void ExtendPool(int amount)
		{
			for (int i = 0; i < amount; i++)
			{
				CreatePooled();
			}
		}

		private void CreatePooled()
		{
			GameObject instance = Instantiate (Sample);
			instance.transform.parent = transform;
			_pooled.Add (instance.GetComponent<ParticleSystem>());
		}
			
		private void Spawn(Vector2 position)
		{
			ParticleSystem system = GetPooled();
			if (!system)
			{
				return;
			}
			
			system.transform.position = position;
			system.gameObject.SetActive (true);
			// Stop before Play restarts a reused system from its beginning.
			system.Stop ();
			system.Play ();
			_spawned.Add (system);
		}

		private ParticleSystem GetPooled()
		{
			if (_pooled.Count == 0)
			{
				// An empty pool grows by another 10. If no system can be taken, Spawn returns
				// without showing anything.
				ExtendPool(10);
			}
			ParticleSystem system = _pooled.FirstOrDefault ();
			_pooled.Remove (system);
			return system;
		}

		public static void Initialize()
		{
			// The truthiness check is Unity's object test, so a second call does nothing while the
			// instance exists.
			if(_instance)
			{
				return;
			}

			_instance = Instantiate((GameObject)Resources.Load("SplashManager"));
			DontDestroyOnLoad(_instance);
		}
	}
}
