/*
 * Controller for the main hall screen. It exposes a static instance so other screens can call
 * OnEventHandler to redraw level, name, balances and win streak from AccountInfo. Start registers
 * KBEngine handlers for room entry, payment, disconnection, statistics and notices, then requests
 * statistics. JoinRoom and LeaveRoom lock and unlock the shop and match buttons around a room
 * request; when the server answers with onEnterRoom, the room data goes into AccountInfo and the
 * battle scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using KBEngine;
using UnityEngine.SceneManagement;
using Event = KBEngine.Event;

public class MainPanelController : MonoBehaviour
{
    public Text level;                      //侧边等级
    public Text nickName;                   //名字
    public Text goldNumber;                 //金币条
    public Text purpleCoinNumber;           //钻石条
    public VictoryOrDefeat victorOrDefeat;  //胜败
    public GameObject CountDown;            //倒计时组件
    public Button Match_Segment;            //段位匹配按钮
    public Button Match_Leisure;            //休闲匹配按钮
    public Button shop;                     //商店按钮
    public GameObject notice;               //通告
    public GameObject cover;                //封停
    public GameObject onDisconnectedObject; //断线重连广播
    public static MainPanelController instance;//为其他类获取MainPanelController方法提供变量
    public GameObject prompt; //提示信息
    public GameObject guide; //新手引导
    private float timer;

    void Awake()
    {
        instance = this;                //Get方法
        // Clearing the flag means the guide appears only once, not again each time this scene
        // reloads.
        if (AccountInfo.guide)
        {
            guide.SetActive(true);
            AccountInfo.guide = false;
        }
    }
    void Start()
    {
        // Runs before any handler is registered, drawing from whatever AccountInfo already holds.
        OnEventHandler();                             //更新该界面信息
        Event.registerOut("onEnterRoom",this, "OnEnterRoom");           //观察服务端onEnterRoom广播
        Event.registerOut("onPayCallback",this,"OnPayCallback");        //观察服务端onPayCallback广播
        Event.registerOut("onDisconnected",this,"OnDisconnected");        //观察服务端onDisconnected广播
        Event.registerOut("onStatistics",this,"OnStatistics");        //观察服务端OnStatistics广播
        Event.registerOut("onNotice",this,"OnNotice");        //观察服务端OnNotice广播
        Event.fireIn("reqStatistics");                                      //请求服务端统计信息
        OnNotice();
    }

    public void OnEventHandler()                                          //事件监听
    {
        level.text = AccountInfo.level.ToString();                          //等级
        nickName.text = AccountInfo.name.ToString();                        //用户名
        goldNumber.text = AccountInfo.coins.ToString();                      //金币
        purpleCoinNumber.text = AccountInfo.gem.ToString();                //紫币
        victorOrDefeat.UpdateStyle(AccountInfo.winningStreak);              //获胜条
    }

    public void OnStatistics(object statistics){
        Dictionary<string,object> infos = (Dictionary<string,object>)statistics;
        // Each value is parsed from its string form, so the boxed numeric type sent by the server
        // does not matter; a missing key throws.
        AccountInfo.totalScreen = uint.Parse(infos["totalScreen"].ToString());          //统计总场数
        AccountInfo.wins = uint.Parse(infos["wins"].ToString());                        //统计胜场数
        AccountInfo.completeWins = uint.Parse(infos["completeWins"].ToString());        //统计完胜场数
        AccountInfo.highestWinningStreak = ushort.Parse(infos["highestWinningStreak"].ToString());      //统计最大连胜
    }

    void PromptActive(){
        prompt.SetActive(false);
    }

    public void JoinRoom(int state)  //加入房间 
    {
        // Turning off a Button component only stops its clicks; the buttons stay visible.
        shop.enabled = false;   //商店
        CountDown.SetActive(true);   //匹配倒计时
        Match_Segment.enabled = false;  //段位按钮
        Match_Leisure.enabled = false;  //休闲按钮
        // state 1 means a ranked (Segment) room and any other value means leisure; the same value
        // is sent to the server as a byte.
        CombatData.roomType = state == 1 ? RoomType.Segment : RoomType.Leisure;//房间类型
        Event.fireIn("reqEnterRoom", (byte)state);      //请求:加入房间
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    public void LeaveRoom(){             //离开房间
        shop.enabled = true;             //显示商店
        CountDown.SetActive(false);      //不显示匹配倒计时
        Match_Segment.enabled = true;    //段位按钮开启
        Match_Leisure.enabled = true;    //休闲按钮开启
        Event.fireIn("reqLeaveRoom");    //请求:离开房间
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    void Update(){
        timer+=Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.Escape)) {         //Esc键  
            // Quits only on a second Escape within 0.2 seconds of the one before, e.g. presses at
            // 5.00 s and 5.15 s quit, while a single press only resets the timer.
            if(timer<=0.2f){
                Application.Quit();
            }
            timer = 0;
        }
    }

    public void OnEnterRoom(List<object> ids,object enemyInfo){     //加入房间
        AccountInfo.enemyInfo = (Dictionary<string,object>)enemyInfo;//敌方信息
        // ids are copied into a new array with each entry unboxed to int; an entry of any other
        // type throws.
        AccountInfo.ids = new int[ids.Count];                        //玩家id初始化
        for(int i = 0; i < ids.Count;i ++){                          //加载玩家
            AccountInfo.ids[i] = (int)ids[i];                        //玩家加入后的对战id
        }
        AccountInfo.enemyLegion = (Dictionary<string,object>)AccountInfo.enemyInfo["legion"];//阵容
        // Removes all handlers before the scene changes, so no further server events reach this
        // object; OnDestroy does the same again.
        Event.deregisterOut(this);                                   //注销事件
        SceneManager.LoadScene("BattleScenes");                      //加载战斗场景
    }

    public void OnPayCallback(int productId,uint gem){       //紫币回调
        AccountInfo.gem = gem;                               //刷新紫币
        purpleCoinNumber.text = AccountInfo.gem.ToString();  
        BuyGem.instance.ApplePayCallback();                  //SDK回调
    }
    public void Reconnected()
    {
        Destroy(GameObject.Find("Launcher"));            //销毁Launcher对象
        SceneManager.LoadScene("StartScenes"); 
    }

    public void OnDisconnected()
    {
        onDisconnectedObject.SetActive(true);                      //激活重连广播
    }

    public void OnNotice(){                                       //通告
        // The notice opens only when a head text exists, and it shows the body text; status 1 also
        // shows the ban cover.
        if(AccountInfo.head != null && AccountInfo.head != string.Empty)
        {
            notice.SetActive(true);                                  //激活通告
            notice.GetComponentInChildren<Text>().text = AccountInfo.body;         //通告内容
        }
        if(AccountInfo.status == 1)
            cover.SetActive(true);
    }
    void OnDestroy(){
        Event.deregisterOut(this);
    }
}
