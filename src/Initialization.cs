/*
 * Applies the saved shadow setting at startup: stored Quality 0 (also the default when the key is
 * missing) turns all shadows on, 1 turns them off.
 */
using UnityEngine;

public class Initialization : MonoBehaviour
{
    public void Awake()
    {
        Quality(PlayerPrefs.GetInt("Quality"));
    }
    void Quality(int i)
    {
        if (i == 0)
        {
            QualitySettings.shadows = ShadowQuality.All;
        }
        else if (i == 1)
        {
            QualitySettings.shadows = ShadowQuality.Disable;
        }
    }
}
