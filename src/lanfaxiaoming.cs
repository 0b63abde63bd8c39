/*
 * Hero whose attack deals two hits, after more than 0.16 and 0.33 seconds, each landing only if
 * the target is still in attack range and each playing jizhong and the attack sound; attackEnemy
 * clears after the second.
 */
using UnityEngine;

/// <summary>
/// 蓝法小明
/// </summary>
public class lanfaxiaoming : HeroCommon
{
    public ParticleSystem jizhong;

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
                attack_Timer = 0;
                attackNumber = 1;
            }
            if (attack_Timer > 0.16f && attackNumber == 1)
            {
                Attack_Effect();
                attackNumber = 2;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer > 0.33f && attackNumber == 2)
            {
                Attack_Effect();
                attackNumber = 3;
                attackEnemy = false;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
        }
    }
}
