/*
 * Holds the logged-in account's profile and match data in static fields that any scene can read.
 * The login flow fills id, name, level, winningStreak, coins, gem, phoneNumber and legion. ids
 * lists the players' ids in team order for match setup.
 */
using System.Collections.Generic;

public class AccountInfo
{
    public static string id = null;
    public static string name;
    public static uint level;
    public static byte winningStreak;
    public static uint coins;
    public static uint gem;
    public static uint wins;
    public static uint completeWins;
    public static ushort highestWinningStreak;
    public static ushort currentWinningStreak;
    public static uint totalScreen;
    public static Dictionary<string, object> legion;
    public static List<object> heros;
    public static string phoneNumber;
    public static bool guide;
    public static int[] ids;
    public static Dictionary<string, object> enemyInfo;
    public static Dictionary<string, object> enemyLegion;
    public static int status;
    public static string body;
    public static string head;
}
