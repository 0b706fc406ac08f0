// The scenes the start builds in code, by name: the intro screen, "menu", "levelN", "tutorial" and
// "pool", the prefabs the game loads, and what `show` prints of them. Each part is written in its
// own file as the partial methods below.
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        public const string Intro = "intro";

        public static void Register()
        {
            Engine.RegisterScene(Build);
            using (Engine.BuildingPrefabs())
            {
                RegisterSharedPrefabs();
                RegisterMenuPrefabs();
                RegisterLevelPrefabs();
                RegisterEvolutionPrefabs();
                RegisterSkillPrefabs();
                RegisterHazardPrefabs();
                RegisterMorePrefabs();
            }
        }

        static partial void RegisterSharedPrefabs();
        static partial void RegisterMenuPrefabs();
        static partial void RegisterLevelPrefabs();
        static partial void RegisterEvolutionPrefabs();
        static partial void RegisterSkillPrefabs();
        static partial void RegisterHazardPrefabs();
        static partial void RegisterMorePrefabs();

        static partial void BuildIntro();
        static partial void BuildMenu();
        static partial void BuildLevel(int number);
        static partial void BuildTutorial();
        static partial void BuildPool();

        static partial void DescribeMenu(StringBuilder sb);
        static partial void DescribeLevel(StringBuilder sb);

        static bool Build(string name)
        {
            int number;
            if (name == Intro)
                BuildIntro();
            else if (name == "menu")
                BuildMenu();
            else if (name == "tutorial")
                BuildTutorial();
            else if (name == "pool")
                BuildPool();
            else if (name.StartsWith("level") && int.TryParse(name.Substring(5), out number))
                BuildLevel(number);
            else
                return false;
            return true;
        }

        /// <summary>What `show` prints of the scene: its own part, then the open dialogs with their labels and buttons.</summary>
        public static void Describe(StringBuilder sb)
        {
            DescribeMenu(sb);
            DescribeLevel(sb);
            var container = GameObject.FindGameObjectWithTag("UIDialogs");
            if (container == null)
                return;
            foreach (Transform dialog in container.transform)
            {
                if (!dialog.gameObject.activeInHierarchy || !GameStart.Visible(dialog))
                    continue;
                sb.AppendLine("dialog " + dialog.name);
                foreach (var label in dialog.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)))
                    sb.AppendLine("  label " + Path(label.transform) + ": " + label.text);
                foreach (var button in dialog.GetComponentsInChildren<UIButton>().Where(b => b.isEnabled))
                    sb.AppendLine("  button " + Path(button.transform));
            }
        }

        /// <summary>The path `ui` takes to reach the object.</summary>
        public static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
