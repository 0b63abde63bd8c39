/*
 * Logs the player in when the start page opens and fills AccountInfo from the server's reply. It
 * first tries the saved phone number and password, falling back to an account named after the
 * device id. A failed saved login retries with the device account, and a failed device login with
 * code 23 creates that account and logs in again. Success requests the avatar data.
 * StartPageManager.connection gains 50, then 30, then 20 as the steps complete.
 */
using System.Collections.Generic;
using UnityEngine;
using KBEngine;
using UnityEngine.SceneManagement;

public class StartCanvasController : MonoBehaviour
{
    private string username;
    private string password;

    void Start()
    {
        AudioSource _audio = GetComponent<AudioSource>();
        _audio.clip = AudioClipManager.Instance.startPageClip;
        _audio.Play();
        // PlayerPrefs returns an empty string for a missing key, so a fresh install takes the
        // device branch.
        username = PlayerPrefs.GetString("phoneNumber");
        password = PlayerPrefs.GetString("password");
        if (username == null || username == string.Empty)
        {
            // The device id with '-' turned into '_' is the account name used in every branch
            // below, so all of them must build it the same way.
            username = SystemInfo.deviceUniqueIdentifier.Replace('-','_');

            password = string.Empty;
        }
        KBEngine.Event.registerOut("onLoginFailed", this, "OnLoginFailed");
        KBEngine.Event.registerOut("onLoginSuccessfully", this, "OnLoginSuccessfully");
        KBEngine.Event.registerOut("onCreateAccountResult", this, "OnCreateAccountResult");
        KBEngine.Event.registerOut("onAvatarInfo", this, "OnAvatarInfo");
        KBEngine.Event.fireIn("login", username, password, System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
        StartPageManager.connection += 50;
    }
    public void OnLoginFailed(ushort retcode)
    {
        UnityEngine.Debug.LogError(KBEngineApp.app.serverErr(retcode));
        // Comparing with the device name keeps the retries finite. A failure with the saved
        // account retries once as the device account, and only a device-account failure can reach
        // the creation branch.
        if (username != SystemInfo.deviceUniqueIdentifier.Replace('-', '_'))
        {
            username = SystemInfo.deviceUniqueIdentifier.Replace('-', '_');
            password = string.Empty;
            KBEngine.Event.fireIn("login", username, password, System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
        }
        else if(retcode == 23)
        {
            // guide is set only when a new device account is created here.
            AccountInfo.guide = true;
            KBEngine.Event.fireIn("createAccount", SystemInfo.deviceUniqueIdentifier.Replace('-', '_'), string.Empty, System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
        }
    }
    public void OnLoginSuccessfully(ulong uuid, int id, Account account)
    {
        account.reqAvatar();
        StartPageManager.connection += 30;
    }

    public void OnCreateAccountResult(ushort retcode, byte[] datas)
    {
        if (retcode == 0)
        {
            // After creation the same device credentials are used to log in again, which leads
            // back through the usual login callbacks.
            KBEngine.Event.fireIn("login", SystemInfo.deviceUniqueIdentifier.Replace('-', '_'), string.Empty, System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));

        }
        else
        {
            UnityEngine.Debug.LogError(KBEngineApp.app.serverErr(retcode));
        }
    }
    public void OnAvatarInfo(string accountId, object accountInfo, object legion,string phoneNumber)
    {
        // accountInfo must be a dictionary with these keys. Each number is parsed from its text,
        // so a missing key or a value out of range for uint or byte throws.
        Dictionary<string, object> dic = (Dictionary<string, object>)accountInfo;
        AccountInfo.id = accountId;
        AccountInfo.name = dic["name"].ToString();
        AccountInfo.level =uint.Parse(dic["level"].ToString());
        AccountInfo.winningStreak = byte.Parse(dic["winningStreak"].ToString());
        AccountInfo.coins = uint.Parse(dic["coins"].ToString());
        AccountInfo.gem = uint.Parse(dic["gem"].ToString());
        AccountInfo.phoneNumber = phoneNumber;
        AccountInfo.legion = (Dictionary<string, object>)legion;
        StartPageManager.connection += 20;
    }
    void OnDestroy()
    {
        KBEngine.Event.deregisterOut(this);
    }
}
