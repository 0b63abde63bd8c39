/*
 * Drives the lobby through Play's scripted commands and checks the shown UI tree, the sounds
 * played and the server's records in GameServer.instance.data. Some tests change that data
 * directly, write it with Save and restart with Play.Start(Play.Dir) so the next login loads it.
 * Static flags such as CombatData.timer and AppStore.paid are put back at the end of the tests
 * that change them.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using KBEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The lobby, panels and settings, ranking, change name, switch account, bind phone,
// line-up, hero details and purchase, skin shop, gem shop.
public class LobbyTests
{
    /// <summary>
    /// Single throws unless exactly one record has the client's id.
    /// </summary>
    static GameServer.Record Me => GameServer.instance.data.accounts.Single(r => r.dbid.ToString() == AccountInfo.id);

    static GameServer.Record Other(string name, uint level = 1, byte streak = 0, string phone = "")
    {
        GameServer.Data d = GameServer.instance.data;
        // The dbid takes the counter before it is incremented, and the account name takes it
        // after. With nextDbid 10002 that gives dbid 10002 and acc10003.
        GameServer.Record r = new GameServer.Record { dbid = d.nextDbid++, account = "acc" + d.nextDbid, name = name, level = level, winningStreak = streak, phone = phone };
        d.accounts.Add(r);
        return r;
    }

    // Writes the server's data as it is now, for the next start to load.
    static void Save()
    {
        // IncludeFields is needed because the server data is held in public fields, which
        // System.Text.Json skips by default.
        File.WriteAllText(Path.Combine(Play.Dir, "gameserver.json"), JsonSerializer.Serialize(GameServer.instance.data, new JsonSerializerOptions { IncludeFields = true }));
    }

    /// <summary>
    /// Throws if no object has that name.
    /// </summary>
    static bool Enabled(string button) => GameObject.Find(button).GetComponent<Button>().interactable;

    [Fact]
    public void LobbyAndPlayerPanelShowTheAccountAndItsStatistics()
    {
        Play.Start();
        // With no games played the win rate reads 0%.
        Assert.Contains("InfoWinRate: 0%", Play.Run("click PlayInfoButton", "show"));
        GameServer.Record me = Me;
        me.level = 3; me.winningStreak = 2; me.coins = 900; me.gem = 70;
        me.totalScreen = 9; me.wins = 7; me.completeWins = 2; me.highestWinningStreak = 4;
        Save();
        Play.Start(Play.Dir);
        string shown = Play.Run("show");
        // A streak of 2 shows icons 0 and 1 only.
        Assert.Contains("Level: 3\n  NickName: 游客10001\n  Gold: 900\n  Gem: 70", shown);
        Assert.Contains("  Streak1: <streak>", shown);
        Assert.DoesNotContain("  Streak2:", shown);
        shown = Play.Run("click PlayInfoButton", "show");
        // 7 wins in 9 games is 77.78%, shown as 77.8%.
        Assert.Contains("InfoTotal: 9\n  InfoWinRate: 77.8%\n  InfoCompleteWins: 2\n  InfoBestStreak: 4", shown);
    }

    [Fact]
    public void EachPanelButtonOpensAndClosesItsPanelWithTheClickSound()
    {
        Play.Start();
        // Each entry lists the open button, the close button and the panel. An open panel shows as
        // its own sprite tag.
        string[][] panels =
        {
            new[] { "PlayInfoButton", "PlayInfoClose", "PlayInfo" }, new[] { "RankingButton", "RankingClose", "RankingPanel" },
            new[] { "InboxButton", "InboxClose", "InboxPanel" }, new[] { "LegionButton", "LegionClose", "Legion" },
            new[] { "ShopButton", "ShopClose", "PurpleCoinPanel" }, new[] { "SetUpButton", "SetUpClose", "SetUpPanel" },
        };
        // These panels sit inside the settings panel, so it is opened first and closed after.
        string[] inSetUp = { "ChangeName", "Help", "Service", "Policy", "Producer" };
        foreach (string[] p in panels.Concat(inSetUp.Select(n => new[] { n + "Button", n + "Close", n + "Panel" })))
        {
            bool setUp = inSetUp.Any(n => p[0] == n + "Button");
            if (setUp)
                Play.Run("click SetUpButton");
            // Clearing lastPlayed before each click checks that this click played the sound.
            AudioClipManager._audio.lastPlayed = null;
            Assert.Contains("  " + p[2] + ": <" + p[2] + ">\n", Play.Run("click " + p[0], "show"));
            Assert.Equal("click", AudioClipManager._audio.lastPlayed?.name);
            AudioClipManager._audio.lastPlayed = null;
            Assert.DoesNotContain("<" + p[2] + ">", Play.Run("click " + p[1], "show"));
            Assert.Equal("click", AudioClipManager._audio.lastPlayed?.name);
            if (setUp)
                Play.Run("click SetUpClose");
        }
    }

    [Fact]
    public void RankingListsTheServersRows()
    {
        Play.Start();
        string shown = Play.Run("click RankingButton", "show");
        // With only the player's account, the first row is theirs, at level 1.
        Assert.Contains("RankingRow(Clone): <rank_1>\n  RowNumber: 1\n  RowLevel: 1\n  RowName: 游客10001\n", shown);
    }

    [Fact]
    public void ChangeNameRenamesAndTheLobbyShowsIt()
    {
        Play.Start();
        Assert.Contains("NickName: 小明同学", Play.Run("click SetUpButton", "click ChangeNameButton", "type NameInput 小明同学", "click ConfirmName", "show"));
        Assert.Equal("小明同学", Me.name);
    }

    [Fact]
    public void SwitchAccountWithTheRightCodeRestartsAsThatPhonesAccountAndLocalLoginComesBack()
    {
        Play.Start();
        // A second account with a bound phone, saved so the restart can log into it.
        Other("老玩家", phone: "13800000000");
        Save();
        CombatData.timer = 0;
        string shown = Play.Run("click SetUpButton", "type PhoneInput 13800000000", "click SendCode", "wait 2", "show");
        // Two seconds after sending, the button counts down at 57 and cannot be pressed.
        Assert.Contains("SendCodeText: 57", shown);
        Assert.False(Enabled("SendCode"));
        // Play.Code reads the sent code out of the output.
        Play.Run("type CodeInput " + Play.Code(shown), "click Define", "wait 3");
        Assert.Contains("NickName: 老玩家", Play.Run("show"));
        // The panel from before the restart no longer hears the replies.
        shown = Play.Run("click SetUpButton", "type CodeInput 000000", "click Define", "show");
        Assert.Contains("SwitchErrorText: 验证码错误！", shown);
        Assert.DoesNotContain("Exception", shown);
        // The local login button goes back to the device's guest account.
        Play.Run("click LocalLanding", "wait 3");
        Assert.Contains("NickName: 游客10001", Play.Run("show"));
        CombatData.timer = 0;
    }

    [Fact]
    public void BoundPhoneLogsInAndShowsOnItsButton()
    {
        Play.Start();
        // Calls the Avatar methods directly: send a code, then bind with it. The reply code 0 is
        // checked.
        string sent = Play.Run("call Avatar sendCode 13800000000");
        Assert.Contains("KBEngine: onBindPhoneNumber(0)", Play.Run("call Avatar bindPhoneNumber " + Play.Code(sent)));
        string name = AccountInfo.name;
        // With the phone saved in PlayerPrefs, the next start logs in by phone and finds the bound
        // account.
        PlayerPrefs.SetString("phoneNumber", "13800000000");
        Assert.DoesNotContain("账号不存在", Play.Start(Play.Dir));
        Assert.Equal(name, AccountInfo.name);
        Assert.Contains("BindPhoneText: 13800000000", Play.Run("click SetUpButton", "show"));
        Assert.False(Enabled("BindPhone"));
    }

    [Fact]
    public void DraggedHeroTakesTheSlotAndClosingSendsTheLineUp()
    {
        Play.Start();
        Assert.Contains("n0: <hero_icon_have_6>", Play.Run("click LegionButton", "drag Hero6 n0", "show"));
        // The server still has 0 in n0 after the drag. The line-up goes out when the panel closes.
        Assert.Equal(0, Me.legion["n0"]);
        // Released over nothing, the copy is dropped.
        Legion legion = GameObject.Find("Legion").GetComponent<Legion>();
        GameObject hero = GameObject.Find("Hero5");
        // The press starts on Hero5. The drag moves 60 up, and the release hits nothing.
        PointerEventData pointer = new PointerEventData { position = (Vector2)hero.transform.position };
        pointer.pointerCurrentRaycast.gameObject = hero;
        legion.OnPointerDown(pointer);
        pointer.position += new Vector2(0, 60);
        legion.OnDrag(pointer);
        pointer.pointerCurrentRaycast.gameObject = null;
        legion.OnPointerUp(pointer);
        Assert.DoesNotContain("Hero5(Clone)", Play.Run("wait 0.1", "show"));
        Play.Run("click LegionClose");
        // Slot n0 keeps Hero6, so the dropped copy changed nothing.
        Assert.Equal(6, Me.legion["n0"]);
    }

    [Fact]
    public void TappingARosterHeroShowsItsDetails()
    {
        Play.Start();
        string shown = Play.Run("click LegionButton", "click Hero7", "show");
        // Hero 7 is not owned, so the price of 1000 coins or 100 gems shows. Owned hero 0 shows no
        // price.
        Assert.Contains("HeroName: 宇航导弹员\n  HeroImage: <hero_icon_have_7>\n  HeroCoinsText: 1000\n  HeroGemText: 100\n  HeroPresent: 远距离", shown);
        shown = Play.Run("click HeroClose", "click Hero0", "show");
        Assert.Contains("HeroName: 蓝发小明", shown);
        Assert.DoesNotContain("HeroCoinsText", shown);
    }

    [Fact]
    public void PricedSkinEntryOpensTheBuyPopupAndAClickElsewhereClosesIt()
    {
        Play.Start();
        // Sets the entry's skin and prices directly. No old skin entry is left afterwards.
        string shown = Play.Run("click ShopButton", "call SkinEntry UpdateStyle skin_2 300 30", "show");
        Assert.Null(GameObject.Find("OldSkin0"));
        Assert.Contains("SkinEntry: <skin_back_2>\n  SkinEntryImage: <skin_2>\n  SkinEntryGold: 300\n  SkinEntryGem: 30", shown);
        Assert.Contains("BuySkinImage: <skin_2>\n  BuySkinGold: 300\n  BuySkinGem: 30", Play.Run("click SkinEntry", "show"));
        // A click anywhere on the canvas closes the buy popup.
        Assert.DoesNotContain("BuySkin", Play.Run("click Canvas", "show"));
    }

    [Fact]
    public void UnpaidGemPackCreditsNothing()
    {
        Play.Start();
        // AppStore.paid starts false, so the purchase fails and the gems stay at 50.
        Assert.Contains("支付未完成", Play.Run("click ShopButton", "click Pack1"));
        Assert.Contains("Gem: 50", Play.Run("show"));
        Assert.Equal(50u, Me.gem);
    }

    [Fact]
    public void ChangeNameChecksSendNothingAndTheServersRefusalsShow()
    {
        Play.Start();
        Play.Run("click SetUpButton", "click ChangeNameButton");
        string[][] cases =
        {
            new[] { "", "昵称不可为空" }, new[] { "一二三四五六七八九十一二三", "昵称过长" }, new[] { AccountInfo.name, "与现有名称相同" },
            new[] { "ab", "名称不可少于3个字符" }, new[] { "游客abc", "更改名称不可以'游客'开头" },
        };
        foreach (string[] c in cases)
            Assert.Contains("NameInput: []\n  NamePlaceholder: " + c[1] + "\n", Play.Run("type NameInput " + c[0], "click ConfirmName", "show"));
        Assert.Equal(0, Me.renames);
        Other("老玩家");
        // A name taken by another account is refused by the server.
        Assert.Contains("NamePlaceholder: 该名称已存在\n", Play.Run("type NameInput 老玩家", "click ConfirmName", "show"));
        Me.renames = 1;
        // A used rename (renames 1) is refused too, and the nickname keeps its guest prefix.
        Assert.Contains("NamePlaceholder: 您已无改名机会\n", Play.Run("type NameInput 新名字", "click ConfirmName", "show"));
        Assert.Contains("NickName: 游客", Play.Run("show"));
    }

    [Fact]
    public void SwitchAccountChecksShowTheirMessages()
    {
        Play.Start();
        Play.Run("click SetUpButton");
        string[][] cases =
        {
            new[] { "手机号不可为空！", "click SendCode" }, new[] { "手机号格式不正确！", "type PhoneInput 1380000000", "click SendCode" },
            new[] { "验证码不可为空！", "click Define" }, new[] { "验证码格式不正确！", "type CodeInput 12345", "click Define" },
        };
        foreach (string[] c in cases)
        {
            // Runs every step of the case but its message, then show. No SMS line means no code
            // was sent.
            string shown = Play.Run(c.Skip(1).Append("show").ToArray());
            Assert.Contains("SwitchErrorText: " + c[0], shown);
            Assert.DoesNotContain("SMS to", shown);
        }
        CombatData.timer = 0;
        string sent = Play.Run("type PhoneInput 13900000000", "click SendCode");
        Assert.Contains("SwitchErrorText: 验证码错误！", Play.Run("type CodeInput 000000", "click Define", "show"));
        // A correct code for a phone with no account is refused, and the game stays in the lobby.
        Assert.Contains("SwitchErrorText: 登陆失败,没有此账号!", Play.Run("type CodeInput " + Play.Code(sent), "click Define", "show"));
        Assert.Contains("scene MainScenes", Play.Run("show"));
        CombatData.timer = 0;
    }

    [Fact]
    public void HeroPurchaseStates()
    {
        Play.Start();
        Play.Run("click LegionButton", "click Hero7");
        // 50 gems cannot pay 100, while 1500 coins can pay 1000, which leaves 500.
        Assert.False(Enabled("HeroGem"));
        Assert.True(Enabled("HeroCoins"));
        string shown = Play.Run("click HeroCoins", "show");
        Assert.Contains("Gold: 500\n", shown);
        Assert.DoesNotContain("HeroCoinsText", shown);
        Assert.Contains("Hero7: <hero_icon_have_7>", shown);
        Assert.Contains(7, Me.heros);
        // Buying an owned hero or one not yet on sale is refused, and the coins stay at 500.
        Assert.Contains("已有此英雄", Play.Run("call HeroInfo BuyHero 0"));
        Assert.Contains("暂未开放！！！", Play.Run("click HeroClose", "click Hero12", "call HeroInfo BuyHero 1"));
        Assert.Equal(500u, Me.coins);
    }

    [Fact]
    public void PaidGemPacksAreCreditedAndShown()
    {
        Play.Start();
        try
        {
            // finally puts the flag back so later tests see unpaid purchases.
            AppStore.paid = true;
            // Pack 0 adds 60 gems (50 → 110) and pack 1 adds 300 (110 → 410).
            Assert.Contains("Gem: 110\n", Play.Run("click ShopButton", "click Pack0", "show"));
            Assert.Contains("Gem: 410\n", Play.Run("click Pack1", "show"));
            Assert.Equal(410u, Me.gem);
        }
        finally
        {
            AppStore.paid = false;
        }
    }

    [Fact]
    public void OnlyOwnedHeroesDragAndTheLineUpIsKeptAcrossARestart()
    {
        Play.Start();
        // Hero 7 is not owned, so the drag leaves n1 at hero 1.
        Play.Run("click LegionButton", "drag Hero7 n1", "click LegionClose");
        Assert.Equal(1, Me.legion["n1"]);
        Play.Run("click LegionButton", "drag Hero5 n1", "click LegionClose");
        Play.Start(Play.Dir);
        // The owned Hero5 replaces it, and the line-up survives a restart.
        Assert.Contains("n1: <hero_icon_have_5>", Play.Run("click LegionButton", "show"));
    }

    [Fact]
    public void SoundMusicAndQualityAreKeptAndQualityIsAppliedAtTheNextLaunch()
    {
        Play.Start();
        string shown = Play.Run("click SetUpButton", "click SoundSwitch", "click MusicSwitch", "click QualityButton", "show");
        Assert.Contains("QualityButtonText: 低\n  SoundSwitch: <switch_red>\n  SoundSwitchText: 关闭\n  MusicSwitch: <switch_red>\n  MusicSwitchText: 关闭", shown);
        Assert.True(AudioClipManager._audio.mute);
        Assert.True(GameObject.Find("Canvas").GetComponent<AudioSource>().mute);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        // Forcing shadows back on shows that the restart applies the saved low quality again.
        QualitySettings.shadows = ShadowQuality.All;
        Play.Start(Play.Dir);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.True(AudioClipManager._audio.mute);
        Assert.True(GameObject.Find("Canvas").GetComponent<AudioSource>().mute);
        Assert.Contains("QualityButtonText: 低\n  SoundSwitch: <switch_red>\n  SoundSwitchText: 关闭\n  MusicSwitch: <switch_red>\n  MusicSwitchText: 关闭", Play.Run("click SetUpButton", "show"));
        Assert.Contains("QualityButtonText: 高\n", Play.Run("click QualityButton", "show"));
        Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
    }

    [Fact]
    public void RankingIsOrderedByLevelThenStreakAndReopeningReloads()
    {
        Play.Start();
        Other("甲", 5, 1);
        Other("乙", 5, 3);
        Other("丙", 2);
        string shown = Play.Run("click RankingButton", "show");
        // Rows are ordered by level, then by streak: the level 5 account with streak 3 comes
        // first, then the one with streak 1, then level 2. The player, at level 1, is fourth with
        // the plain rank sprite.
        Assert.Contains("<rank_1>\n  RowNumber: 1\n  RowLevel: 5\n  RowName: 乙\n  RowStreak0: <streak>\n  RowStreak1: <streak>\n  RowStreak2: <streak>\n  RankingRow(Clone): <rank_2>\n  RowNumber: 2\n  RowLevel: 5\n  RowName: 甲\n  RowStreak0: <streak>\n  RankingRow(Clone): <rank_3>\n  RowNumber: 3\n  RowLevel: 2\n  RowName: 丙\n  RankingRow(Clone): <rank_other>\n  RowNumber: 4\n", shown);
        Other("丁", 9);
        // An account added while the panel is open shows only after it is reopened.
        shown = Play.Run("click RankingClose", "click RankingButton", "show");
        Assert.Equal(5, shown.Split("RowName:").Length - 1);
        Assert.Contains("RowNumber: 1\n  RowLevel: 9\n  RowName: 丁\n", shown);
        // The content height is 91 per row, for the 5 rows.
        Assert.Equal(5 * 91, GameObject.Find("RankingContent").GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void NoticeShowsItsBodyTypeOneCoversTheLobbyAndLaterLoginsGetIt()
    {
        Play.Start();
        // The notice command takes a title, a body and a type. Type 0 shows only the text, while
        // type 1 also covers the lobby.
        string shown = Play.Run("notice 公告 今晚维护 0", "show");
        Assert.Contains("NoticeText: 今晚维护", shown);
        Assert.DoesNotContain("<cover>", shown);
        Assert.Contains("Cover: <cover>", Play.Run("notice 封停 账号已封停 1", "show"));
        // The cover notice is shown again at the next login.
        Play.Start(Play.Dir);
        shown = Play.Run("show");
        Assert.Contains("NoticeText: 账号已封停", shown);
        Assert.Contains("Cover: <cover>", shown);
    }

    [Fact]
    public void GuideShowsOnceForANewAccount()
    {
        Play.Start();
        Assert.Contains("Tutorial: <guide>", Play.Run("show"));
        // Losing the network and reconnecting logs in again without showing the guide a second
        // time.
        Play.Run("network off", "wait 2", "network on", "wait 1", "click Reconnect", "wait 3");
        string shown = Play.Run("show");
        Assert.Contains("scene MainScenes", shown);
        Assert.DoesNotContain("<guide>", shown);
    }
}
