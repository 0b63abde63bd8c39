/*
 * Drives the game through Play's scripted commands (click, wait, tap, show) and through direct
 * calls on heroes to check matchmaking, hero movement, combat effects, projectiles and the results
 * panels with their rewards and rank changes. Every test begins with Play.Start, directly or
 * through Start, because CombatData, AccountInfo, GameServer.instance and LockStepManager are
 * static and carry over between tests. The legions are set right after that start. Tests that need
 * exact frames disable the LockStepManager instance and advance the battle only through Steps, so
 * the scripted waits and the hand-run frames never both move it.
 */
using System.Collections.Generic;
using System.Linq;
using KBEngine;
using UnityEngine;
using Xunit;

// Matchmaking, battle and settlement, and the battle rules they rest on.
public class BattleTests
{
    [Fact]
    public void RankedQueueShowsTheClockCancelLeavesItAndAMatchLoadsTheBattle()
    {
        Play.Start();
        // While the ranked queue runs, a click on the casual button must leave the room type at
        // Segment, so the second request is ignored.
        string shown = Play.Run("click Match_Segment", "wait 1.2", "click Match_Leisure", "show");
        Assert.Contains("CountDownText: 00:01", shown);
        Assert.Equal(RoomType.Segment, CombatData.roomType);
        // After Cancel the game is back in the lobby and the queue clock is gone.
        shown = Play.Run("click Cancel", "wait 5", "show");
        Assert.Contains("scene MainScenes", shown);
        Assert.DoesNotContain("CountDownText", shown);
        shown = Play.Run("click Match_Leisure", "wait 3.5", "show");
        Assert.Equal(RoomType.Leisure, CombatData.roomType);
        Assert.Contains("scene BattleScenes", shown);
        Assert.Contains("MyImageName: " + AccountInfo.name, shown);
        Assert.Contains("EnemyImageName: 小鱼儿", shown);
    }

    [Fact]
    public void TappedHeroWalksToTheEnemyAndFightsUntilItsTeamIsWiped()
    {
        // Each opponent fields hero 11 alone, under the key n0.
        Start(theirs: 11);
        // The enemy has no health bar; it is hit and dies all the same.
        HeroTotal.instance.heros[11].GetComponent<HeroCommon>().sliderUIPrefab = null;
        // The first tap selects the player's hero at x -3 in the row at z -15, and the second
        // sends it to the far end at z 15.
        Play.Run("click Match_Leisure", "wait 6", "tap -3 -15", "tap 0 15", "wait 7");
        // xiaohuanniujuren (third from the left) went up the field; the others stayed.
        HeroCommon enemy = Heroes(Team.BlueTeam).Single();
        Assert.True(enemy.hp < enemy.hpTotal);
        // The moved hero crossed the middle of the field, while the one at index 0 is still at its
        // starting z of -15.
        Assert.True(Heroes(Team.RedTeam)[2].transform.position.z > 0);
        Assert.Equal(-15f, Heroes(Team.RedTeam)[0].transform.position.z);
        string shown = Play.Run("wait 6", "show");
        // Dead heroes leave GameManager.heroDic, so an empty list means the blue side was wiped.
        Assert.Empty(Heroes(Team.BlueTeam));
        Assert.Contains("WinTitle: 胜利", shown);
        Assert.DoesNotContain("FailTitle", shown);
    }

    [Fact]
    public void WinPanelShowsCoinsWeekAndStreakThenTheLobbyShowsTheNewValues()
    {
        Start(theirs: 11);
        Play.Run("click Match_Segment", "wait 6");
        // The single enemy dies, which ends the ranked match as a win.
        Kill(Team.BlueTeam, 1);
        string shown = Play.Run("wait 2.5", "show");
        Assert.Contains("WinGold: 100", shown);
        Assert.Contains("WinReward: 当周最高奖励  100/1500", shown);
        Assert.Contains("WinLevel: 1", shown);
        Assert.Contains("WinStreak0: <streak>", shown);
        Assert.DoesNotContain("WinStreak1:", shown);
        // The lobby gold of 1600 is the starting 1500 (the same account has 500 left after a
        // 1000-coin hero in the purchase test) plus the 100 just won. One win in one game gives
        // 100.0%.
        shown = Play.Run("click WinDefine", "wait 1", "click PlayInfoButton", "show");
        Assert.Contains("scene MainScenes", shown);
        Assert.Contains("Gold: 1600", shown);
        Assert.Contains("Streak0: <streak>", shown);
        Assert.Contains("InfoTotal: 1", shown);
        Assert.Contains("InfoWinRate: 100.0%", shown);
        Assert.Contains("InfoBestStreak: 1", shown);
    }

