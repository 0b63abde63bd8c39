/*
 * Drives the battle overlay. On start it names both portraits, begins pinging the address set in ip
 * for the signal icon, plays the versus intro after two seconds, and checks the frame rate every
 * second from the fifth. The intro's fade end sets LockStepManager.Instance.initialized. Match
 * results come in through VictoryOrDefeat, which disables LockStepManager and shows the win or
 * fail panel a second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BattleCanvasController : MonoBehaviour
{

	/// <summary>
	/// Assigned in Start. CombatData.NumberLess reaches this screen through it.
	/// </summary>
	public static BattleCanvasController instance;
	public Transform myImage;
	public Transform enemyImage;
	public RectTransform win;
	public RectTransform fail;
	public string ip = "203.0.113.10";
	public Sprite[] wifis;
	public Image wifiImage;

	public AudioClip laudClip;
	public AudioClip startClip;
	public GameObject vs;
	Ping ping;
	float Timer;
	public GameObject note;

	public void Start ()
	{
		KBEngine.Event.registerOut ("onSendMark", this, "OnSendMark");

		instance = this;
		StartCoroutine ("Ping");
		myImage.GetComponentInChildren<Text> ().text = AccountInfo.name;
		enemyImage.GetComponentInChildren<Text> ().text = AccountInfo.enemyInfo ["name"].ToString ();
		Invoke ("VSAnim", 2);
		InvokeRepeating ("NoteShow", 5, 1);
	}

	public void StartGame ()
	{
		CombatData.startGame = true;
		AudioClipManager._audio.clip = AudioClipManager.Instance.battleBeginClip;
		AudioClipManager._audio.Play ();
	}

	void DelayAudioPlay ()
	{
		AudioClipManager._audio.clip = AudioClipManager.Instance.battleBeginClip;
		AudioClipManager._audio.Play ();
	}


	public void VictoryOrDefeat (bool vd)
	{
		// Started by name with the result as its argument.
		StartCoroutine ("DelayExecute", vd);
	}

	IEnumerator DelayExecute (bool vd)
	{
		// The result is stored before the wait so the results panel can read it.
		CombatData.vd = vd;
		LockStepManager.Instance.enabled = false;
		yield return new WaitForSeconds (1);
		if (vd) {
			win.gameObject.SetActive (true);
		} else {
			fail.gameObject.SetActive (true);
		}
	}

	void VSAnim ()
	{
		AudioClipManager._audio.clip = startClip;
		AudioClipManager._audio.Play ();
		myImage.DOLocalMoveX (-Screen.width, 0.5f);
		enemyImage.DOLocalMoveX (Screen.width, 0.5f);
		vs.transform.GetComponent<Image> ().DOFade (0, 0.5f).OnComplete (() => {
			vs.SetActive (false);
			// Lockstep only begins once the versus image has fully faded.
			LockStepManager.Instance.initialized = true;
		});
	}

	public void SendMark (int mark)
	{
		KBEngine.Event.fireIn ("sendMark", mark);
	}

	public void OnSendMark (int mark)
	{
		if (mark == 0) {
			AudioClipManager._audio.clip = laudClip;
			AudioClipManager._audio.Play ();
		}
	}

	void OnDestroy ()
	{
		KBEngine.Event.deregisterOut (this);
	}

	IEnumerator Ping ()
	{
		ping = new Ping (ip);
		while (!ping.isDone) {
			yield return new WaitForSeconds (0.1f);
			Timer += 0.1f;
			// Once a pending ping has taken over a second, it shows the weakest icon. The counter
			// is cleared after the ping finishes.
			if (Timer > 1.0f) {				
				wifiImage.sprite = wifis [3];
			}			
		}
		Timer = 0;		
		// Example: a 120 ms round trip selects wifis[1]. The array must hold at least four
		// sprites.
		if (ping.time < 80)
			wifiImage.sprite = wifis [0];
		else if (ping.time < 150)
			wifiImage.sprite = wifis [1];
		else if (ping.time < 300)
			wifiImage.sprite = wifis [2];
		else
			wifiImage.sprite = wifis [3];
		// Restarts itself, so pings run back to back while the object lives.
		StartCoroutine ("Ping");
	}

	void NoteShow ()
	{
		if (ShowFPS.instance.FPS () <= 20) {
			// Nothing here hides the note again.
			note.SetActive (true);
		}
	}
}
