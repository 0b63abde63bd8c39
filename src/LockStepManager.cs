/*
 * Runs the lock-step match loop. It spawns one Controller per player and waits for the first
 * server-relayed message to enable itself; each later message is queued as one frame of inputs.
 * Every Update sends at most one pending local action once frames arrive, then replays all queued
 * frames in order. Each frame's inputs go to their player's Controller before the static
 * eventUpdate steps the heroes. The static deltaTime, lockStep and update delegates are shared
 * with the heroes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using KBEngine;
using UnityEngine.SceneManagement;

public class LockStepManager : MonoBehaviour
{
    public static LockStepManager Instance;   //为唯一的实例，确保其他类访问
    [HideInInspector]
    public int numberOfPlayers = 2;
    Dictionary<int, Controller> controllerDic=new Dictionary<int, Controller>();
    public delegate void updateDelegate();
    public static updateDelegate eventUpdate;
    Queue<string> actionsToSend;
    List<object> playerAction = new List<object>();
    Queue<List<object>> cache = new Queue<List<object>>();
    public GameObject spawnObject;
    int id;
    [HideInInspector]
    public bool initialized;
    bool start;
    public static int lockStep;

    float FrameLength = 0.06f,AccumilatedTime;
    public static bool Interpolation;
    public delegate void interpolationUpdate(float time);
    public static interpolationUpdate InterpolationUpdate;
    bool recieve;
    float timer;
    /// <summary>
    /// Heroes add this fixed amount to their timers for each processed frame instead of Unity's
    /// frame time, so attack timing depends only on the frame count.
    /// </summary>
    public static float deltaTime=0.06f;
    private void Start()
    {
        // Starts disabled so Update does not run until GameStart turns it on at the first received
        // message.
        enabled = false;
        Instance = this;
        id = KBEngineApp.app.player().id;
        KBEngine.Event.registerOut("onRecieveAction", this, "OnRecieveAction");
        KBEngine.Event.fireIn("gameStart");
        actionsToSend = new Queue<string>();
        SpawnGameObject();
    }
    public void SpawnGameObject()
    {
        for (int i = 0; i < numberOfPlayers; i++)
        {
            GameObject obj=GameObject.Instantiate(spawnObject);
            Controller com = obj.GetComponent<Controller>();
            com.team = (Team)i;
            // isLocal marks the controller whose id matches the logged-in player. AccountInfo.ids
            // must hold numberOfPlayers ids in team order, and a repeated id makes
            // controllerDic.Add throw.
            com.isLocal = id == AccountInfo.ids[i];
            controllerDic.Add(AccountInfo.ids[i], com);
            GameManager.controllers.Add(com);
            com.index = i;
        }
    }
    void GameStart()
    {
        enabled = true;
    }
    public void AddAction(string action)
    {
        if(!initialized)
        {
            Debug.LogError("Game has not started, action will be ignored.");
            return;
        }
        actionsToSend.Enqueue(action);
    }
    void SendPendingAction()
    {
        string action=actionsToSend.Dequeue();
        KBEngine.Event.fireIn("recieveAction", action);
    }
   public void OnRecieveAction(List<object> playerAction)
    {
        // The first message only starts the game and is dropped, so it never becomes a frame.
        if (!start)
        {
            GameStart();
            start = true;
            return;
        }
        
        cache.Enqueue(playerAction);
        // recieve stays true from here on, so Update only starts sending local actions after
        // frames have begun arriving.
        recieve = true;
    }
    bool Accelerated()
    {
        if (cache.Count == 0)
            return false;
        // Each queued frame is applied in arrival order: interpolation is finished at 1, the frame
        // counter advances, inputs are applied, then heroes update. The recursive call drains the
        // whole queue in one Update, so a backlog of three frames is caught up at once.
        InterpolationUpdate(1);
        playerAction = cache.Dequeue();
        lockStep++;
        ProcessActions();
        eventUpdate();
        Accelerated();
        return true;
    }
    void ProcessActions()
    {
        if (playerAction==null)
            return;
        for (int i = 0; i < playerAction.Count; i++)
        {
            // Each entry must be a dictionary whose int "key" is a player id and whose "value"
            // becomes the input string. An id not in controllerDic throws.
            Dictionary<string, object> dic = (Dictionary<string, object>)playerAction[i];
            controllerDic[(int)dic["key"]].RecieveInput(dic["value"].ToString());
        }
    }
    private void Update()
    {
        if (recieve&&actionsToSend.Count>0)
        {
            // Only one action goes out per Update, so several queued actions are sent over
            // consecutive frames.
            SendPendingAction();
        }
        // Interpolation is moved to 0.5 on every Update before any pending frames are applied.
        InterpolationUpdate(0.5f);
        Accelerated();
    }
    private void OnDestroy()
    {
        KBEngine.Event.deregisterOut(this);
    }
}