    [Fact]
    public void AWipedSideDecidesTheResultAndOnlyAGapOfFiveIsAFlawlessWin()
    {
        // Start with no arguments keeps the default legions on both sides.
        Start();
        Play.Run("click Match_Leisure", "wait 6");
        Kill(Team.RedTeam, 2);
        Kill(Team.BlueTeam, 7);
        string shown = Play.Run("wait 2", "show");
        // Seven blue deaths against two red ones leave a gap of 5 (7 − 2): vd and winOver are both
        // set and the panel shows 150 gold.
        Assert.True(CombatData.vd);
        Assert.True(CombatData.winOver);
        Assert.Contains("WinGold: 150", shown);

        Play.Run("click WinDefine", "wait 1", "click Match_Leisure", "wait 6");
        Kill(Team.RedTeam, 1);
        Kill(Team.BlueTeam, 7);
        // A gap of 6 (7 − 1) is still a win, but winOver stays false and the gold falls to 100.
        Assert.False(CombatData.winOver);
        Assert.Contains("WinGold: 100", Play.Run("wait 2", "show"));

        Play.Run("click WinDefine", "wait 1", "click Match_Leisure", "wait 6");
        Kill(Team.BlueTeam, 2);
        Kill(Team.RedTeam, 7);
        shown = Play.Run("wait 2", "show");
        // When the red side is wiped the result is a loss, and the fail panel shows 30 gold.
        Assert.False(CombatData.vd);
        Assert.False(CombatData.winOver);
        Assert.Contains("FailTitle: 失败", shown);
        Assert.Contains("FailGold: 30", shown);
        Assert.DoesNotContain("WinTitle", shown);
    }

    [Fact]
    public void StunFrostKnockBackAndHoldStopAHeroForTheirTime()
    {
        // The player fields one hero 2 and each opponent fields four, so blue[0] to blue[3] exist
        // below.
        Start(mine: new[] { 2 }, theirs: new[] { 2, 2, 2, 2 });
        Play.Run("click Match_Leisure", "wait 6");
        // From here on only Steps advances frames.
        LockStepManager.Instance.enabled = false;
        List<HeroCommon> blue = Heroes(Team.BlueTeam);
        // The first two blue heroes are ordered from their row at z 15 toward z 3.
        foreach (HeroCommon h in blue.Take(2))
            h.MoveCommand(new Vector3(h.transform.position.x, 0, 3));
        blue[0].ByEffect(0, AttackEffect.Dizziness);
        blue[1].ByEffect(0, AttackEffect.Frost);
        // After 32 frames neither has moved, and the frozen hero wears the bingdong material.
        Steps(32);
        Assert.Equal(15f, blue[0].transform.position.z);
        Assert.Equal(15f, blue[1].transform.position.z);
        Assert.Contains("bingdong", Materials(blue[1]));
        Steps(4);
        // Between 32 and 36 frames the frost ends: the hero walks on and the material is gone.
        Assert.True(blue[1].transform.position.z < 15);
        Assert.DoesNotContain("bingdong", Materials(blue[1]));
        Steps(13);
        // The stun outlasts the frost. It still holds at 49 frames and is over by 53.
        Assert.Equal(15f, blue[0].transform.position.z);
        Steps(4);
        Assert.True(blue[0].transform.position.z < 15);

        // The knock-back pushes along the hero's forward, which is set to +z here. At 15 + 9 to 15
        // + 13 the hero is pushed outward, away from the field.
        blue[2].forward = Vector3.forward;
        blue[2].ByEffect(0, AttackEffect.Repel);
        Steps(6);
        float pushed = blue[2].transform.position.z - 15;
        Assert.InRange(pushed, 9, 13);
        Steps(10);
        // Ten more frames leave it where the push put it, to 3 decimals, so the push stops and the
        // hero does not walk back.
        Assert.Equal(pushed, blue[2].transform.position.z - 15, 3);

        HeroCommon held = blue[3];
        held.MoveCommand(new Vector3(held.transform.position.x, 0, 3));
        for (int i = 0; i < 20; i++)
        {
            // The hold is renewed every frame for 20 frames, and the hero does not move meanwhile.
            held.ByEffect(0, AttackEffect.Set);
            Steps(1);
        }
        Assert.Equal(15f, held.transform.position.z);
        Steps(3);
        // Within 3 frames of the last renewal it moves again.
        Assert.True(held.transform.position.z < 15);
    }

