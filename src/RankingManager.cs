/*
 * Leaderboard list that rebuilds itself each time it is enabled. OnEnable destroys the old rows,
 * shrinks the content panel and fires reqRankingInfo; the onRankingInfo reply then creates one
 * RankingInfo row per entry, in order, and grows the panel by 91 units for each row.
 */
using System.Collections.Generic;
using UnityEngine;
using KBEngine;
using UnityEngine.UI;
using Event = KBEngine.Event;

public class RankingManager : MonoBehaviour
{
    int startPosition;          //计数插入
    public RectTransform panel;         //高度计数
    public RectTransform ranking;  //父物体
    public GameObject rankingInfoPrefab;  //子预制体
    private int maxResultCount = 20;

    void Awake(){
        Event.registerOut("onRankingInfo",this,"OnRankingInfo");
    }

    void OnEnable(){
        startPosition = 0;
        panel.anchoredPosition = new Vector2(0,0);
        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop and every child is removed; each removal takes off one row height.
        for(int i = 0;i < ranking.childCount;i ++){                      //清空已存在的预制体
            Destroy(ranking.GetChild(i).gameObject);
            panel.sizeDelta -= new Vector2(0,91);                      //根据预制体数量计算预制体的总高度,91为预制体高度
        }
        Event.fireIn("reqRankingInfo");                                //请求:请求排行榜信息
    }

    public void OnRankingInfo(object infoList){   //响应:响应排行榜数据//增加预制体
        List<object> infoArray = (List<object>)infoList;              //转制列表
        for(int i = 0;i < infoArray.Count;i++){                         //遍历列表
            Dictionary<string,object> info = (Dictionary<string,object>)infoArray[i];        //读取该队列
            // Each entry needs name, a boxed uint level and a boxed byte winningStreak; the casts
            // unbox these values and throw on any other type.
            AddRankingInfo(i,info["name"].ToString(),(uint)info["level"],(byte)info["winningStreak"]);    //创建预制体
        }
    }
    private void AddRankingInfo(int position,string displayName,uint level,byte winningStreak){
        GameObject rankingInfo = Instantiate(rankingInfoPrefab);                  //生成预制体
        rankingInfo.transform.parent = ranking ;                           //预制体在父系的子系上
        rankingInfo.transform.localScale = Vector3.one;                     //调整大小
        rankingInfo.GetComponent<RankingInfo>().UpdateInfo(position,level,displayName,winningStreak);   //接受响应后第一个行数依次排
        panel.sizeDelta += new Vector2(0,91);                              //父类容器添加高度
    }

    private void GetLeaderBoard()
    {
    }
    void OnDestroy(){
        Event.deregisterOut(this);
    }
}
