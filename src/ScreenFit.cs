using UnityEngine;

public class ScreenFit : MonoBehaviour {
    /// <summary>
    /// The reference is 1334x750. A screen narrower than that ratio matches width (0) and otherwise
    /// height (1). Example: 4:3 is 1.33, below 1.78, so it matches width.
    /// </summary>
    void Start () {
        float screenWidth = 1334;
        float screenHeight = 750;
        float rockerWidth = 0;
        float rockerHight = 0;
        float width =0;
        rockerWidth = Screen.width;
        rockerHight = Screen.height;

        float constantScreen = screenWidth / screenHeight;
        float currentRatio = rockerWidth / rockerHight;

        if (currentRatio < constantScreen) {
            width = constantScreen / currentRatio;
        }
        UnityEngine.UI.CanvasScaler CS = transform.GetComponent<UnityEngine.UI.CanvasScaler>();
        if (width == 0) {
            CS.matchWidthOrHeight = 1;
        } else {
            CS.matchWidthOrHeight = 0;
        }
    }
}
