/*
 * Hero whose auto chase is replaced by a charged dash. When AutoAttackRange chases with the
 * cooldown ready, MovePosition locks the aim point and starts the Special animation. ReadyAttack
 * then waits readyTime seconds and dashes, and the overridden AttackEnemy starts the hit, which
 * lands 0.06 seconds later. Commanded moves walk normally and cancel a pending dash.
 */
using UnityEngine;

/// <summary>
/// 蛋蛋刀
/// </summary>
public class dandao : HeroCommon
{
    public float readyTime = 2;

    float attack_Timer;
    /// <summary>
    /// 准备攻击
    /// </summary>
    bool isReadyAttack;
    /// <summary>
    /// 特技计时器
    /// </summary>
    float time;
    /// <summary>
    /// 特技前准备点
    /// </summary>
    Vector3 readyAttackPoint;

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
            else if (attackNumber == 1 && attack_Timer > 0.06f)
            {
                attackEnemy = false;
                Attack_Effect();
                attackNumber = 2;
            }
        }
        if (isReadyAttack)
        {
            ReadyAttack();
        }
    }

    protected override void MovePosition()
    {
        // Not an auto chase, so this is an ordinary interpolated step built the same way as
        // MoveLerp, and any pending dash is cancelled.
        if (!readyAttack)
        {
            isReadyAttack = false;
            anim.SetBool("Special", false);
            anim.SetBool("IsMove", true);
            transform.LookAt(firstTargetPoint);
            currentPosition = transform.position;
            FDVector3 forward = Tools.Multiply(Tools.Multiply(Tools.ToFDVector(transform.forward), speed), LockStepManager.deltaTime);
            cController.Move(Tools.ToVector(forward));
            nextPosition = new Vector3(float.Parse(transform.position.x.ToString("f3")), float.Parse(transform.position.y.ToString("f3")), float.Parse(transform.position.z.ToString("f3")));
            interpolation = true;
            transform.position = currentPosition;
        }
        else if (Vector3.Distance(transform.position, firstTargetPoint) < identifyDistance && !isReadyAttack)
        {
            // Happens once per charge while isReadyAttack is false; the target point is locked
            // here, and the hero does not move while it charges.
            transform.LookAt(firstTargetPoint);
            readyAttackPoint = firstTargetPoint;
            time = 0;
            anim.SetBool("Special", true);
            isReadyAttack = true;
        }
    }

    /// <summary>
    /// 特情准备
    /// </summary>
    private void ReadyAttack()
    {
        time += LockStepManager.deltaTime;
        if (time < readyTime)
            return;
        // The dash length is the distance to the current target point, but its direction is the
        // locked point. From (0,0,0), with the target now at (0,0,5) and the locked point at
        // (3,0,4), the hero moves 5 units toward (3,0,4) and ends there.
        float f = Vector3.Distance(transform.position, firstTargetPoint);
        transform.LookAt(readyAttackPoint);
        FDVector3 forward = Tools.Multiply(Tools.ToFDVector(transform.forward), f);
        cController.Move(Tools.ToVector(forward));
        // The dash is applied directly, rounded to three decimals, with no interpolation.
        transform.position = new Vector3(float.Parse(transform.position.x.ToString("f3")), float.Parse(transform.position.y.ToString("f3")), float.Parse(transform.position.z.ToString("f3")));
        anim.SetBool("Special", false);
        sourceEffect.SpecialSourceEffect();
        AttackEnemy();
    }

    protected override void AttackEnemy()
    {
        if (interval_Timer < interval)
        {
            // Faces the locked point rather than firstTargetPoint.
            transform.LookAt(readyAttackPoint);
            MoveAnimStop();
        }
        else
        {
            isReadyAttack = false;
            attackEnemy = true;
            transform.LookAt(readyAttackPoint);
            attackNumber = 0;
            interval_Timer = 0;
            anim.Play("Attack");
        }
    }
}
