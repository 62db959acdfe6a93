/*
 * Fits the camera and a background object to the screen's aspect once in Awake, against a
 * reference shape of standartWidth by standartHeight, and keeps the factor in the public static
 * resize.
 */
using UnityEngine;

public class CameraSize : MonoBehaviour {
    public static float resize;
    public bool monoBackground;

    public GameObject background;

    public int standartWidth = 2;
    public int standartHeight = 3;
    void Awake() {
        // With 2 by 3 and a screen 1920 high by 1080 wide, device is 1.778 and resize is 2 / 3 ×
        // 1.778 ≈ 1.185, which is taller than the reference 1.5, so the first branch scales the
        // background and the camera size grows by 1.185.
        float device = (float)Screen.height / (float)Screen.width;
        resize = (float)standartWidth / (float)standartHeight * device;

        // A monoBackground uses 1 instead of resize on the width axis; for a landscape reference
        // the two factors swap before scaling and swap back before the camera is set.
        float another = monoBackground ? 1 : resize;
        if (standartHeight < standartWidth) {
            float t = resize;
            resize = another;
            another = t;
        }

        if (device > (float)standartHeight / (float)standartWidth) {
            Vector3 size = background.transform.localScale;
            background.transform.localScale = new Vector3(
                size.x * another,
                size.y * resize,
                size.z);
        } else {
            Vector3 size = background.transform.localScale;
            background.transform.localScale = new Vector3(
                size.x / resize,
                size.y / another,
                size.z);
            // A screen no taller than the reference only stretches the background, and for a
            // portrait reference it leaves the camera size unchanged.
            resize = 1;
        }

        if (standartHeight < standartWidth) {
            float t = resize;
            resize = another;
            another = t;
        }
        camera.orthographicSize *= resize;
    }
}
