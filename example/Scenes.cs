// The scenes the start builds in code, by name: the intro screen, "menu", "levelN", "tutorial" and
// "pool", and what `show` prints of them.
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
        }

        static bool Build(string name)
        {
            switch (name)
            {
                case Intro:
                    return true;
            }
            return false;
        }

        public static void Describe(StringBuilder sb)
        {
        }
    }
}
