/*
 * MainScenes: the lobby canvas (CanvasController) with the main panel and every panel it toggles,
 * each with its opening and closing buttons. Panels start hidden; the Legion panel hides itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Make = Build;

/// <summary>
/// Build is registered in Program.Start as the builder of "MainScenes", so the whole lobby
/// hierarchy is rebuilt on every load of that scene, while the three row and item prefabs are made
/// only on the first.
/// </summary>
public static class LobbyScene
{
    // The lobby's prefabs, made once: they survive scene loads.
    static GameObject rankingRow, skinItem, newsItem;

    /// <summary>
    /// Fills CanvasController's panel fields and each panel's controller fields with the parts made
    /// here; every panel but the main one starts inactive and is opened through a CanvasController
    /// toggle.
    /// </summary>
    public static void Build()
    {
        // Must come first: rankingRow, skinItem and newsItem are read further down for the
        // ranking, skin and inbox panels, and skinItem is instantiated into the skin grid, so they
        // would be null before this call.
        MakePrefabs();
        GameObject canvas = Make.Go("Canvas");
        Transform c = canvas.transform;
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<ScreenFit>();
        CanvasController cc = canvas.AddComponent<CanvasController>();
        cc.backGroundMusic = canvas.AddComponent<AudioSource>();
        // Index 0 becomes the starting sprite of both the sound and music switches in the settings
        // panel, so this array must be filled before those buttons are built.
        cc.greenAndRed = Make.Sprites("switch_green", "switch_red");

        // Main panel: player summary, matchmaking and the panel buttons.
        GameObject main = cc.MainPanel = Make.Go("MainPanel", c);
        Transform m = main.transform;
        MainPanelController mp = main.AddComponent<MainPanelController>();
        mp.level = Make.Text("Level", m);
        mp.nickName = Make.Text("NickName", m);
        mp.goldNumber = Make.Text("Gold", m);
        mp.purpleCoinNumber = Make.Text("Gem", m);
        mp.victorOrDefeat = Make.Streak("Streak", m);
        // The two match buttons differ only in the argument they pass to JoinRoom, 1 for
        // Match_Segment and 0 for Match_Leisure.
        mp.Match_Segment = Make.Button("Match_Segment", m, "", () => mp.JoinRoom(1));
        mp.Match_Leisure = Make.Button("Match_Leisure", m, "", () => mp.JoinRoom(0));
        // The countdown text and its Cancel button are children of this inactive object, so they
        // stay hidden until CountDown itself is shown.
        mp.CountDown = Make.Go("CountDown", m, false);
        mp.CountDown.AddComponent<CountDownManager>().text = Make.Text("CountDownText", mp.CountDown.transform);
        Make.Button("Cancel", mp.CountDown.transform, "", mp.LeaveRoom);
        // Each opening button is handed the same CanvasController toggle that the panel's own
        // close button gets from Panel, so one method both opens and closes a panel.
        mp.shop = Make.Button("ShopButton", m, "", cc.PowerPurpleCoinPanel);
        Make.Button("PlayInfoButton", m, "", cc.PowerPlayInfo);
        Make.Button("RankingButton", m, "", cc.PowerRankingPanel);
        Make.Button("SetUpButton", m, "", cc.PowerSetUpPanel);
        Make.Button("InboxButton", m, "", cc.PowerInboxPanel);
        Make.Button("LegionButton", m, "", cc.PowerLegion);
        mp.notice = Make.Go("Notice", m, false);
        Make.Text("NoticeText", mp.notice.transform);
        mp.cover = Make.Image("Cover", m, Make.Sprite("cover")).gameObject;
        // Make.Image has no active argument, so the cover is built active and hidden right after.
        mp.cover.SetActive(false);
        mp.onDisconnectedObject = Make.Go("Disconnected", m, false);
        Make.Text("DisconnectedText", mp.onDisconnectedObject.transform, "网络连接已断开");
        Make.Button("Reconnect", mp.onDisconnectedObject.transform, "", mp.Reconnected);
        mp.prompt = Make.Go("Prompt", m, false);
        Make.Text("PromptText", mp.prompt.transform);
        GameObject guide = mp.guide = Make.Go("Guide", m, false);
        guide.AddComponent<TutorialPanel>().tutorial = Make.Image("Tutorial", guide.transform, Make.Sprite("guide")).gameObject;
        // Unlike the other panels, the guide is closed by deactivating it directly rather than
        // through a CanvasController toggle; the lambda captures the local guide object.
        Make.Button("GuideClose", guide.transform, "", () => guide.SetActive(false));

        // Player info.
        GameObject info = cc.PlayInfo = Panel("PlayInfo", "PlayInfoClose", c, cc.PowerPlayInfo);
        PlayerInfoPanelController pi = info.AddComponent<PlayerInfoPanelController>();
        pi.nickName = Make.Text("InfoName", info.transform);
        pi.level = Make.Text("InfoLevel", info.transform);
        pi.totalTime = Make.Text("InfoTotal", info.transform);
        pi.winPercen = Make.Text("InfoWinRate", info.transform);
        pi.completeWin = Make.Text("InfoCompleteWins", info.transform);
        pi.highestWinningStreak = Make.Text("InfoBestStreak", info.transform);
        // Make.Streak gives InfoStreak five hidden marker children, InfoStreak0 to InfoStreak4.
        pi.victoryOrDefeat = Make.Streak("InfoStreak", info.transform);

        // Ranking: rows go into RankingList inside the scrolled RankingContent.
        GameObject ranking = cc.RankingPanel = Panel("RankingPanel", "RankingClose", c, cc.PowerRankingPanel);
        RankingManager rm = ranking.AddComponent<RankingManager>();
        rm.panel = (RectTransform)Make.Go("RankingContent", ranking.transform).transform;
        // Rows are meant to go into RankingList, which itself sits inside RankingContent, the
        // RectTransform stored as rm.panel.
        rm.ranking = (RectTransform)Make.Go("RankingList", rm.panel).transform;
        rm.rankingInfoPrefab = rankingRow;

        // Settings: quality, bound phone, sound and music, the other panels, account switching.
        GameObject setUp = cc.SetUpPanel = Panel("SetUpPanel", "SetUpClose", c, cc.PowerSetUpPanel);
        Transform s = setUp.transform;
        SetUpManager su = setUp.AddComponent<SetUpManager>();
        // Only the button's Transform is stored here, not the Button component.
        su.quality = Make.Button("QualityButton", s).transform;
        su.bindPhoneNumber = Make.Button("BindPhone", s);
        // GetComponent finds the Image that Make.Button put on the button root; the label is a
        // separate Text child, so it is not picked up.
        cc.soundSwitchImage = Make.Button("SoundSwitch", s, "开启", cc.PowerSoundEffect).GetComponent<Image>();
        cc.soundSwitchImage.sprite = cc.greenAndRed[0];
        cc.musicSwitchImage = Make.Button("MusicSwitch", s, "开启", cc.PowerMusic).GetComponent<Image>();
        cc.musicSwitchImage.sprite = cc.greenAndRed[0];
        Make.Button("ChangeNameButton", s, "", cc.PowerChangeNamePanel);
        Make.Button("HelpButton", s, "", cc.PowerHelpPanel);
        Make.Button("ServiceButton", s, "", cc.PowerServicePanel);
        Make.Button("PolicyButton", s, "", cc.PowerPolicyPanel);
        Make.Button("ProducerButton", s, "", cc.PowerProducerPanel);
        SwitchAccount sa = Make.Add<SwitchAccount>("SwitchAccount", s);
        sa.phoneNumber = Make.Add<InputField>("PhoneInput", sa.transform);
        sa.code = Make.Add<InputField>("CodeInput", sa.transform);
        sa.sendCode = Make.Button("SendCode", sa.transform);
        sa.define = Make.Button("Define", sa.transform);
        sa.localLanding = Make.Button("LocalLanding", sa.transform);
        sa.error = Make.Image("SwitchError", sa.transform);
        Make.Text("SwitchErrorText", sa.error.transform);
        // The error image is hidden only after its text child has been added, so both start hidden
        // together.
        sa.error.gameObject.SetActive(false);

        // Change name.
        GameObject rename = cc.changeNamePanel = Panel("ChangeNamePanel", "ChangeNameClose", c, cc.PowerChangeNamePanel);
        ChangeNameManager cn = rename.AddComponent<ChangeNameManager>();
        cn.inputField = Make.Add<InputField>("NameInput", rename.transform);
        // The placeholder Text is a child of the InputField object.
        cn.placeholder = Make.Text("NamePlaceholder", cn.inputField.transform);
        Make.Button("ConfirmName", rename.transform, "", cn.Confirm);

        // Line-up: slots n0..n6 in a row above the scrolled roster; the hero details inside.
        GameObject legion = cc.Legion = Panel("Legion", "LegionClose", c, cc.PowerLegion);
        Legion lg = legion.AddComponent<Legion>();
        // 13 hero entries match the 13 prefabs in Prefabs.heroes, where the array index is the
        // hero id; the line-up has 7 slots.
        lg.heroImage = new HeroImage[13];
        lg.heros = new Image[13];
        lg.heros_background = new Image[13];
        lg.combination = new Image[7];
        for (int i = 0; i < 7; i++)
        {
            lg.combination[i] = Make.Image("n" + i, legion.transform);
            lg.combination[i].gameObject.layer = LayerMask.NameToLayer("Legion");
            // x = -300 + 100 * i puts the slots 100 apart from -300 (n0) to 300 (n6), all at
            // height 200.
            lg.combination[i].transform.localPosition = new Vector3(-300 + 100 * i, 200, 0);
        }
        ScrollRect scroll = Make.Add<ScrollRect>("HeroScroll", legion.transform);
        scroll.enabled = false;
        scroll.content = (RectTransform)Make.Go("HeroContent", scroll.transform).transform;
        // The roster content sits at y = -200, below the slot row at y = 200.
        scroll.content.localPosition = new Vector3(0, -200, 0);
        for (int i = 0; i < 13; i++)
        {
            // Every index gets its own pair of sprites, one for a hero the player has and one for
            // a hero they lack.
            lg.heroImage[i] = new HeroImage { have = Make.Sprite("hero_icon_have_" + i), noHave = Make.Sprite("hero_icon_nohave_" + i) };
            lg.heros_background[i] = Make.Image("HeroBack" + i, scroll.content, Make.Sprite("hero_back"));
            // x = -600 + 100 * i spreads the 13 backgrounds from -600 (HeroBack0) to 600
            // (HeroBack12).
            lg.heros_background[i].transform.localPosition = new Vector3(-600 + 100 * i, 0, 0);
            // Each hero image is a child of its background, so the two move together; the image,
            // not the background, carries the "Hero" tag.
            lg.heros[i] = Make.Image("Hero" + i, lg.heros_background[i].transform);
            lg.heros[i].tag = "Hero";
        }
        // The hero detail view starts hidden inside the Legion panel.
        GameObject heroPanel = lg.heroInfo = Make.Go("HeroInfo", legion.transform, false);
        Transform h = heroPanel.transform;
        HeroInfo hi = heroPanel.AddComponent<HeroInfo>();
        hi.heroName = Make.Text("HeroName", h);
        hi.heroImage = Make.Image("HeroImage", h);
        hi.coins = Make.Button("HeroCoins", h);
        hi.gem = Make.Button("HeroGem", h);
        hi.close = Make.Button("HeroClose", h);
        hi.buy_successClip = Make.Clip("buy_success");
        hi.present = Make.Text("HeroPresent", h);
        hi.hp = Make.Text("HeroHp", h);
        hi.attack = Make.Text("HeroAttack", h);
        hi.speed = Make.Text("HeroSpeed", h);
        hi.attackDistance = Make.Text("HeroRange", h);

        // Shop: gem packs, and the skin shop with one priced entry outside the grid and its popup.
        GameObject shop = cc.PurpleCoinPanel = Panel("PurpleCoinPanel", "ShopClose", c, cc.PowerPurpleCoinPanel);
        BuyGem bg = Make.Add<BuyGem>("GemShop", shop.transform);
        bg.packs = new Button[6];
        for (int i = 0; i < 6; i++)
            bg.packs[i] = Make.Button("Pack" + i, bg.transform);
        SkinShopManager sm = Make.Add<SkinShopManager>("SkinShop", shop.transform);
        sm.skinPrefab = skinItem;
        sm.gridLayoutGroup = (RectTransform)Make.Go("SkinGrid", sm.transform).transform;
        for (int i = 0; i < 2; i++)
            Object.Instantiate(skinItem, sm.gridLayoutGroup).name = "OldSkin" + i;
        // This entry is built directly under SkinShop, not under SkinGrid, but uses the same
        // layout as the grid copies.
        Skin("SkinEntry", sm.transform);
        BuySkinUI buy = sm.buySkinUI = Make.Add<BuySkinUI>("BuySkin", shop.transform);
        buy.childImage = Make.Image("BuySkinImage", buy.transform);
        buy.goldText = Make.Text("BuySkinGold", buy.transform);
        buy.purpleCoinText = Make.Text("BuySkinGem", buy.transform);
        buy.goldBtn = Make.Button("BuySkinGoldButton", buy.transform);
        buy.purpleBtn = Make.Button("BuySkinGemButton", buy.transform);
        // The purchase popup is hidden only after all its parts exist, so its children are hidden
        // along with it.
        buy.gameObject.SetActive(false);

        // Inbox and the plain panels.
        GameObject inbox = cc.InboxPanel = Panel("InboxPanel", "InboxClose", c, cc.PowerInboxPanel);
        InboxManager im = inbox.AddComponent<InboxManager>();
        im.news = newsItem;
        // Here the grid is stored as a plain Transform, unlike the skin grid, which is stored as a
        // RectTransform.
        im.gridLayoutGroup = Make.Go("NewsGrid", inbox.transform).transform;
        im.prompt = Make.Go("InboxPrompt", inbox.transform, false);
        // These four panels are only a background and a close button.
        cc.helpPanel = Panel("HelpPanel", "HelpClose", c, cc.PowerHelpPanel);
        cc.servicePanel = Panel("ServicePanel", "ServiceClose", c, cc.PowerServicePanel);
        cc.policyPanel = Panel("PolicyPanel", "PolicyClose", c, cc.PowerPolicyPanel);
        cc.producerPanel = Panel("ProducerPanel", "ProducerClose", c, cc.PowerProducerPanel);
    }

    /// <summary>
    /// Builds the three lobby prefabs through Engine.Prefab factories; the fields stay set across
    /// later Build calls, so the prefabs are reused.
    /// </summary>
    static void MakePrefabs()
    {
        // The three fields are set together, so rankingRow alone shows whether the prefabs already
        // exist.
        if (rankingRow != null)
            return;
        rankingRow = Engine.Prefab(() =>
        {
            RankingInfo r = Make.Add<RankingInfo>("RankingRow");
            // Four position sprites per row, all shared through Build's sprite cache.
            r.positionSprite = Make.Sprites("rank_1", "rank_2", "rank_3", "rank_other");
            r.background = r.gameObject.AddComponent<Image>();
            r.row = Make.Text("RowNumber", r.transform);
            r.level = Make.Text("RowLevel", r.transform);
            r.nickName = Make.Text("RowName", r.transform);
            r.victoryOrDefeat = Make.Streak("RowStreak", r.transform);
            return r.gameObject;
        });
        // The skin item prefab uses the same Skin builder as SkinEntry, with no parent, so it is
        // made at the root.
        skinItem = Engine.Prefab(() => Skin("SkinItem", null).gameObject);
        newsItem = Engine.Prefab(() =>
        {
            TitleNewsManager n = Make.Add<TitleNewsManager>("NewsItem");
            n.title = Make.Text("NewsTitle", n.transform);
            n.body = Make.Text("NewsBody", n.transform);
            n.time = Make.Text("NewsTime", n.transform);
            return n.gameObject;
        });
    }

    /// <summary>A hidden panel (a background image) with a close button calling the same toggle that opens it.</summary>
    static GameObject Panel(string name, string close, Transform parent, UnityAction toggle)
    {
        GameObject p = Make.Go(name, parent, false);
        // Make.Sprite returns the same cached sprite for the same name, so each panel's background
        // is named after the panel.
        p.AddComponent<Image>().sprite = Make.Sprite(name);
        Make.Button(close, p.transform, "", toggle);
        return p;
    }

    /// <summary>A skin entry: its Image and Button on the root, the skin image and both prices.</summary>
    static SkinUI Skin(string name, Transform parent)
    {
        SkinUI s = Make.Add<SkinUI>(name, parent);
        s.gameObject.AddComponent<Image>();
        s.gameObject.AddComponent<Button>();
        s.childImage = Make.Image(name + "Image", s.transform);
        s.goldText = Make.Text(name + "Gold", s.transform);
        s.purpleCoinText = Make.Text(name + "Gem", s.transform);
        // Every SkinUI gets the same three cached background sprites, because Build.Sprite returns
        // one object per name.
        s.skinBackgroundSprite = Make.Sprites("skin_back_0", "skin_back_1", "skin_back_2");
        return s;
    }
}
