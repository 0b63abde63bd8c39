using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle-wide lookups shared by heroes and projectiles: the controllers in seat order and, for
/// each team layer, that team's living hero transforms. Made fresh when a battle scene wakes.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static List<Controller> controllers;
    public static Dictionary<int, List<Transform>> heroDic;

    void Awake()
    {
        controllers = new List<Controller>();
        heroDic = new Dictionary<int, List<Transform>>();
        heroDic[LayerMask.NameToLayer(Team.RedTeam.ToString())] = new List<Transform>();
        heroDic[LayerMask.NameToLayer(Team.BlueTeam.ToString())] = new List<Transform>();
    }
}
