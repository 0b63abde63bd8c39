/*
 * Hero that jumps onto a commanded target point along a quadratic Bezier arc and attacks with six
 * quick hits. While isJump is set, EventUpdate bypasses the base class, so no status effect, state
 * or targeting runs until landing. Meanwhile noIdentify hides the hero from enemies' scans.
 */
using UnityEngine;

/// <summary>
/// 狂犬小咪蜂
/// </summary>
public class kuangquanxiaomifeng : HeroCommon
{
    public ParticleSystem jizhong;
    [Tooltip("跳跃距离")]
    public float jumpDistance = 20;
    public float totalTime = 1;

    float attack_Timer;
    bool firstAttack;
    /// <summary>
    /// 是否跳跃
    /// </summary>
    bool isJump;
    /// <summary>
    /// 跳跃计时器
    /// </summary>
    float jumpTimer;
    /// <summary>
    /// 跳跃状态
    /// </summary>
    int jumpState;

    Vector3 p0;
    Vector3 p1;
    Vector3 p2;
    float time;
    /// <summary>
    /// Height added to the arc's middle control point; the arc's peak is half of it.
    /// </summary>
    public float g;

    Vector3 lastPoint;

    protected override void EventUpdate()
    {
        if (isDestroy)
            return;
        if (isJump)//跳跃状态就不考虑任何状态
        {
            MovePosition();
            return;
        }
        base.EventUpdate();
        if (attackEnemy)
        {
            if (attackNumber == 0)
            {
                attack_Timer = 0;
                attackNumber = 1;
            }
            attack_Timer += LockStepManager.deltaTime;
            // Six hits at about 0.083, 0.25, 0.444, 0.58, 0.72 and 0.86 seconds, at most one per
            // tick because of the else-if chain, each landing only if the target is still in
            // attack range.
            if (attack_Timer > 0.083 && attackNumber == 1)
            {
                Attack_Effect();
                attackNumber = 2;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer > 0.25f && attackNumber == 2)
            {
                Attack_Effect();
                attackNumber = 3;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer > 0.444 && attackNumber == 3)
            {
                Attack_Effect();
                attackNumber = 4;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer > 0.58 && attackNumber == 4)
            {
                Attack_Effect();
                attackNumber = 5;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer > 0.72f && attackNumber == 5)
            {
                Attack_Effect();
                attackNumber = 6;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer > 0.86f && attackNumber == 6)
            {
                Attack_Effect();
                attackNumber = 7;
                attackEnemy = false;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
        }
    }

    protected override void MovePosition()
    {
        // Only non-auto movement (a move or attack command) within jumpDistance of the point
        // starts a jump; an auto chase walks.
        if (!readyAttack && Vector3.Distance(transform.position, firstTargetPoint) < jumpDistance && !isJump)
        {
            JumpStart();
            noIdentify = true;
        }
        if (isJump)
        {
            jumpTimer += LockStepManager.deltaTime;
            // The first 0.12 seconds of the jump let the rise animation play before the body
            // moves.
            if (jumpTimer >= 0.12f)
            {
                JumpUpdate();
            }
            return;
        }
        anim.SetBool("IsMove", true);
        transform.LookAt(firstTargetPoint);
        currentPosition = transform.position;
        FDVector3 forward = Tools.Multiply(Tools.Multiply(Tools.ToFDVector(transform.forward), speed), LockStepManager.deltaTime);
        cController.Move(Tools.ToVector(forward));
        nextPosition = new Vector3(float.Parse(transform.position.x.ToString("f3")), float.Parse(transform.position.y.ToString("f3")), float.Parse(transform.position.z.ToString("f3")));
        interpolation = true;
        transform.position = currentPosition;
    }

    /// <summary>
    /// 开始跳跃
    /// </summary>
    private void JumpStart()
    {
        jumpTimer = 0;
        anim.SetTrigger("Jump_rise");
        isJump = true;
        time = 0;
        p0 = transform.position;
        // Control point halfway along the line to the target, raised by g: from (0,0,0) to
        // (10,0,0) with g = 5 it is (5,5,0).
        p1 = (Vector3.Distance(transform.position, firstTargetPoint) / 2) * ((firstTargetPoint - transform.position).normalized) + transform.position + new Vector3(0, g, 0);
        p2 = firstTargetPoint;
        transform.LookAt(firstTargetPoint);
        // Set to a point the hero should not be at, so the first JumpUpdate takes the arc branch.
        lastPoint = new Vector3(-1, -1, -1);
        sourceEffect.SpecialSourceEffect();
    }

    private void JumpUpdate()
    {
        // If the position has not changed since the last call, the hero leaves the arc and moves
        // forward at 10 and down at 30 units per second; lastPoint becomes nextPosition, so this
        // repeats whenever the hero ends exactly there.
        if (lastPoint == transform.position)
        {
            MoveLerp((transform.forward * 10 + new Vector3(0, -1, 0) * 30) * LockStepManager.deltaTime);
            lastPoint = nextPosition;
        }
        else
        {
            lastPoint = transform.position;
            time += LockStepManager.deltaTime;
            // t runs from 0 to 1 over totalTime seconds, and a, b and c are the Bezier weights.
            // With the points above at t = 0.5, 0.25·p0 + 0.5·p1 + 0.25·p2 = (5,2.5,0), and the
            // move is that point minus the current position.
            float t = time / totalTime;
            t = Mathf.Clamp(t, 0.0f, 1.0f);
            float a = (1.0f - t) * (1.0f - t);

            float b = 2.0f * t * (1.0f - t);
            float c = t * t;
            Vector3 forward = a * p0 + b * p1 + c * p2 - transform.position;
            MoveLerp(forward);
        }
        // On landing the height is clamped to 0, the hero becomes targetable again, and it returns
        // to Auto without a target.
        if (nextPosition.y <= 0)
        {
            noIdentify = false;
            nextPosition = new Vector3(nextPosition.x, 0, nextPosition.z);
            anim.SetTrigger("Jump_down");
            isJump = false;
            firstAttackTarget = null;
            state = State.Auto;
        }
    }
}
