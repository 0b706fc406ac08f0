/*
 * Static shared signals from the strange signal library for cursor changes, menu sphere hover and
 * level selection, rune placement, in-game right clicks and splash spawning. Any code can add
 * listeners or dispatch; Nipper, for example, dispatches OnRightMouseIngameClickSignal after
 * taking an order.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania
{
    public static class SignalProvider
    {
        public static Signal CursorShapeChangedSignal = new Signal();        

        public static Signal<MenuSphere, float> OnMenuSphereMouseEnter = new Signal<MenuSphere, float>();
        public static Signal<MenuSphere, float> OnMenuSphereMouseOver = new Signal<MenuSphere, float>();
        public static Signal OnMenuSphereMouseExit = new Signal();
        public static Signal<MenuSphere, string> OnLevelSelected = new Signal<MenuSphere, string>(); 

        public static Signal OnRunePlacedSignal = new Signal();
        public static Signal OnRightMouseIngameClickSignal = new Signal();

        public static Signal<Vector2> SpawnSplashSignal = new Signal<Vector2>();
    }
}
