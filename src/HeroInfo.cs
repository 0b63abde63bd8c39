/*
 * Hero detail popup. Legion calls HeroInit with the clicked hero id, whether it is owned, and its
 * sprite; HeroInit hides the buy buttons for owned heroes and fires reqHeroInfo. The reply reaches
 * OnHeroInfo, which fills the name and prices, plus stats from HeroTotal's local list. A buy
 * button fires reqBuyHero with the stored id and a currency code, and OnBuyHero handles the
 * result: on success it updates AccountInfo balances, hides the buy buttons, asks for the hero
 * list again so Legion redraws, and refreshes the main panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using KBEngine;
using Event = KBEngine.Event;
[System.Serializable]
public class HeroInfo : MonoBehaviour {
    int id;                     //英雄id
    public Text heroName;      //英雄名字
    public Image heroImage;    //英雄图片
    public Button coins;    //点击购买消耗金币
    public Button gem;      //点击购买消耗钻石
    public Button close;    //关闭
    public AudioClip buy_successClip;
    public Text present;    //介绍
    public Text hp;         //血量
    public Text attack;     //攻击力
    public Text speed;      //移动速度
    public Text attackDistance;     //攻击范围

    /// <summary>
    /// Registered in Awake, so the reply handlers exist as soon as the popup is first activated,
    /// before HeroInit fires its request; OnDestroy removes them.
    /// </summary>
    void Awake(){
        Event.registerOut("onHeroInfo",this,"OnHeroInfo");
        Event.registerOut("onBuyHero",this,"OnBuyHero");
    }

    void Start(){
        coins.onClick.AddListener(delegate() {
            BuyHero(0);//金币购买
        });
        gem.onClick.AddListener(delegate() {
            BuyHero(1);   //钻石购买
        });
        close.onClick.AddListener(delegate() {
            Close();
        });
    }    

    /// <param name="buyState">0:金币 1:钻石</param>
    public void BuyHero(int buyState){
        Event.fireIn("reqBuyHero",this.id,buyState);         //reqBuyHero通知-->BuyHero购买 ///通知服务端,buyState:0.金币购买,1.宝石购买
    }

    public void HeroInit(int id,bool isBuy , Sprite heroSprite){
        this.id = id;                                                   //初始化
        heroImage.sprite = heroSprite;                                  //英雄头像
        // isBuy is true when the hero is owned, because Legion passes whether the clicked image is
        // on the Drag layer, so owned heroes show no buy buttons.
        coins.gameObject.SetActive(isBuy ? false : true);             //花费金币
        gem.gameObject.SetActive(isBuy ? false : true);               //花费钻石
        Event.fireIn("reqHeroInfo",id);                               //请求:请求服务端英雄详细信息
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    //详细信息
    public void OnHeroInfo(object heroInfo) {                                       //通知该英雄详情
        Dictionary<string,object> info =(Dictionary<string,object>)heroInfo;       //接受信息
        // The id from the reply indexes presentList directly, so the list needs an entry for every
        // id; prices are read back from their string form.
        int id = int.Parse(info["id"].ToString());
        heroName.text = info["name"].ToString();
        coins.GetComponentInChildren<Text>().text = info["coins"].ToString();       //金币
        gem.GetComponentInChildren<Text>().text = info["gem"].ToString();           //钻石

        // Each button is disabled only when the balance is below the price; a balance equal to the
        // price still allows buying.
        gem.interactable = AccountInfo.gem < int.Parse(info["gem"].ToString()) ? false : true; //钻石不足无法购买
        coins.interactable = AccountInfo.coins < int.Parse(info["coins"].ToString()) ? false : true;   //金币不足无法购买

        List<HeroPresent> heroPresent = HeroTotal.instance.presentList;                         //接受英雄介绍类
        present.text = heroPresent[id].present;         //英雄介绍
        hp.text = heroPresent[id].hp;                   //英雄血量
        attack.text = heroPresent[id].attack;           //英雄攻击力
        speed.text = heroPresent[id].speed;               //英雄速度
        attackDistance.text = heroPresent[id].attackDistance;   //英雄攻击距离
    }

    /// <param name="state">购买状态</param>
    /// <param name="coins">玩家金币</param>
    /// <param name="gem">玩家钻石</param>
    public void OnBuyHero(int state,uint coins,uint gem){       //购买英雄

        if(state == 0){     //成功购买
            AudioClipManager._audio.clip = buy_successClip;
            AudioClipManager._audio.Play();

            AccountInfo.coins = coins;                          //读取内存值
            AccountInfo.gem = gem;
            this.coins.gameObject.SetActive(false);             //关闭该选项
            this.gem.gameObject.SetActive(false);
            // Requests the hero list again; Legion's OnHeros reply then paints the newly bought
            // hero in the owned part of its grid.
            Event.fireIn("reqHeros");                //刷新布阵阶段英雄                                    
            MainPanelController.instance.OnEventHandler();      //刷新主界面金币
        }else if(state == 1){                                   //状态:1.金币不足
            print("金币不足");                                    
        }else if(state == 2){                                   //状态:2.没有该英雄
            print("没有该英雄");                                  
        }else if(state == 3){                                   //状态:3.已有此英雄
            print("已有此英雄");                                 
        }else if(state == 4){                                   //状态:4.未开放
            print("暂未开放！！！");
        }
    }

    void Close(){
        gameObject.SetActive(false);
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    void OnDestroy(){
        Event.deregisterOut(this);
    }
} 