    [Fact]
    public void ShellsAndBulletsHitTheEnemyInTheirPathAndEndPastTheirRange()
    {
        // Heroes 5 and 6 are the two gunners that Fire knows: it reads a shell prefab from one and
        // a bullet prefab from the other.
        Start(mine: new[] { 5, 6 }, theirs: new[] { 2, 2 });
        Play.Run("click Match_Leisure", "wait 6");
        LockStepManager.Instance.enabled = false;
        // Clearing both delegates drops every handler registered so far. Only what is registered
        // after this point runs during Steps below.
        LockStepManager.eventUpdate = null;
        LockStepManager.InterpolationUpdate = null;
        List<HeroCommon> red = Heroes(Team.RedTeam), blue = Heroes(Team.BlueTeam);
        // blue[0] stands 6 units ahead of the launch point (0, 1, -14) along +z. blue[1] is 1.5
        // off that line to the side.
        blue[0].transform.position = new Vector3(0, 0, -8);
        blue[1].transform.position = new Vector3(1.5f, 0, -11);
        foreach (HeroCommon gun in red)
        {
            GameObject hit = Fire(gun, Vector3.forward), miss = Fire(gun, new Vector3(-1, 0, 0));
            // Frames to cover attackDistance at speed units per second with 0.06 s frames, minus
            // one. For example, 10 / 20 / 0.06 − 1 ≈ 7.33, which Steps runs as 8 frames.
            Steps(gun.attackDistance / Speed(hit) / 0.06f - 1);
            // Exactly one hit of gun.attack landed on blue[0], and none on blue[1].
            Assert.Equal(gun.attack, blue[0].hpTotal - blue[0].hp);
            Assert.Equal(blue[1].hpTotal, blue[1].hp);
            Assert.False(Flying(hit));
            // The shell's explosion is heard after it is gone.
            if (gun is leifengpaoshou)
                Assert.True(hit.GetComponent<AudioSource>().isPlaying);
            // The miss is still in the air one frame short of its range, and 3 more frames end it.
            Assert.True(Flying(miss));
            Steps(3);
            Assert.False(Flying(miss));
            // It ends between attackDistance and attackDistance + 0.7 from where it was launched.
            Assert.InRange(Vector3.Distance(miss.transform.position, new Vector3(0, 1, -14)), gun.attackDistance, gun.attackDistance + 0.7f);
            // Restoring health lets the next gun's damage be measured from full.
            blue[0].hp = blue[0].hpTotal;
        }
    }

    [Fact]
    public void TapsSelectThenMoveAndTapsInTheIntroOrWithNothingSelectedDoNothing()
    {
        Start(theirs: 2);
        // The taps fall during the 3.5 s wait, while the battle intro still shows, and none of
        // them moves a hero.
        Play.Run("click Match_Leisure", "wait 3.5", "tap -3 -15", "tap -3 -8", "wait 3");
        List<HeroCommon> red = Heroes(Team.RedTeam);
        Assert.All(red, h => Assert.Equal(-15f, h.transform.position.z));
        // A ground tap with nothing selected moves nobody.
        Play.Run("tap -9 -8", "wait 1");
        Assert.All(red, h => Assert.Equal(-15f, h.transform.position.z));
        // Tapping a hero selects it, and its aperture ring shows.
        Play.Run("tap -9 -15", "wait 0.2");
        Assert.True(red[0].aperture.activeSelf);
        // Tapping another hero moves the selection to it.
        Play.Run("tap -3 -15", "wait 0.2");
        Assert.False(red[0].aperture.activeSelf);
        Assert.True(red[2].aperture.activeSelf);
        // A ground tap sends the selected hero there and clears the selection.
        Play.Run("tap -3 -8", "wait 3");
        Assert.False(red[2].aperture.activeSelf);
        Assert.Equal(-15f, red[0].transform.position.z);
        Assert.InRange(red[2].transform.position.z, -9, -7);
        // With the selection cleared, a further ground tap moves nothing.
        Play.Run("tap -3 0", "wait 2");
        Assert.InRange(red[2].transform.position.z, -9, -7);
    }

