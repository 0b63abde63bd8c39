/*
 * Melee hero whose single hit, 0.375 seconds into the attack, gives its own facing to the target
 * and applies Repel with its attack damage, so the target is pushed the way this hero faces.
 */
using UnityEngine;

/// <summary>
/// 冲锋小和尚
/// </summary>
public class chongfengxiaoheshang : HeroCommon
{
    private CharacterController enemyController;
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
                attackNumber = 1;
                attack_Timer = 0;
            }
            else if (attack_Timer >= 0.375f && attackNumber == 1)
            {
                attackNumber = 2;
                Promote();
                attackEnemy = false;
            }
        }
    }

    /// <summary>
    /// 冲锋敌人
    /// </summary>
    private void Promote()
    {
        if (firstAttackTarget == null)
        {
            attackEnemy = false;
            return;
        }

        // This must come before Attack_Effect, because the target's Repel_Show reads forward on
        // its later ticks.
        firstAttackTarget.GetComponent<HeroCommon>().forward = transform.forward;
        sourceEffect.AttackSourceEffect();
        Attack_Effect(AttackEffect.Repel);
    }
}
