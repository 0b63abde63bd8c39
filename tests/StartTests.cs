/*
 * Tests launch, login, disconnect and quit by driving the game through Play and asserting on
 * captured console text and static game state. Each test calls Play.Start on a fresh folder, and
 * restarts pass Play.Dir so the same saved data is reused.
 */
using System.IO;
using KBEngine;
using UnityEngine;
using Xunit;

// Launch and login, disconnect, quit.
public class StartTests
{
    [Fact]
    public void NewDeviceMakesItsAccountAndOpensTheLobby()
    {
        string printed = Play.Start();
        // A fresh folder has no account for the device, so the missing-account message is printed
        // before one is made.
        Assert.Contains("账号不存在", printed);
        string shown = Play.Run("show");
        Assert.Contains("scene MainScenes", shown);
        Assert.Contains("NickName: 游客", shown);
        Assert.Contains("Level: 1", shown);
        Assert.Equal(1u, AccountInfo.level);
        // Exactly one legion entry must have value 0, and its key must be "n0".
        Assert.Equal("n0", Assert.Single(AccountInfo.legion, p => (int)p.Value == 0).Key);
    }

    [Fact]
    public void KnownDeviceLogsStraightIn()
    {
        Play.Start();
        string name = AccountInfo.name;
        string printed = Play.Start(Play.Dir);
        Assert.DoesNotContain("账号不存在", printed);
        Assert.Equal(name, AccountInfo.name);
        // Logging in again reuses the device account, so the server still holds just one.
        Assert.Single(GameServer.instance.data.accounts);
    }

    [Fact]
    public void FailedPhoneLoginFallsBackToTheDevice()
    {
        Play.Start();
        string name = AccountInfo.name;
        // This phone number has no account, so phone login fails and the device account is used
        // instead.
        PlayerPrefs.SetString("phoneNumber", "13900000000");
        string printed = Play.Start(Play.Dir);
        Assert.Contains("账号不存在", printed);
        Assert.Contains("scene MainScenes", Play.Run("show"));
        Assert.Equal(name, AccountInfo.name);
    }

    [Fact]
    public void ServerVersionUnlikeTheClientsShowsTheWarning()
    {
        Play.Start();
        string file = Path.Combine(Play.Dir, "gameserver.json");
        // Makes the saved serverVersion differ from the client's 1.0.0, so after the restart the
        // game stays on StartScenes.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"serverVersion\": \"1.0.0\"", "\"serverVersion\": \"2.0.0\""));
        Play.Start(Play.Dir);
        string shown = Play.Run("wait 3", "show");
        Assert.Contains("scene StartScenes", shown);
        Assert.Contains("客户端版本不匹配", shown);
    }

    [Fact]
    public void DisconnectRetriesUntilTheNetworkIsBackThenReconnectStartsOver()
    {
        Play.Start();
        string printed = Play.Run("network off", "wait 7");
        Assert.Contains("Disconnected", Play.Run("show"));
        // Splitting on the marker yields one more piece than it has matches, so this expects
        // exactly three failed relogins within the 7 seconds.
        Assert.Equal(3, printed.Split("onReloginBaseappFailed").Length - 1);
        printed = Play.Run("network on", "wait 3");
        Assert.Contains("重连成功", printed);
        Assert.DoesNotContain("onReloginBaseappFailed", Play.Run("wait 7"));
        Play.Run("click Reconnect", "wait 3");
        Assert.Contains("scene MainScenes", Play.Run("show"));
        Assert.DoesNotContain("Disconnected", Play.Run("show"));
    }

    [Fact]
    public void TwoEscapesWithinAFifthOfASecondQuit()
    {
        Play.Start();
        // The second press comes 0.3 s after the first, outside the 0.2 s window, so the game does
        // not quit; the next press follows with no wait.
        Play.Run("key Escape", "wait 0.3", "key Escape");
        Assert.False(Engine.quit);
        Assert.Contains("quit", Play.Run("key Escape"));
        Assert.True(Engine.quit);
    }
}
