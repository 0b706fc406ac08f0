using UnityEngine;

public static class CameraExtensions
{
    /// <summary>
    /// The world area an orthographic camera shows: centred on the camera, twice the orthographic
    /// size high and as wide as the screen's aspect makes it; no depth.
    /// </summary>
    public static Bounds OrthographicBounds(this Camera camera)
    {
        float screenAspect = (float) Screen.width / Screen.height;
        float height = camera.orthographicSize * 2;
        return new Bounds(camera.transform.position, new Vector3(height * screenAspect, height, 0));
    }
}