    [Fact]
    public void ASlowDeviceShowsTheLowFrameNote()
    {
        Start(theirs: 2);
        Assert.DoesNotContain("NoteText", Play.Run("click Match_Leisure", "wait 8", "show"));
        // Time.deltaTime is settable here. A 0.1 s frame brings up the low frame rate note within
        // 2 s.
        Time.deltaTime = 0.1f;
        Assert.Contains("NoteText: 网络/帧率过低", Play.Run("wait 2", "show"));
    }

    [Fact]
    public void TheMarkPlaysItsSound()
    {
        Start(theirs: 2);
        Assert.DoesNotContain("sound: laud", Play.Run("click Match_Leisure", "wait 6", "show"));
        // The laud sound plays only once Mark is clicked.
        Assert.Contains("sound: laud", Play.Run("click Mark", "show"));
    }

    [Fact]
    public void TheGrabHandGoesOutOnAttackDragsTheEnemyBackAndIsPutAway()
    {
        // Hero 8 is the grab hero, matched against one hero 2.
        Start(mine: new[] { 8 }, theirs: new[] { 2 });
        Play.Run("click Match_Leisure", "wait 6");
        LockStepManager.Instance.enabled = false;
        layintongzi grab = (layintongzi)Heroes(Team.RedTeam).Single();
        HeroCommon enemy = Heroes(Team.BlueTeam).Single();
        // It stands still, so only the hand moves it.
        enemy.speed = 0;
        // Two rounds check that the hand, once put away, comes out again on the next attack.
        for (int attack = 0; attack < 2; attack++)
        {
            // Each round starts with the enemy 7 units down the field from the origin.
            enemy.transform.position = new Vector3(0, 0, -7);
            int hp = enemy.hp, wait = 0, away = 0;
            // Waits up to 100 frames for the hand to appear.
            while (!grab.shou.gameObject.activeSelf && wait++ < 100)
                Steps(1);
            float before = Vector3.Distance(enemy.transform.position, grab.transform.position);
            // Not held before the grab lands, a third of a second in.
            Steps(4);
            // Animator speed 1 means the enemy is not held yet.
            Assert.Equal(1f, enemy.GetComponent<Animator>().speed);
            while (grab.shou.gameObject.activeSelf && away++ < 100)
                Steps(1);
            // The hand is put away within 1 to 20 frames. By then the enemy has been pulled more
            // than 0.5 closer and has lost health.
            Assert.InRange(away, 1, 20);
            Assert.True(Vector3.Distance(enemy.transform.position, grab.transform.position) < before - 0.5f);
            Assert.True(enemy.hp < hp);
        }
    }

    [Fact]
    public void RankedResultsStepTheStreakAndLevel()
    {
        Play.Start();
        // Level 2 with a streak of 4, set on both the server record and the client.
        SetRank(2, 4);
        string shown = RankedBattle(Team.BlueTeam);
        // A win at streak 4 moves up to level 3 with the streak back at 0, so no streak icon
        // shows.
        Assert.Contains("WinLevel: 3", shown);
        Assert.DoesNotContain("WinStreak0:", shown);
        shown = Play.Run("click WinDefine", "wait 1", "show");
        Assert.Contains("Level: 3", shown);
        Assert.DoesNotContain("Streak0:", shown);

        shown = RankedBattle(Team.RedTeam);
        // A loss at level 3 with streak 0 drops to level 2 with the streak at 4. The icons run
        // from index 0 to 3.
        Assert.Contains("FailLevel: 2", shown);
        Assert.Contains("FailStreak3: <streak>", shown);
        Assert.DoesNotContain("FailStreak4:", shown);
        shown = Play.Run("click FailDefine", "wait 1", "show");
        Assert.Contains("Level: 2", shown);
        Assert.Contains("Streak3: <streak>", shown);

        // At level 1 with no streak, a loss changes nothing, on the panel or in AccountInfo.
        SetRank(1, 0);
        shown = RankedBattle(Team.RedTeam);
        Assert.Contains("FailLevel: 1", shown);
        Assert.DoesNotContain("FailStreak0:", shown);
        Assert.Equal(1u, AccountInfo.level);
        Assert.Equal(0, AccountInfo.winningStreak);
    }

