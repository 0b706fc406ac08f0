/*
 * Builds a random level on Awake. It picks one of the Walls prefabs as the arena and scatters
 * inner walls inside its radius. It then generates neutral, player and AI spheres, adds optional
 * obstacles, and sets the camera size from the arena. Inner walls and obstacles are recorded in
 * _spawnedObstacles, and GetFreePosition rejects points that overlap those records, so placing
 * walls first keeps spheres and obstacles off them. The A* update runs in Start, after this layout
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Sylania
{
    public class PoolManager : MonoBehaviour
    {
        [SerializeField]
        protected Sphere SpherePrefab;
        [SerializeField]
        protected AiData[] AI;
        [SerializeField]
        protected GameObject[] Walls;
        [SerializeField]
        protected SpheresData[] Spheres;
        [SerializeField]
        protected AstarPath AStar;
        [SerializeField]
        protected ObstacleData[] Obstacles;
        [SerializeField]
        protected GameObject[] InnerWalls;
        [SerializeField]
        protected int InnerWallsDensity;

        [Serializable]
        protected struct ObstacleArea
        {
            public Vector2 Position;
            public float Radius;

            public ObstacleArea(Vector2 pos, float radius)
            {
                Position = pos;
                Radius = radius;
            }
        }

        /// <summary>
        /// First owner index used for AI spheres. AI owners are drawn from 2 to 5, because the
        /// upper bound 6 of the integer Random.Range is exclusive.
        /// </summary>
        const int LowerAiIdx = 2;

        /// <summary>
        /// Holds only inner walls and obstacles. Placed spheres are never added, so they don't
        /// block later placements.
        /// </summary>
        private readonly List<ObstacleArea> _spawnedObstacles = new List<ObstacleArea>();

        void Awake()
        {
            Wall wall = CreateWall();
            float areaRange = wall.Radius;

            CreateInnerWalls(areaRange);

            // Picks between 1 and wall.MaxAi AI opponents; the integer Random.Range excludes its
            // upper bound, hence the +1.
            int randomAiAmount = Random.Range(1, wall.MaxAi + 1);
            int[] randomIndices = new int[randomAiAmount];
            for (int i = 0; i < randomIndices.Length; i++)
            {
                // Unfilled slots are still 0, which lies outside the AI range. The Contains check
                // therefore always forces at least one draw, and each chosen index differs from
                // those before it.
                int rnd = randomIndices[0];
                while (randomIndices.Contains(rnd))
                {
                    rnd = Random.Range(LowerAiIdx, 6);
                }

                randomIndices[i] = rnd;
            }

            foreach (SpheresData spheresData in Spheres)
            {
                int number = 0;

                switch (spheresData.SpheresType)
                {
                    case PoolSpheres.Neutral:
                    case PoolSpheres.Player:
                        // The enum value doubles as the owner index: 0 for Neutral, 1 for Player.
                        number = spheresData.GenerateSpheresNum(wall);
                        GenerateSpheres((int)spheresData.SpheresType, number, areaRange);

                        break;
                    case PoolSpheres.Ai:
                        // The sphere count is divided among the AI opponents. Each opponent gets
                        // that many spheres, with maxLevel 3 giving levels 1 or 2.
                        number = spheresData.GenerateSpheresNum(wall, randomAiAmount);

                        foreach (int i in randomIndices)
                        {
                            GenerateSpheres(i, number, areaRange, 3);
                        }

                        break;
                }
            }

            CreateObstacles(areaRange, wall.CameraLimits);

            Camera.main.orthographicSize = wall.CameraSize;
        }

        private void CreateInnerWalls(float areaRadius)
        {
            // Draws 0 to InnerWallsDensity - 1 inner walls.
            int wallsNum = Random.Range(0, InnerWallsDensity);

            for (int i = 0; i < wallsNum; i++)
            {
                int key = Random.Range(0, InnerWalls.Length);
                Wall innerWall = InnerWalls[key].GetComponent<Wall>();

                if (innerWall.Radius > areaRadius)
                {
                    continue;
                }

                Vector2? pos = GetFreePosition(areaRadius, innerWall.Radius);
                if (pos == null)
                {
                    continue;
                }

                Instantiate(
                    innerWall.gameObject,
                    pos.Value,
                    new Quaternion(0f, 0f, Random.Range(0f, 1f), 1f)
                );

                _spawnedObstacles.Add(new ObstacleArea(pos.Value, innerWall.Radius));

                // Each placed wall shrinks the radius left for the following inner walls; for
                // example, 20 and a wall of 4 leave 16. The caller's areaRange is unaffected.
                areaRadius -= innerWall.Radius;
            }
        }

        private void CreateObstacles(float areaRadius, Rect moverLimits)
        {
            foreach (ObstacleData obstacle in Obstacles)
            {
                if (!obstacle.Roll())
                {
                    continue;
                }

                int amount = obstacle.GetAmount();
                float radius = obstacle.GetRadius();
                // GetFreePosition subtracts the radius again, so obstacle centres stay within
                // areaRadius minus twice the radius; for example, 20 and 3 give 14.
                float rawRadius = areaRadius - radius;

                for (int i = 0; i < amount; i++)
                {
                    Vector2? pos = GetFreePosition(rawRadius, obstacle.GetRadius());
                    if (pos == null)
                    {
                        continue;
                    }

                    obstacle.Spawn(pos.Value, moverLimits);
                    // Recorded with the prefab radius, so later obstacles keep their distance from
                    // it.
                    _spawnedObstacles.Add(new ObstacleArea(pos.Value, radius));
                }
            }
        }

        void Start()
        {
            // Runs after Awake has placed every wall, sphere and obstacle.
            Utils.UpdateAStar(AStar, 4);
        }

        private Wall CreateWall()
        {
            int wallIdx = Random.Range(0, Walls.Length);
            return Instantiate(Walls[wallIdx].gameObject).GetComponentInChildren<Wall>();
        }

        void GenerateSpheres(int aiIdx, int spheresNum, float radius, int maxLevel = 1)
        {
            for (int i = 0; i < spheresNum; i++)
            {
                CreateSphere(aiIdx, maxLevel, radius);
            }
        }

        private void CreateSphere(int aiIdx, int maxLevel, float areaRange)
        {
            // Integer range with an exclusive top: maxLevel 1 gives level 1, and maxLevel 3 gives
            // 1 or 2.
            int level = Random.Range(1, maxLevel);

            // The sphere is instantiated before a position is found because its collider radius is
            // needed for the check. It is destroyed if no free spot turns up.
            GameObject sphereObject = Instantiate(SpherePrefab.gameObject);
            Sphere sphere = sphereObject.GetComponent<Sphere>();

            Vector2? pos = GetFreePosition(areaRange, sphere.CachedCollider.radius);
            if (pos == null)
            {
                Destroy(sphereObject);
                return;
            }

            sphereObject.transform.position = pos.Value;

            sphere.Level = level;
            var spawner = sphereObject.GetComponent<ObjectSpawner>();
            // The spawner is disabled only on neutral spheres, whose owner index is 0.
            spawner.enabled = aiIdx > 0;
            spawner.Owner = aiIdx;
            // If no AiData entry has this owner, FirstOrDefault returns a default struct with an
            // empty layer mask.
            AiData aiData = DataByOwner(aiIdx);
            spawner.SetSpawnLayer(aiData.Layer.value);

            sphere.SetSprite();
            sphere.ResizeCollider();
        }

        /// <summary>
        /// Returns a random point whose element stays inside the area, or null after 11 rejected
        /// tries. A point is rejected when its distance to a recorded area is below the sum of that
        /// area's radius and the element's radius.
        /// </summary>
        private Vector2? GetFreePosition(float areaRange, float elementRange)
        {
            // Scaling the unit disc by areaRange minus elementRange keeps the whole element inside
            // the area.
            Vector2 position = Random.insideUnitCircle * (areaRange - elementRange);
            if (_spawnedObstacles == null || _spawnedObstacles.Count == 0)
            {
                return position;
            }

            bool needCheck = true;

            int attempts = 0;
            while (needCheck)
            {
                needCheck = false;
                foreach (ObstacleArea area in _spawnedObstacles)
                {
                    float distance = (position - area.Position).magnitude;
                    if (!(distance < elementRange + area.Radius))
                    {
                        continue;
                    }

                    needCheck = true;
                    // Draws a new random point, and the next pass checks all recorded areas again
                    // from the start.
                    position = Random.insideUnitCircle * (areaRange - elementRange);

                    break;
                }

                attempts++;
                if (attempts > 10)
                {
                    return null;
                }
            }

            return position;
        }

        private AiData DataByOwner(int idx)
        {
            return AI.FirstOrDefault(data => data.Owner == idx);
        }

        [Serializable]
        protected class SpheresData
        {
            public PoolManager.PoolSpheres SpheresType;
            public float Spread;

            protected int MaxSpheres;
            protected int MinSpheres;
            protected int Spheres;

            public int GenerateSpheresNum(Wall wall, int divider = 1)
            {
                this.MaxSpheres = this.GetRange(wall.MaxSpheres, divider);
                this.MinSpheres = this.GetRange(wall.MinSpheres, divider);
                // The integer upper bound is exclusive, so the count runs from MinSpheres to
                // MaxSpheres - 1.
                this.Spheres = Random.Range(this.MinSpheres, this.MaxSpheres);

                return this.Spheres;
            }

            private int GetRange(int value, int divider)
            {
                // For example, value 10, Spread 0.5 and divider 2 give ceil(2.5) = 3. The result
                // is never below 1.
                return Mathf.Max(1, Mathf.CeilToInt(value * Spread / divider));
            }
        }

        [Serializable]
        protected class ObstacleData
        {
            [SerializeField]
            protected GameObject Prefab;
            [SerializeField, Range(0, 1f)]
            protected float Chance;
            [SerializeField]
            protected int MinAmount;
            [SerializeField]
            protected int MaxAmount;

            public float GetRadius()
            {
                // Takes the radius from the InfidelMaster's GenerationRadius if there is one, else
                // from the first child circle collider scaled by the prefab's x scale, else 1. For
                // example, a collider radius of 0.5 at scale 4 gives 2.
                var spawner = this.Prefab.GetComponent<InfidelMaster>();
                if (spawner != null)
                {
                    return spawner.GenerationRadius;
                }

                var circleCol = this.Prefab.GetComponentInChildren<CircleCollider2D>();
                if (circleCol == null)
                {
                    return 1f;
                }
                
                return circleCol.radius * this.Prefab.transform.localScale.x;
            }

            public bool Roll()
            {
                // Chance 0 never passes, since Random.value is uniform on 0 to 1.
                return Random.value < this.Chance;
            }

            public int GetAmount()
            {
                // The upper bound is exclusive: MinAmount 2 and MaxAmount 5 give 2 to 4.
                return Random.Range(this.MinAmount, this.MaxAmount);
            }

            public void Spawn(Vector2 worldPos, Rect moverLimits)
            {
                GameObject spawnObj = Instantiate(this.Prefab);
                spawnObj.transform.position = worldPos;
                var spawner = spawnObj.GetComponent<InfidelMaster>();
                if (spawner)
                {
                    // These values are set on the spawned copy after placement; the spacing radius
                    // was already taken from the prefab.
                    spawner.GeneratePoints = 25;
                    spawner.GenerationRadius = 7;
                }
                
                var mover = spawnObj.GetComponent<RandomMover>();
                if (mover)
                {
                    // Movers are confined to the arena's camera limits passed from Awake.
                    mover.SetBounds(moverLimits);
                }
            }
        }

        [Serializable]
        protected struct AiData
        {
            [SerializeField]
            public LayerMask Layer;
            [SerializeField]
            public int Owner;
        }

        protected enum PoolSpheres
        {
            Neutral,
            Player,
            Ai,
        }
    }
}
