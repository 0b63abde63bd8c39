/*
 * Refreshes the player's profile figures from AccountInfo each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoPanelController : MonoBehaviour
{
    public Text nickName;       //姓名
    public Text level;          //等级
    public Text totalTime;      //总场次
    public Text winPercen;      //胜率
    public Text completeWin;    //完胜
    public Text highestWinningStreak;   //最高连胜
    public VictoryOrDefeat victoryOrDefeat;  //胜场信息

    void OnEnable(){
        nickName.text = AccountInfo.name;       //姓名
        level.text = AccountInfo.level.ToString();      //等级
        totalTime.text = AccountInfo.totalScreen.ToString();       //总场次

        // Zero games shows 0% rather than dividing by zero; otherwise wins is cast to float first
        // so the division keeps its fraction, e.g. 7 wins of 9 games gives 77.8%.
        if(AccountInfo.totalScreen == 0)
            winPercen.text =  0 + "%";    //胜率
        else
            winPercen.text = ((float)AccountInfo.wins/AccountInfo.totalScreen*100f).ToString("f1") + "%";//wins转float除法全部小数部分(无符号int打印出数据不对)
        completeWin.text = AccountInfo.completeWins.ToString();  //完胜
        highestWinningStreak.text = AccountInfo.highestWinningStreak.ToString();       //最高连胜
        victoryOrDefeat.UpdateStyle(AccountInfo.winningStreak);     //胜场信息
    }
}
