/*
 * BattleScenes: the lock-step loop (it spawns one Controller per player), the battle lookups, the
 * overlay (portraits, versus intro, signal, mark button, low-frame note, win and fail panels) and
 * the frame counter.
 */
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

public static class BattleScene
{
    public static void Build()
    {
        Make.Add<LockStepManager>("LockStepManager").spawnObject = Prefabs.controller;
        Make.Add<GameManager>("GameManager");
        Make.Add<ShowFPS>("FPS");

        Transform canvas = Make.Go("BattleCanvas").transform;
        BattleCanvasController battle = canvas.gameObject.AddComponent<BattleCanvasController>();
        battle.ip = "127.0.0.1";
        battle.myImage = Portrait("MyImage", canvas);
        battle.enemyImage = Portrait("EnemyImage", canvas);
        battle.vs = Make.Image("VS", canvas, Make.Sprite("vs")).gameObject;
        battle.wifis = Make.Sprites("wifi_0", "wifi_1", "wifi_2", "wifi_3");
        battle.wifiImage = Make.Image("Wifi", canvas);
        battle.laudClip = Make.Clip("laud");
        battle.startClip = Make.Clip("start");
        battle.note = Make.Go("Note", canvas, false);
        Make.Text("NoteText", battle.note.transform, "网络/帧率过低");
        Make.Button("Mark", canvas, "赞", () => battle.SendMark(0));
        battle.win = Panel("Win", canvas, "胜利");
        battle.fail = Panel("Fail", canvas, "失败");
    }

    static Transform Portrait(string name, Transform parent)
    {
        Transform t = Make.Image(name, parent, Make.Sprite(name)).transform;
        Make.Text(name + "Name", t);
        return t;
    }

    /// <summary>An inactive results panel: title, coins won, level, win-streak markers, the weekly
    /// reward line (shown once the server answers) and the button back to the lobby.</summary>
    static RectTransform Panel(string name, Transform parent, string title)
    {
        GameObject panel = Make.Go(name, parent, false);
        panel.AddComponent<Image>();
        BillingInterface bill = panel.AddComponent<BillingInterface>();
        bill.shengjiClip = Make.Clip("shengji");
        bill.lightEffect = (RectTransform)Make.Go(name + "Light", panel.transform).transform;
        Transform vf = Make.Go(name + "Box", panel.transform).transform;
        bill.vf = (RectTransform)vf;
        Make.Text(name + "Title", vf, title);
        bill.gold = Make.Text(name + "Gold", vf);
        bill.level = Make.Text(name + "Level", vf);
        bill.victoryOrDefeat = Make.Streak(name + "Streak", vf);
        bill.rewardText = Make.Text(name + "Reward", vf);
        bill.rewardText.gameObject.SetActive(false);
        bill.defineBtn = Make.Button(name + "Define", vf, "确定");
        return (RectTransform)panel.transform;
    }
}
