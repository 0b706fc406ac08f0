/*
 * Repeatedly instantiates the Controller field at a random point inside the MinX..MaxX by
 * MinY..MaxY rectangle at z 0. Each copy is initialized with a random size between Scale.x and
 * Scale.y.
 */
using UnityEngine;

namespace Sylania
{
    public class FieldSpawner : BaseObject
    {
        [SerializeField] protected FieldBase Controller;
        [SerializeField] protected float SpawnDelay = 5;
        [SerializeField] protected Vector2 Scale;

        public float MinX;
        public float MaxX;
        public float MinY;
        public float MaxY;

        DummyTimer _timer;

        void Start()
        {
            _timer = TimerManager.CreateAndStart(Spawn, SpawnDelay, false);
        }

        private void OnDestroy()
        {
            _timer.Dispose();
        }

        void Spawn()
        {
            GameObject fieldGo = Instantiate(Controller.gameObject);
            // Random.value lies in 0..1, so with MinX -10 and MaxX 10 a value of 0.25 gives x -5.
            fieldGo.transform.position = new Vector3(MinX + (Random.value * (MaxX - MinX)), MinY + (Random.value * (MaxY - MinY)), 0);
            fieldGo.GetComponent<FieldBase>().Initialize(Random.Range(Scale.x, Scale.y));

            // Restarting after each spawn makes the timer repeat every SpawnDelay seconds.
            _timer.Restart();
        }
    }
}
