/*
 * Hero that spawns one shells object at muzzle on the first tick after each attack starts, passing
 * itself to that object's Initialize and playing the attack sound.
 */
using UnityEngine;

/// <summary>
/// 雷风炮手
/// </summary>
public class leifengpaoshou : HeroCommon
{
    [Tooltip("炮弹")]
    public GameObject shells;
    [Tooltip("炮口")]
    public Transform muzzle;

    float attack_Timer;

    protected override void EventUpdate()
    {
        if (isDestroy)
            return;
        base.EventUpdate();
        if (attackEnemy)
        {
            attack_Timer += LockStepManager.deltaTime;
            if (attackNumber == 0)
            {
                // attackNumber returns to 0 only when AttackEnemy starts the next attack, so each
                // attack fires once.
                attackNumber = 1;
                attack_Timer = 0;
                GameObject go = Instantiate(shells, muzzle.position, muzzle.rotation);
                go.GetComponent<shells>().Initialize(this);
                sourceEffect.AttackSourceEffect();
            }
        }
    }
}
