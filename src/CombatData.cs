/*
 * Holds match-wide static state: per-team remaining counts, the result, the room type, and a send
 * flag that clears itself after sixty seconds. NumberLess decrements a team's count, and once that
 * count reaches zero it passes the result to BattleCanvasController. AnimEvent is a serializable
 * animation timing record.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AnimEvent {
	//动画状态
	public AnimStatus status;
	//需要做动画的物体的Transform
	public Transform tran;
	//动画的开始时间
	public float start;
	//动画的结束时间
	public float end;
	//是否是开始
	[HideInInspector]
	public bool isStart=true;
}
/// <summary>
/// 战斗数据。
/// </summary>
public class CombatData : MonoBehaviour {

	public static int redRemiainingNumber;//本方队伍剩余数量

	public static int blueRemiainingNumber = 0;//敌方队伍剩余数量
	public static Texture SelfTexture;	//我的头像
	public static Texture EnemyTexture;//敌方头像
	public static bool vd;		//是否胜利
	public static bool startGame;//时间开始
	public static RoomType roomType; //房间类型
	public static bool winOver;		//胜利是否碾压
	public static bool isSendSuccess;//发送信息成功;
	public static float timer;//计时器

	void Update()
	{
		if (isSendSuccess)
		{
			// Time accrues only while the flag is set, and both reset after a minute.
			timer +=Time.deltaTime;
			if (timer >= 60)
			{
				isSendSuccess = false;
				timer = 0;
			}
		}
	}

	/// <summary>
	/// 对应队伍少一个
	/// </summary>
	public static void NumberLess(Team team,bool isLocal)
	{
		if (team == Team.BlueTeam)//蓝队
		{
			blueRemiainingNumber--;
			if (blueRemiainingNumber <= 0)
			{
				// The result is a win when isLocal is false. winOver needs a gap of exactly 5,
				// e.g. red 5 and blue 0.
				winOver = !isLocal&&Mathf.Abs(redRemiainingNumber - blueRemiainingNumber) == 5 ? true : false;
				BattleCanvasController.instance.VictoryOrDefeat(!isLocal);
			}
		}
		else                                //红队
		{
			redRemiainingNumber--;
			if (redRemiainingNumber <= 0)
			{
				winOver = !isLocal&&Mathf.Abs(blueRemiainingNumber - redRemiainingNumber) == 5 ? true : false;
				BattleCanvasController.instance.VictoryOrDefeat(!isLocal);
			}
		}
	}

}
