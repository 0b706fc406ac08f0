/*
 * Marks the first two touch points with small red squares. Start builds a one-pixel red texture
 * and two 5x5 rectangles, Update moves the rectangles while two or more touches exist, and OnGUI
 * draws them.
 */
using UnityEngine;

public class TouchDebugger : MonoBehaviour {

    private Texture2D markerTexture;
    private Rect[] rects;

    void Start()
    {
        markerTexture = new Texture2D(1, 1);
        markerTexture.SetPixel(0, 0, Color.red);
        markerTexture.Apply();

        rects = new Rect[]
         {
              new Rect(0,0,5,5),
              new Rect(0,0,5,5),
         };
    }


    void Update()
    {
        if (Input.touchCount >= 2)
        {
            Touch touch1 = Input.touches[0];
            Touch touch2 = Input.touches[1];

            rects[0].x = touch1.position.x;
            // GUI y grows downward while touch y grows upward, hence the flip against screen
            // height.
            rects[0].y = Screen.height - touch1.position.y;

            rects[1].x = touch2.position.x;
            rects[1].y = Screen.height - touch2.position.y;
        }
    }

    void OnGUI()
    {
        GUI.DrawTexture(rects[0], markerTexture);
        GUI.DrawTexture(rects[1], markerTexture);
    }
}
