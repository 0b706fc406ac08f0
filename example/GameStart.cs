// The start's engine part: sets the stand-in engine up with the game's build list, scene builders
// and prefabs, turns typed commands into input and frames, and prints the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    public static class GameStart
    {
        public const int LastLevel = 323;

        public static string ResourcesDir()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
                dir = dir.Parent;
            return dir == null ? "Resources" : Path.Combine(dir.FullName, "src", "Resources");
        }

        /// <summary>Beside the program, so a second run finds what the first one saved.</summary>
        public static string DefaultDataPath()
        {
            return Path.Combine(AppContext.BaseDirectory, "Game_Data");
        }

        /// <summary>A fresh engine with the game registered, on its first scene.</summary>
        public static void Begin(string dataPath)
        {
            Engine.Reset(ResourcesDir(), dataPath);
            Engine.SetBuildList(BuildList());
            Scenes.Register();
            Engine.LoadLevel(0);
            Engine.Frame();
        }

        /// <summary>The intro screen at 0, levelN at N, then the menu, tutorial and pool scenes.</summary>
        public static IEnumerable<string> BuildList()
        {
            yield return Scenes.Intro;
            for (int i = 1; i <= LastLevel; i++)
                yield return "level" + i;
            yield return "menu";
            yield return "tutorial";
            yield return "pool";
        }

        /// <summary>Runs one typed command; false on quit.</summary>
        public static bool Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return true;
            try
            {
                return Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line.Trim() + ": " + e.Message);
                return true;
            }
        }

        static bool Run(string[] w)
        {
            switch (w[0])
            {
                case "wait":
                    Engine.Run(F(w[1]));
                    break;
                case "click":
                    Click(0, F(w[1]), F(w[2]));
                    break;
                case "rclick":
                    Click(1, F(w[1]), F(w[2]));
                    break;
                case "drag":
                    Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4]));
                    break;
                case "key":
                    var key = Key(w[1]);
                    Engine.PressKey(key);
                    Engine.Frame();
                    Engine.ReleaseKey(key);
                    Engine.Frame();
                    break;
                case "hold":
                    Engine.PressKey(Key(w[1]));
                    Engine.Frame();
                    break;
                case "release":
                    Engine.ReleaseKey(Key(w[1]));
                    Engine.Frame();
                    break;
                case "scroll":
                    Engine.Scroll(F(w[1]));
                    Engine.Frame();
                    break;
                case "touch":
                    Touch(F(w[1]), F(w[2]));
                    break;
                case "pinch":
                    Pinch(F(w[1]));
                    break;
                case "pan":
                    Pan(F(w[1]), F(w[2]));
                    break;
                case "ui":
                    Console.WriteLine(Ui(string.Join(" ", w.Skip(1))));
                    break;
                case "uihold":
                    Console.WriteLine(Ui(string.Join(" ", w.Skip(1)), true));
                    break;
                case "uirelease":
                    Console.WriteLine(Ui(string.Join(" ", w.Skip(1)), false));
                    break;
                case "rune": Evolution.Rune(w); break;
                case "show":
                    Console.Write(Show());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("? unknown command " + w[0]);
                    break;
            }
            return !Engine.QuitRequested;
        }

        static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        static Vector3 ToScreen(float x, float y)
        {
            var cam = Camera.main;
            return cam == null ? new Vector3(x, y, 0) : cam.WorldToScreenPoint(new Vector3(x, y, 0));
        }

        static void MoveMouse(float x, float y)
        {
            var p = ToScreen(x, y);
            Engine.SetMousePosition(p.x, p.y);
        }

        /// <summary>A press and a release at a world point, a frame each.</summary>
        public static void Click(int button, float x, float y)
        {
            MoveMouse(x, y);
            Engine.Frame();
            Engine.PressMouse(button);
            Engine.Frame();
            Engine.ReleaseMouse(button);
            Engine.Frame();
        }

        /// <summary>The left button held from one world point to another over ten frames.</summary>
        public static void Drag(float x1, float y1, float x2, float y2)
        {
            MoveMouse(x1, y1);
            Engine.Frame();
            Engine.PressMouse(0);
            Engine.Frame();
            for (int i = 1; i <= 10; i++)
            {
                MoveMouse(x1 + (x2 - x1) * i / 10f, y1 + (y2 - y1) * i / 10f);
                Engine.Frame();
            }
            Engine.ReleaseMouse(0);
            Engine.Frame();
        }

        /// <summary>One finger down and up at a world point.</summary>
        public static void Touch(float x, float y)
        {
            var p = ToScreen(x, y);
            Engine.TouchDown(0, p.x, p.y);
            Engine.Frame();
            Engine.Frame();
            Engine.TouchUp(0);
            Engine.Frame();
            Engine.Frame();
        }

        /// <summary>Two fingers around the screen's centre moving apart (d &gt; 0) or together by d pixels.</summary>
        public static void Pinch(float d)
        {
            TwoFingers(-200, 200, -d / 2, d / 2, 0);
        }

        /// <summary>
        /// Two fingers a little apart at the screen's centre moving together by dx, dy pixels: the
        /// camera pans away from the first finger's offset.
        /// </summary>
        public static void Pan(float dx, float dy)
        {
            TwoFingers(0, 40, dx, dx, dy);
        }

        /// <summary>Two fingers down x0 and x1 pixels right of the screen's centre, moved by (dx0, dy) and (dx1, dy) over ten frames.</summary>
        public static void TwoFingers(float x0, float x1, float dx0, float dx1, float dy)
        {
            float cx = Screen.width / 2f, cy = Screen.height / 2f;
            Engine.TouchDown(0, cx + x0, cy);
            Engine.TouchDown(1, cx + x1, cy);
            Engine.Frame();
            for (int i = 1; i <= 10; i++)
            {
                Engine.TouchMove(0, cx + x0 + dx0 * i / 10f, cy + dy * i / 10f);
                Engine.TouchMove(1, cx + x1 + dx1 * i / 10f, cy + dy * i / 10f);
                Engine.Frame();
            }
            Engine.TouchUp(0);
            Engine.TouchUp(1);
            Engine.Frame();
            Engine.Frame();
        }

        /// <summary>
        /// Finds an object by its path from a root object, as "UI Root/Panel/Button"; of several
        /// there, the first a pointer could hit.
        /// </summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name == parts[0]);
            foreach (var part in parts.Skip(1))
                found = found.SelectMany(t => t.Cast<Transform>().Where(c => c.name == part));
            return found.Select(t => t.gameObject).OrderBy(go => Miss(go) != null).FirstOrDefault();
        }

        /// <summary>
        /// An NGUI click on the object at the path, or with press NGUI's OnPress(press): refused, as a
        /// pointer would miss it, when the object is missing, inactive, scaled to nothing or faded
        /// out, or its collider or button is disabled.
        /// </summary>
        public static string Ui(string path, bool? press = null)
        {
            var go = Find(path);
            var miss = Miss(go);
            if (miss != null)
                return "ui " + path + ": " + miss;
            go.SendMessage(press == null ? "OnClick" : "OnPress", press, SendMessageOptions.DontRequireReceiver);
            Engine.Frame();
            return "ui " + path + ": " + (press == null ? "clicked" : press.Value ? "pressed" : "released");
        }

        /// <summary>Why a pointer would miss the object ("not there" or "disabled"), or null.</summary>
        static string Miss(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !Visible(go.transform))
                return "not there";
            var col = go.GetComponent<Collider2D>();
            var button = go.GetComponent<UIButton>();
            return (col != null && !col.enabled) || (button != null && !button.isEnabled) ? "disabled" : null;
        }

        /// <summary>False when the object or a parent is scaled to nothing or an NGUI rect on it is faded out.</summary>
        public static bool Visible(Transform t)
        {
            var scale = t.lossyScale;
            if (scale.x == 0 || scale.y == 0)
                return false;
            for (; t != null; t = t.parent)
            {
                var rect = t.GetComponent<UIRect>();
                if (rect != null && rect.alpha < 0.001f)
                    return false;
            }
            return true;
        }

        /// <summary>The scene, spheres, points per owner, open dialogs with their labels, the effects played, and what was logged or opened.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "scene {0} (index {1}) at {2:0.00} s, time scale {3}",
                Application.loadedLevelName, Application.loadedLevel, Time.time, Time.timeScale));
            Scenes.Describe(sb);
            if (AudioSource.OneShots.Count > 0)
                sb.AppendLine("effects: " + string.Join(", ", AudioSource.OneShots));
            AudioSource.OneShots.Clear();
            foreach (var line in Engine.TakeLog())
                sb.AppendLine("log: " + line);
            return sb.ToString();
        }
    }
}
