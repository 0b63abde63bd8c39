/*
 * Fills one leaderboard row from values passed in by RankingManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingInfo : MonoBehaviour
{
    public Sprite[] positionSprite; //1.2.3位置的奖杯
    public Image background;    //背景
    public Text row;            //行数
    public Text level;          //等级
    public Text nickName;       //昵称
    public VictoryOrDefeat victoryOrDefeat;      //胜场信息，新加入子物体

    /// <summary>
    /// row is zero-based: rows 0 to 2 each get their own background, so positionSprite needs at
    /// least four sprites, and every later row uses index 3; the label shows row + 1, so row 0
    /// shows 1.
    /// </summary>
    public void UpdateInfo(int row,uint level,string nickName,byte number){  //更新信息
        background.sprite = row < 3 ? positionSprite[row] : positionSprite[3]; //背景图
        this.row.text = (row+1).ToString();
        this.level.text = level.ToString();
        this.nickName.text = nickName;
        victoryOrDefeat.UpdateStyle(number);
    }
}
