/*
 * Sets the CanvasScaler match mode against a 1334 by 750 design size: screens narrower than that
 * ratio match width (0), and all others match height (1). For example, 1024x768 has ratio 1.33,
 * below 1.78, so width is matched; 2340x1080 matches height.
 */
using UnityEngine;

public class ScreenFit : MonoBehaviour {
    void Start () {
        float screenWidth = 1334;
        float screenHeight = 750;
        float currentWidth = Screen.width;
        float currentHeight = Screen.height;
        float width =0;

        float constantScreen = screenWidth / screenHeight;
        float currentRatio = currentWidth / currentHeight;

        if (currentRatio < constantScreen) {
            width = constantScreen / currentRatio;
        }
        UnityEngine.UI.CanvasScaler canvasScaler = transform.GetComponent<UnityEngine.UI.CanvasScaler>();
        if (width == 0) {
            canvasScaler.matchWidthOrHeight = 1;
        } else {
            canvasScaler.matchWidthOrHeight = 0;
        }
    }
}