    // A fresh game; the server-side opponents take the given legion, the player the given one.
    static void Start(int[] mine = null, params int[] theirs)
    {
        // Play.Start runs first, so these legions replace the ones the fresh start set.
        Play.Start();
        if (mine != null)
            AccountInfo.legion = mine.Select((id, i) => (id, i)).ToDictionary(p => "n" + p.i, p => (object)p.id);
        if (theirs.Length > 0)
            foreach (GameServer.Opponent o in GameServer.instance.data.opponents)
                o.legion = theirs.Select((id, i) => (id, i)).ToDictionary(p => "n" + p.i, p => p.id);
    }

    static void SetRank(uint level, byte streak)
    {
        // Single throws unless the server holds exactly one account, which is the case right after
        // Play.Start.
        GameServer.Record r = GameServer.instance.data.accounts.Single();
        // The server record and AccountInfo are set together so that client and server agree on
        // the rank.
        AccountInfo.level = r.level = level;
        AccountInfo.winningStreak = r.winningStreak = streak;
    }

    // Queues for a ranked match, wipes the given side and returns the results panel at its end.
    static string RankedBattle(Team wiped)
    {
        // Ranked queue, then 6 s for the battle to load.
        Play.Run("click Match_Segment", "wait 6");
        Kill(wiped, 7);
        // 4 s lets the result panel come up after the last death.
        return Play.Run("wait 4", "show");
    }

    static List<HeroCommon> Heroes(Team team)
    {
        // heroDic is keyed by layer index, and the Team names match the layer names. The list
        // follows heroDic's order, which the tests index into.
        return GameManager.heroDic[LayerMask.NameToLayer(team.ToString())].Select(t => t.GetComponent<HeroCommon>()).ToList();
    }

    static void Kill(Team team, int n)
    {
        // Damage equal to the current health with no effect kills each of the first n heroes.
        // Fewer are killed if the team has fewer.
        foreach (HeroCommon h in Heroes(team).Take(n))
            h.ByEffect(h.hp, AttackEffect.None);
    }

    // Lock-step frames run by hand (the loop is off): each steps the battle, then shows it.
    static void Steps(float n)
    {
        // n is a float, so the loop runs up to the next whole number: 7.33 runs 8 frames and 32
        // runs 32.
        for (int i = 0; i < n; i++)
        {
            // Either delegate may be null, as the projectile test sets both to null.
            LockStepManager.eventUpdate?.Invoke();
            LockStepManager.InterpolationUpdate?.Invoke(1);
        }
    }

    static string Materials(HeroCommon h)
    {
        // Null material slots are skipped, and the names are joined with commas so Contains can
        // look for one material.
        return string.Join(",", h.GetComponentInChildren<SkinnedMeshRenderer>().materials.Where(m => m != null).Select(m => m.name));
    }

    // The hero's projectile, launched at (0, 1, -14) the given way.
    static GameObject Fire(HeroCommon gun, Vector3 way)
    {
        // Any hero other than the two gunners fails the cast.
        GameObject prefab = gun is leifengpaoshou p ? p.shells : ((xiandanjijia)gun).bullet;
        // LookRotation points the projectile along the given way.
        GameObject go = Object.Instantiate(prefab, new Vector3(0, 1, -14), Quaternion.LookRotation(way));
        // Initialize ties the projectile to its gun, and the damage assertion compares against
        // that gun's attack.
        go.GetComponent<Arms>().Initialize(gun);
        return go;
    }

    static float Speed(GameObject arm)
    {
        // A missing shells component falls back to the bullet component, which must then exist.
        return arm.GetComponent<shells>()?.speed ?? arm.GetComponent<bullet>().speed;
    }

    static bool Flying(GameObject arm)
    {
        // A projectile counts as flying only while it is active and its mesh is visible. The shell
        // hides its mesh but stays active while its explosion sound plays.
        return arm.activeSelf && arm.GetComponent<MeshRenderer>().enabled;
    }
}
