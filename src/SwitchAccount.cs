/*
 * Handles re-login with a phone code. SendCode and Define check the inputs and fire "sendCode" and
 * "switchAccount" to the engine, and the "onSwitchAccount" reply either saves the phone number and
 * reloads the start scene or shows an error. Update shows the shared CombatData countdown on the
 * send button and hides any error after three seconds. LocalLanding clears the saved credentials
 * and restarts without a code.
 */
using KBEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class SwitchAccount : MonoBehaviour
{
    public InputField phoneNumber;
    public InputField code;
    public Button sendCode;
    public Button define;
    public Image error;

    public Button localLanding;
    private Text sendCodeText;
    private float errorTimer;
    void Start()
    {
        KBEngine.Event.registerOut("onSwitchAccount", this, "OnSwitchAccount");

        sendCode.onClick.AddListener(SendCode);
        define.onClick.AddListener(Define);
        sendCodeText = sendCode.GetComponentInChildren<Text>();

        localLanding.onClick.AddListener(LocalLanding);
    }
    void SendCode()
    {
        if (phoneNumber.text == string.Empty)
        {
            errorTimer = 0;
            error.gameObject.SetActive(true);
            error.GetComponentInChildren<Text>().text = "手机号不可为空！";
            return;
        }
        // Only exactly 11 characters pass; the characters themselves are not checked.
        if (phoneNumber.text.Length < 11 || phoneNumber.text.Length > 11)
        {
            errorTimer = 0;
            error.gameObject.SetActive(true);
            error.GetComponentInChildren<Text>().text = "手机号格式不正确！";
            return;
        }
        KBEngine.Event.fireIn("sendCode", phoneNumber.text);
        sendCode.interactable = false;
        // Setting this shared flag makes Update show the countdown from CombatData.timer and keep
        // the button disabled.
        CombatData.isSendSuccess = true;

    }
    void Define()
    {
        if (code.text == string.Empty)
        {
            errorTimer = 0;
            error.gameObject.SetActive(true);
            error.GetComponentInChildren<Text>().text = "验证码不可为空！";
            return;
        }

        // Exactly 6 characters are required; the content is not checked.
        if (code.text.Length < 6 || code.text.Length > 6)
        {
            errorTimer = 0;
            error.gameObject.SetActive(true);
            error.GetComponentInChildren<Text>().text = "验证码格式不正确！";
            return;
        }
        KBEngine.Event.fireIn("switchAccount", code.text);
    }
    public void OnSwitchAccount(byte state)
    {
        // State 0 is success, 1 is a wrong code and 2 is an unknown account; any other value does
        // nothing.
        if (state == 0)
        {
            PlayerPrefs.SetString("phoneNumber", phoneNumber.text);
            // The password is cleared, so only the phone number is stored for the next start.
            PlayerPrefs.SetString("password", string.Empty);
            // Launcher is destroyed before StartScenes loads, so it does not carry over into the
            // new scene.
            Destroy(GameObject.Find("Launcher"));
            SceneManager.LoadScene("StartScenes");
        }
        else if (state == 1)
        {
            errorTimer = 0;
            error.gameObject.SetActive(true);
            error.GetComponentInChildren<Text>().text = "验证码错误！";
            return;
        }
        else if (state == 2)
        {
            errorTimer = 0;
            error.gameObject.SetActive(true);
            error.GetComponentInChildren<Text>().text = "登陆失败,没有此账号!";
            return;
        }
    }

    void LocalLanding()
    {
        PlayerPrefs.SetString("phoneNumber", string.Empty);
        PlayerPrefs.SetString("password", string.Empty);
        Destroy(GameObject.Find("Launcher"));
        SceneManager.LoadScene("StartScenes");
    }

    void Update()
    {
        if (CombatData.isSendSuccess)
        {
            // Shows the whole seconds left of a 60-second wait. For example, timer 12.7 gives
            // 47.3, which is shown as 47.
            sendCodeText.text = ((int)(60 - CombatData.timer)).ToString();
            sendCode.interactable = false;
        }
        else
        {
            sendCodeText.text = "验证";
            sendCode.interactable = true;
        }
        if (error.gameObject.activeSelf)
        {
            errorTimer += Time.deltaTime;
            // errorTimer is zeroed each time an error is shown, so every new message stays visible
            // for three seconds.
            if (errorTimer >= 3)
            {
                error.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy(){
        // Unregisters this object, so the engine no longer calls OnSwitchAccount on it after
        // destruction.
        KBEngine.Event.deregisterOut(this);
    }
}
