/*
 * Settings panel: shows the saved shadow quality, lets its button toggle it, and replaces the bind
 * button with the bound phone number once one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUpManager : MonoBehaviour
{
    public Transform quality;
    public Button bindPhoneNumber;
    private void Awake()
    {
        // The label follows the saved value, and a missing key reads as 0, which shows high;
        // Initialization applies this same key at startup.
        int i = PlayerPrefs.GetInt("Quality");
        if (i == 0)
        {
            quality.GetComponentInChildren<Text>().text = "高";
        }
        else {
            quality.GetComponentInChildren<Text>().text = "低";
        }
        quality.GetComponent<Button>().onClick.AddListener(Quality);
        if(AccountInfo.phoneNumber != string.Empty){
            bindPhoneNumber.GetComponentInChildren<Text>().text = AccountInfo.phoneNumber;
            bindPhoneNumber.interactable = false;
        }
    }
    public void Quality()
    {
        // Toggles from the current QualitySettings rather than from the saved key, then saves 0
        // for all shadows or 1 for none.
        if (QualitySettings.shadows == ShadowQuality.Disable)
        {
            QualitySettings.shadows = ShadowQuality.All;
            PlayerPrefs.SetInt("Quality", 0);
            quality.GetComponentInChildren<Text>().text = "高";

        }
        else
        {
            QualitySettings.shadows = ShadowQuality.Disable;
            PlayerPrefs.SetInt("Quality", 1);
            quality.GetComponentInChildren<Text>().text = "低";
        }
    }
}
