// The intro screen: the logo fades in while the intro sound plays, and when the fade ends the
// screen loads the menu by itself.
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildIntro()
        {
            var go = Kit.Go("Startscreen", Kit.UiRoot());
            Kit.Add<AudioSource>(go);
            var screen = Kit.Set(Kit.Add<Startscreen>(go), "Intro", MenuKit.Clip("intro"));
            var fade = MenuKit.Fade(Kit.Sprite(go, "Logo", "logo").gameObject, 0, 1, 3);
            fade.onFinished.Add(Kit.Call(screen, "LoadMainMenu"));
        }
    }
}
