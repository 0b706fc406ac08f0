// Pool mode (Pool DLC): the PoolDialogPanel prefab that the menu's Pool button opens (wins, losses
// and the button that plays), and the "pool" scene: a level's playground, AIs for owners 2 to 5 and
// the HUD, with the PoolManager that builds a random arena in its Awake from the prefabs below:
// three walls, inner walls, the sphere, a moving rock and the A* object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class Scenes
    {
        static Sphere _poolSphere;
        static GameObject[] _poolWalls, _innerWalls;
        static GameObject _rock;

        static partial void RegisterMorePrefabs()
        {
            IngameTutorialPrefab();
            GameObject c;
            var pool = MenuKit.Prefab<PoolDialog>(GUIElements.PoolDialogPanel, out c);
            Kit.Set(pool, "SphereBtn", MenuKit.Btn(c, "Play"), "WinsLabel", Kit.Label(c, "Wins"), "LosesLabel", Kit.Label(c, "Losses"));

            _poolWalls = new[] { PoolWall("Wall 1 Little", 12, 7, 3, 1), PoolWall("Wall 2 Medium", 16, 9, 4, 2), PoolWall("Wall 3 Big", 20, 11, 5, 3) };
            _innerWalls = new[] { InnerWall("Inner Wall Short", 1.5f), InnerWall("Inner Wall Long", 2.5f) };
            _poolSphere = AddLevelSphere(Sphere.NeutralIdx, 1, 0, 0, "Sphere");
            Kit.Set(_poolSphere.spawner, "PrespwanedAmount", 10);
            LevelSpheres.Clear();
            _rock = Kit.Go("Rock");
            _rock.transform.localScale = Vector3.one * 1.5f;
            Kit.Add<Rigidbody2D>(_rock).bodyType = RigidbodyType2D.Kinematic;
            Kit.Add<CircleCollider2D>(_rock);
            Kit.Add<SceneElementBase>(_rock).Speed = 1f;
            Kit.Add<RandomMover>(_rock).DelayBetweenMoves = new Vector2(1, 3);
            LevelKit.Renderer(_rock, "Body");
        }

        /// <summary>
        /// A level's wall around half-width w and half-height h for spheres spread over n to 2n and
        /// up to ais AIs; its trigger outline, where no pointer looks, is what the A* grid covers.
        /// </summary>
        static GameObject PoolWall(string name, float w, float h, int n, int ais)
        {
            BuildLevelWall(w, h);
            var wall = LevelWall;
            wall.name = name;
            wall.MinSpheres = n;
            wall.MaxSpheres = 2 * n;
            wall.MaxAi = ais;
            wall.gameObject.layer = 2;
            var outline = Kit.Add<PolygonCollider2D>(wall.gameObject);
            outline.isTrigger = true;
            outline.points = new[] { new Vector2(-w, -h), new Vector2(w, -h), new Vector2(w, h), new Vector2(-w, h) };
            return wall.gameObject;
        }

        static GameObject InnerWall(string name, float radius)
        {
            var go = Kit.Go(name);
            go.tag = "Obstacle";
            Kit.Add<Wall>(go).Radius = radius;
            Kit.Add<PolygonCollider2D>(go).points = new[] { new Vector2(-radius, -0.3f), new Vector2(radius, -0.3f), new Vector2(radius, 0.3f), new Vector2(-radius, 0.3f) };
            return go;
        }

        static partial void BuildPool()
        {
            BuildPlayground(12, 7);
            Object.DestroyImmediate(LevelWall.gameObject);
            for (int owner = 2; owner <= 5; owner++)
                AddLevelAI(owner, (AIStrategy)(owner % 3));
            BuildLevelUi();
            var kinds = typeof(PoolManager).GetNestedType("PoolSpheres", BindingFlags.NonPublic);
            Kit.Set(Kit.Add<PoolManager>(Kit.Go("PoolManager")), "SpherePrefab", _poolSphere, "Walls", _poolWalls, "InnerWalls", _innerWalls,
                "InnerWallsDensity", 3, "AStar", Kit.Add<AstarPath>(Kit.Go("A*")),
                "AI", Nested("AiData", Enumerable.Range(0, 6).Select(o => new object[] { "Owner", o, "Layer", (LayerMask)(1 << (8 + o)) })),
                "Spheres", Nested("SpheresData", new[] { 1f, 0.25f, 0.5f }.Select((spread, i) => new object[] { "SpheresType", Enum.ToObject(kinds, i), "Spread", spread })),
                "Obstacles", Nested("ObstacleData", new[] { new object[] { "Prefab", _rock, "Chance", 0.8f, "MinAmount", 1, "MaxAmount", 3 } }));
        }

        /// <summary>An array of PoolManager's nested serialized type, each element's fields given as name, value...</summary>
        static Array Nested(string typeName, IEnumerable<object[]> elements)
        {
            var type = typeof(PoolManager).GetNestedType(typeName, BindingFlags.NonPublic);
            var values = elements.ToArray();
            var array = Array.CreateInstance(type, values.Length);
            for (int i = 0; i < values.Length; i++)
                array.SetValue(Kit.Set(Activator.CreateInstance(type), values[i]), i);
            return array;
        }
    }
}
