/*
 * Hero that grabs its target and holds it. The first hit, at 0.333 seconds, deals damage with Set;
 * Set is then reapplied with no damage on every tick until setTime seconds from the attack start.
 * Because Set lasts only one tick on the target, this keeps it frozen throughout. While in Move
 * state, the attack animation bools are cleared and the sequence is skipped.
 */
using UnityEngine;

/// <summary>
/// 拉尹桐子
/// </summary>
public class layintongzi : HeroCommon
{
    public Transform shou;
    [Tooltip("骨骼手位置")]
    public Transform shouPoint;
    public float setTime = 3;

    float attack_Timer;
    bool isStop;

    protected override void EventUpdate()
    {
        if (isDestroy)
            return;
        base.EventUpdate();
        if (state == State.Move)
        {
            anim.SetBool("Attack_1", false);
            anim.SetBool("Attack_2", false);
            return;
        }
        if (attackEnemy)
        {
            attack_Timer += LockStepManager.deltaTime;
            if (attackNumber == 0)
            {
                //第一次攻击开始后
                attackNumber = 1;
                attack_Timer = 0;
                anim.SetBool("Attack_2", false);
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer >= 0.333f && attackNumber == 1)
            {
                //攻击动画播放到大约1/3后，开始结束第一次攻击
                attackNumber = 2;
                AttackSourcePlay();
                Attack_Effect(AttackEffect.Set);
            }
            else if (attackNumber == 2)
            {
                // Reapplied with 0 damage on each tick; the hold ends early if the target leaves
                // attack range, since Attack_Effect then does nothing.
                Attack_Effect(0, AttackEffect.Set);
                if (attack_Timer >= setTime)
                {
                    attackEnemy = false;
                    anim.SetBool("Attack_1", false);
                    anim.SetBool("Attack_2", true);
                }
            }
        }
    }

    protected override void AttackEnemy()
    {
        anim.SetBool("IsMove", false);
        // Unlike the base version, the cooldown is waited out without turning toward the target.
        if (interval_Timer < interval)
        {
            return;
        }
        else
        {
            interval_Timer = 0;
            transform.LookAt(firstAttackTarget);
            anim.SetBool("Attack_1", true);
            shou.gameObject.SetActive(true);
            attackEnemy = true;
            attackNumber = 0;
        }
    }

    /// <summary>
    /// The hand is back: it is put away until the next attack sends it out.
    /// </summary>
    public override void Notice()
    {
        shou.gameObject.SetActive(false);
    }

    public void AttackSourcePlay()
    {
        sourceEffect.AttackSourceEffect();
    }
}
