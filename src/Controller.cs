using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's side of the battle. It spawns the legion's heroes as its children on its team's
/// layer; the local one sends each press of the screen as a ray through LockStepManager, and every
/// client applies the ray in RecieveInput on the same lock-step frame.
/// </summary>
public class Controller : MonoBehaviour
{
    [HideInInspector]
    public Team team;
    [HideInInspector]
    public bool isLocal;
    [HideInInspector]
    public int index;
    [Tooltip("英雄间距")]
    public float spacing = 3;
    [Tooltip("离场地中心的距离")]
    public float distance = 15;
    [Tooltip("点中英雄的半径")]
    public float pickRadius = 1.5f;

    int layer;
    int enemyLayer;
    HeroCommon selected;

    void Start()
    {
        layer = LayerMask.NameToLayer(team.ToString());
        enemyLayer = LayerMask.NameToLayer((team == Team.RedTeam ? Team.BlueTeam : Team.RedTeam).ToString());
        // The local legion is the account's own; the other side's came with onEnterRoom. Slots are
        // "n0" to "n6", each a hero id indexing HeroTotal.heros.
        Dictionary<string, object> legion = isLocal ? AccountInfo.legion : AccountInfo.enemyLegion;
        // Red stands at the near end facing up the field and blue at the far end facing down, so
        // the two lines start out of identify range.
        float z = team == Team.RedTeam ? -distance : distance;
        for (int i = 0; i < legion.Count; i++)
        {
            GameObject hero = Instantiate(HeroTotal.instance.heros[(int)legion["n" + i]], new Vector3((i - (legion.Count - 1) / 2f) * spacing, 0, z), Quaternion.Euler(0, team == Team.RedTeam ? 0 : 180, 0));
            hero.transform.parent = transform;
            hero.layer = layer;
            HeroCommon heroCommon = hero.GetComponent<HeroCommon>();
            heroCommon.enemyLayer = enemyLayer;
            heroCommon.isLocal = isLocal;
            heroCommon.index = i;
            GameManager.heroDic[layer].Add(hero.transform);
        }
        if (team == Team.RedTeam)
            CombatData.redRemiainingNumber = legion.Count;
        else
            CombatData.blueRemiainingNumber = legion.Count;
    }

    void Update()
    {
        if (isLocal && Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            LockStepManager.Instance.AddAction(Tools.ToString(ray.origin, ray.direction));
        }
    }

    /// <summary>
    /// A press on one of its heroes selects it, turning the previous one's ring off; with a hero
    /// selected, a press on an enemy attacks it and a press elsewhere moves there, and the order
    /// ends the selection.
    /// </summary>
    public void RecieveInput(string input)
    {
        Vector3[] ray = Tools.ToVectors(input);
        Vector3 point = ray[0] - ray[1] * (ray[0].y / ray[1].y);
        Transform own = HeroAt(layer, point);
        Transform enemy = HeroAt(enemyLayer, point);
        if (own != null)
        {
            if (selected != null)
                selected.aperture.SetActive(false);
            selected = own.GetComponent<HeroCommon>();
            selected.SelectedState();
            return;
        }
        if (selected == null)
            return;
        if (enemy != null)
            selected.AttackCommand(enemy);
        else
            selected.MoveCommand(new Vector3(point.x, 0, point.z));
        selected = null;
    }

    Transform HeroAt(int heroLayer, Vector3 point)
    {
        foreach (Transform hero in GameManager.heroDic[heroLayer])
        {
            if (Vector3.Distance(new Vector3(hero.position.x, 0, hero.position.z), new Vector3(point.x, 0, point.z)) < pickRadius)
                return hero;
        }
        return null;
    }

    /// <summary>
    /// Called by a hero of this side as it dies.
    /// </summary>
    public void JudgmentofVictory()
    {
        CombatData.NumberLess(team, isLocal);
    }
}
