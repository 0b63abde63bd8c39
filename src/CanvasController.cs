/*
 * Hub for the main hall canvas: each Power method toggles one panel's active state and plays the
 * click clip, and the sound and music switches flip AudioClipManager's flags and redraw their
 * switch images. It also relays each pointer click on the canvas to the static eventPanel event,
 * passing the object under the pointer; popups such as BuySkinUI use this to close when a click
 * lands elsewhere. Awake sets the singleton and activates Legion so its setup runs. Start then
 * syncs both switch images and starts the hall music, muted or not from the stored music flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasController : MonoBehaviour,IPointerClickHandler
{
    public static CanvasController Instance { get; private set; }
    public GameObject MainPanel;
    public GameObject PlayInfo;
    public GameObject RankingPanel;
    public GameObject SetUpPanel;
    public GameObject Legion;
    public GameObject PurpleCoinPanel;
    public GameObject InboxPanel;
    public GameObject changeNamePanel;
    public GameObject helpPanel;
    public GameObject servicePanel;
    public GameObject policyPanel;
    public GameObject producerPanel;
    public AudioSource backGroundMusic;
    public Image soundSwitchImage;
    public Image musicSwitchImage;
    public Sprite[] greenAndRed;
    public delegate void PanelDelegete(GameObject panel);
    /// <summary>
    /// Static, so a subscriber is not tied to this instance; each subscriber must remove itself, or
    /// it keeps being called on later canvas clicks.
    /// </summary>
    public static event PanelDelegete eventPanel;
    void Awake() {
        CanvasController.Instance = this;
        // Legion's Start reads the saved formation, requests the hero list and then hides the
        // screen again, so the screen has to be active once at load for that setup to run.
        Legion.SetActive(true);
    }

    void Start()
    {
        AudioSoundSwitch(musicSwitchImage,AudioClipManager.Instance.musicSwitch);
        AudioSoundSwitch(soundSwitchImage,AudioClipManager.Instance.soundSwitch);
        backGroundMusic.clip = AudioClipManager.Instance.hallBackGroundClip;
        // mute takes the musicSwitch flag as is, so true means music is off; the switch image
        // shows greenAndRed[1] for that same true value.
        backGroundMusic.mute = AudioClipManager.Instance.musicSwitch;
        backGroundMusic.Play();
    }

    //玩法
    public void PowerPlayInfo(){
        PlayInfo.SetActive(!PlayInfo.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    //排行榜
    public void PowerRankingPanel(){
        RankingPanel.SetActive(!RankingPanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    //设置
    public void PowerSetUpPanel(){
        SetUpPanel.SetActive(!SetUpPanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    public void PowerPurpleCoinPanel(){
        PurpleCoinPanel.SetActive(!PurpleCoinPanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    public void PowerInboxPanel(){
        InboxPanel.SetActive(!InboxPanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    public void PowerLegion(){
        Legion.SetActive(!Legion.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    //修改名字
    public void PowerChangeNamePanel(){
        changeNamePanel.SetActive(!changeNamePanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    //帮助
    public void PowerHelpPanel(){
        helpPanel.SetActive(!helpPanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    //客服
    public void PowerServicePanel(){
        servicePanel.SetActive(!servicePanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    //隐私政策
    public void PowerPolicyPanel(){
        policyPanel.SetActive(!policyPanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    public void PowerProducerPanel(){
        producerPanel.SetActive(!producerPanel.activeSelf);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    public void PowerSoundEffect(){
        AudioClipManager.Instance.SoundSwitch();
        AudioSoundSwitch(soundSwitchImage,AudioClipManager.Instance.soundSwitch);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    public void PowerMusic(){
        AudioClipManager.Instance.MusicSwitch();
        backGroundMusic.mute = AudioClipManager.Instance.musicSwitch;
        AudioSoundSwitch(musicSwitchImage,AudioClipManager.Instance.musicSwitch);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // With no subscribers the static event is null, and invoking it would throw.
        if(eventPanel==null){
            return;
        }
        eventPanel(eventData.pointerEnter);
    }

    void AudioSoundSwitch(Image image,bool b){
        // greenAndRed needs at least two sprites: index 1 is shown when the flag is true and index
        // 0 when it is false, and the child Text gets the matching label.
        image.sprite = b ? greenAndRed[1] : greenAndRed[0];
        image.GetComponentInChildren<Text>().text = b?"关闭":"开启";
    }

    public void AudioClickPlay(){
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }
}
