using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Drives the start (example/) in this process, as a user types to it, and catches what it prints.
/// </summary>
public static class Play
{
    static int runs;
    public static string Dir;

    /// <summary>Starts the game on a fresh data folder (or the given one) and lets the login finish.</summary>
    public static string Start(string dir = null)
    {
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + "-" + runs++);
        Time.deltaTime = 1f / 60;
        AccountInfo.head = AccountInfo.body = null;
        AccountInfo.status = 0;
        AccountInfo.guide = false;
        CombatData.isSendSuccess = false;
        CombatData.timer = 0;
        QualitySettings.shadows = ShadowQuality.All;
        KBEngine.KBEngineApp.networkAvailable = true;
        AppStore.paid = false;
        return Output(() =>
        {
            Program.Start(Dir);
            Program.Wait(3);
        });
    }

    /// <summary>Runs typed commands and returns what the game printed meanwhile.</summary>
    public static string Run(params string[] lines)
    {
        return Output(() =>
        {
            foreach (string line in lines)
                Program.Run(line);
        });
    }

    /// <summary>The code in the server's printed SMS line.</summary>
    public static string Code(string printed)
    {
        return Regex.Match(printed, "验证码 (\\d+)").Groups[1].Value;
    }

    public static string Output(Action action)
    {
        StringWriter w = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(w);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return w.ToString();
    }
}
