/*
 * Drives the start screen. Each frame it first compares the server's engine and script versions
 * with the client's, and on a mismatch it shows a warning and stops there. Otherwise the bar grows
 * toward the static connection cap, and the main scene loads once the bar reaches maxValue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartPageManager : MonoBehaviour
{
    public Slider progressBar;
    public GameObject warn;
    private Text warnText;
    /// <summary>
    /// Static and reset to 0 in Awake; the bar can never pass this value.
    /// </summary>
    public static int connection = 0;
    private void Awake()
    {
        progressBar.value = 0;
        connection = 0;

        warnText = warn.GetComponentInChildren<Text>();
    }

    void Update()
    {
        if (KBEngine.KBEngineApp.app != null && KBEngine.KBEngineApp.app.serverVersion != string.Empty && KBEngine.KBEngineApp.app.serverVersion != KBEngine.KBEngineApp.app.clientVersion)
        {
            warn.gameObject.SetActive(true);
            warnText.text = "客户端版本不匹配,请下载最新版本";
            return;
        }
        if (KBEngine.KBEngineApp.app != null && KBEngine.KBEngineApp.app.serverScriptVersion != string.Empty && KBEngine.KBEngineApp.app.serverScriptVersion != KBEngine.KBEngineApp.app.clientScriptVersion)
        {
            warn.gameObject.SetActive(true);
            warnText.text = "客户端脚本版本不匹配，请下载最新版本";
            return;
        }
        // The bar rises 50 units per second but is capped at connection. For example, at 0.02 s
        // per frame it gains 1 per frame, and while connection is 0 it stays at 0.
        progressBar.value = Mathf.Min(progressBar.value + Time.deltaTime * 50, connection);
        if (progressBar.value >= progressBar.maxValue)
        {
            SceneManager.LoadScene("MainScenes");
        }
    }
}
