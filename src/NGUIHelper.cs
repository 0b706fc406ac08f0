/*
 * Converts points between screen, world and NGUI root-local space through the current UI camera
 * and the first registered UIRoot.
 */
using System.Linq;
using UnityEngine;

public static class NGUIHelper {
    public static Vector2 ToRootSpace(Vector2 screenPoint) {
        screenPoint = UICamera.currentCamera.ScreenToWorldPoint(screenPoint);
        screenPoint = UIRoot.list[0].transform.InverseTransformPoint(screenPoint);
        return screenPoint;
    }

    public static Vector3 ToWorldSpace(Vector2 screenPoint) {
        return UICamera.currentCamera.ScreenToWorldPoint(screenPoint);
    }

    /// <summary>
    /// Projects a world point seen by the first camera whose culling mask includes the layer onto
    /// the screen, then back through the UI camera into root space; returns null without a UI
    /// camera and zero when no camera renders the layer.
    /// </summary>
    public static Vector3? WorldToRootSpace(Vector3 point, int layer) {
        if (!UICamera.currentCamera) {
            return null;
        }

        int mask = 1 << layer;
        Camera camera = Camera.allCameras.FirstOrDefault(c => (c.cullingMask & mask) != 0);
        if (camera == null) {
            Debug.LogErrorFormat("Can't find camera for layer {0}", layer);
            return Vector3.zero;
        }

        point = camera.WorldToScreenPoint(point);
        point = UICamera.currentCamera.ScreenToWorldPoint(point);
        return UIRoot.list[0].transform.InverseTransformPoint(point);
    }
}
