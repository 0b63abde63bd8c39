/*
 * Runs the end-of-match results panel. Enabling it plays the end sound, snapshots level and win
 * streak, and starts the panel animation. Outside the tutorial it also fires gameOver with the
 * result, and OnSettlementInfo later fills in the coin gain and updates the account. The animation
 * pops the panel in and fades its background in Update. In segment rooms it then steps the
 * displayed streak and level from the snapshot, not from the server reply.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
   
public class BillingInterface : MonoBehaviour
{
	public Text gold;
	public Text level;
	public VictoryOrDefeat victoryOrDefeat;
	public Button defineBtn;
	public RectTransform vf;
	public RectTransform lightEffect;
	public AudioClip shengjiClip;
	public Text rewardText;


	Image thisImage;
	uint currentLevel;
	int currentWinning;
	float timer;
	bool animStart;
	//以下是最后结算部分
	void OnEnable ()
	{
		AudioClipManager.Play (AudioClipManager.Instance.battleEnd);		
		// Read before OnSettlementInfo overwrites AccountInfo, so the animation starts from
		// pre-match values.
		currentLevel = AccountInfo.level;
		currentWinning = AccountInfo.winningStreak;
		StartCoroutine (SettlementPanelShow ());
		if (CombatData.roomType == RoomType.Tutorial) {
			gold.text = "0";
			return;
		}
		KBEngine.Event.registerOut ("onSettlementInfo", this, "OnSettlementInfo");
		KBEngine.Event.fireIn ("gameOver", CombatData.vd, CombatData.winOver);
	}

	public void OnSettlementInfo (uint coins, uint level, Byte winningStreak, UInt16 singleWeekTotalCoins, UInt16 singleWeekMaxCoins)
	{
		// The gain is computed before the stored total is replaced. For example, 1200 received
		// after 1000 stored shows 200.
		gold.text = (coins - AccountInfo.coins).ToString ();
		AccountInfo.level = level;
		AccountInfo.coins = coins;
		AccountInfo.winningStreak = winningStreak;
		rewardText.gameObject.SetActive (true);
		rewardText.text = "当周最高奖励  " + singleWeekTotalCoins + "/" + singleWeekMaxCoins;
	}

	//胜利失败界面动画
	IEnumerator SettlementPanelShow ()
	{		
		level.text = currentLevel.ToString ();
		victoryOrDefeat.UpdateStyle (currentWinning);		
		defineBtn.onClick.AddListener (delegate {
			LeaveRoom ();
		});
		thisImage = transform.GetComponent<Image> ();
		thisImage.color = new Color (1, 1, 1, 0);
		// The final position is kept, then the panel is moved up 100 and shrunk to zero. It tweens
		// back into place and to full size over half a second.
		Vector2 vfPosition = vf.localPosition;
		vf.anchoredPosition += new Vector2 (0, 100);
		vf.localScale = Vector3.zero;
		animStart = true;
		vf.DOLocalMove (vfPosition, 0.5f);
		vf.DOScale (Vector3.one, 0.5f);
		yield return new WaitForSeconds (1.0f);
		if (CombatData.roomType == RoomType.Segment) {
			if (CombatData.vd) {
				level.text = currentLevel + string.Empty;
				currentWinning++;
				victoryOrDefeat.UpdateStyle (currentWinning);
				AudioClipManager.Play (shengjiClip);
				// Example: a streak of 4 becomes 5 on a win. After a second the level rises by one
				// and the streak display resets to 0.
				if (currentWinning >= 5) {
					yield return new WaitForSeconds (1);
					currentLevel++;
					level.text = currentLevel + string.Empty;
					AudioClipManager.Play ();
					victoryOrDefeat.UpdateStyle (0);
				}
			} else {
				// At level 1 with no streak, a loss leaves the display unchanged.
				if (currentLevel == 1 && currentWinning == 0) //如果是0连胜
					yield break;				
				level.text = currentLevel + string.Empty;
				currentWinning--;
				// Example: level 3 with streak 0 drops to -1. The level shows 2, and the streak
				// display goes to 5 and then to 4.
				if (currentWinning < 0) { //连胜数小于0  
					currentLevel--;
					level.text = currentLevel + string.Empty;								
					victoryOrDefeat.UpdateStyle (5);
					AudioClipManager._audio.Play ();
					yield return new WaitForSeconds (1);
					victoryOrDefeat.UpdateStyle (4);
					AudioClipManager._audio.Play ();
				} else {
					victoryOrDefeat.UpdateStyle (currentWinning);
					AudioClipManager._audio.Play ();
				}
			}
		}
	}

	void Update ()
	{
		if (animStart) {
			timer += Time.deltaTime;
			// The lerp factor is timer times two, so alpha reaches about 0.85 at 0.5 seconds.
			thisImage.color = Color.Lerp (new Color (1, 1, 1, 0), new Color (1f, 1f, 1f, 0.84705883f), timer * 2);
			if (timer >= 0.5f) {
				animStart = false;
				timer = 0;
			}
		}
		if (lightEffect != null)
			lightEffect.Rotate (new Vector3 (0, 0, 1), 1.0f);
	}

	void LeaveRoom ()
	{
		SceneManager.LoadScene ("MainScenes");
	}

	void OnDestroy ()
	{
		// Removes the onSettlementInfo handler registered in OnEnable.
		KBEngine.Event.deregisterOut (this);
	}	
}
