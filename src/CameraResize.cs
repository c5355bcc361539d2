/*
 * Letterboxes or pillarboxes the camera at start so the visible area keeps a 6:10 aspect ratio,
 * and fills the unused screen with black.
 */
using UnityEngine;

public class CameraResize : MonoBehaviour
{

    void Start()
    {
        float targetaspect = 6.0f / 10.0f;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        // For a 1080x1920 screen: 0.5625 / 0.6 = 0.9375, so the view keeps full width, takes
        // 0.9375 of the height and sits at y 0.03125. For 1080x1440: 1.25, so the width is 0.8 at
        // x 0.1.
        float scaleheight = windowaspect / targetaspect;
        Camera camera = GetComponent<Camera>();

        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;
            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;
            camera.rect = rect;
            camera.backgroundColor = Color.black;
        }
        else
        {
            float scalewidth = 1.0f / scaleheight;
            Rect rect = camera.rect;
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;
            camera.rect = rect;
            camera.backgroundColor = Color.black;
        }
    }
}
