/*
 * Base behaviour for a unit that is driven by LockStepManager events instead of Unity's Update:
 * Awake subscribes EventUpdate and InterpolationUpdate, and OnDestroy removes them. Each
 * EventUpdate tick first handles any running status effect (Dizziness, Frost, Repel, Set). It then
 * spends one restore tick, and only after that runs the Move, Attack or Auto state, where Auto
 * locks onto the nearest enemy from GameManager.heroDic and attacks it. Movement goes through
 * MoveLerp, which finds the next position with the CharacterController but puts the transform
 * back, so visible motion comes from InterpolationUpdate lerping between the two positions.
 * Subclasses time their hits on the attackEnemy and attackNumber fields that AttackEnemy sets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色的脚本必须挂在包含CharacterController（character controller）移动控制器的游戏物体上
/// </summary>
[RequireComponent(typeof(AudioSource))]
public abstract class HeroCommon : MonoBehaviour
{
    /// <summary>
    /// Seconds between attacks; AttackEnemy starts an attack, and AutoAttackRange starts a chase,
    /// only once interval_Timer has reached this value.
    /// </summary>
    [Tooltip("攻击间隔")]
    public float interval = 1;
    [Tooltip("总生命值")]
    public int hpTotal;
    [Tooltip("攻击力")]
    public int attack;
    /// <summary>
    /// The range-checked Attack_Effect overloads only land when the target is closer than this
    /// (strict less-than).
    /// </summary>
    [Tooltip("攻击距离")]
    public float attackDistance = 6;
    /// <summary>
    /// Auto state only locks onto enemies within this range, and Attack state hands over to Auto
    /// once the commanded target is inside it.
    /// </summary>
    [Tooltip("自动攻击距离")]
    public float identifyDistance = 8;
    [Tooltip("移动速度")]
    public float speed = 2;
    [Tooltip("血条")]
    public GameObject sliderUIPrefab;
    /// <summary>
    /// Put into the extra last material slot while Frost is active.
    /// </summary>
    [Tooltip("冰冻材质")]
    public Material bingdong;
    /// <summary>
    /// Replaced in Awake by an instance parented to this hero; SelectedState shows it and the move
    /// and attack commands hide it.
    /// </summary>
    [Tooltip("选中效果")]
    public GameObject aperture;
    [Tooltip("眩晕效果")]
    public ParticleSystem Dizziness;

    /// <summary>
    /// 敌人的图层
    /// </summary>
    [HideInInspector]
    public int enemyLayer;
    /// <summary>
    /// Used here to colour the health bar at Start and to decide whether AttackCommand flashes the
    /// target.
    /// </summary>
    [HideInInspector]
    public bool isLocal;
    [HideInInspector]
    public int hp;
    [HideInInspector]
    public int index;
    /// <summary>
    /// Set on death just before Destroy; Destroy only takes effect at the end of the frame, so
    /// subclasses check this to skip ticks and attackers check it to drop the target.
    /// </summary>
    [HideInInspector]
    public bool isDestroy;
    /// <summary>
    /// While true, other heroes' AutoAttackRange skips this hero in its scan and drops it as a
    /// target.
    /// </summary>
    [HideInInspector]
    public bool noIdentify;
    /// <summary>
    /// Direction Repel_Show pushes along; the attacker writes it before applying Repel.
    /// </summary>
    [HideInInspector]
    public Vector3 forward;

    /// <summary>
    /// 攻击特效状态
    /// </summary>
    private AttackEffect effect;
    /// <summary>
    /// 状态
    /// </summary>
    protected State state = State.Auto;
    protected CharacterController cController;
    protected Animator anim;
    /// <summary>
    /// Set only by AutoAttackRange when it chases a target with the cooldown ready, and cleared at
    /// the start of every tick, so subclass MovePosition overrides can tell an auto chase from a
    /// commanded walk.
    /// </summary>
    protected bool readyAttack;
    /// <summary>
    /// 角色头顶血条
    /// </summary>
    protected HeroSliderUI sliderUI;
    /// <summary>
    /// 音效
    /// </summary>
    protected HeroSourceEffect sourceEffect;

    /// <summary>
    /// Copy of the skinned mesh's materials plus one extra last slot, which is null unless the
    /// bingdong material is in it.
    /// </summary>
    private Material[] materials;

    /// <summary>
    /// 是否还原
    /// </summary>
    private bool restore;
    /// <summary>
    /// 攻击间隔计时器
    /// </summary>
    protected float interval_Timer;
    /// <summary>
    /// 状态持续计时器
    /// </summary>
    private float effect_Timer;
    /// <summary>
    /// 状态数
    /// </summary>
    private int effectNumber;

    /// <summary>
    /// 第一目标点
    /// </summary>
    protected Vector3 firstTargetPoint;
    /// <summary>
    /// 插值后位置
    /// </summary>
    protected Vector3 nextPosition;
    /// <summary>
    /// 插值前位置
    /// </summary>
    protected Vector3 currentPosition;
    /// <summary>
    /// 是否进行插值
    /// </summary>
    protected bool interpolation;
    /// <summary>
    /// 攻击数
    /// </summary>
    protected int attackNumber;

    /// <summary>
    /// True while an attack's hit sequence runs; AttackEnemy sets it, subclasses clear it after
    /// their last hit, and a new status effect or a move command from Auto cancels it.
    /// </summary>
    protected bool attackEnemy;

    /// <summary>
    /// Current enemy; once in Auto state it is replaced by the nearest identifiable enemy whenever
    /// the scan finds one.
    /// </summary>
    protected Transform firstAttackTarget;
    private Transform minAttackTarget;

    /// <summary>
    /// 停止检测旧向量
    /// </summary>
    private Vector3 oldVect3;
    /// <summary>
    /// 停止检测新向量
    /// </summary>
    private Vector3 newVect3;
    /// <summary>
    /// 停止计时器
    /// </summary>
    private float stop_timer;

    protected void Awake()
    {
        hp = hpTotal;
        cController = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        LockStepManager.eventUpdate += EventUpdate;
        LockStepManager.InterpolationUpdate += InterpolationUpdate;
        // Start with the cooldown already full so the first attack does not wait a whole interval.
        interval_Timer = interval;
        // The prefab reference is overwritten by its instance, parented so it follows the hero.
        aperture = Instantiate(aperture, transform);
        aperture.transform.localPosition = Vector3.zero;
        Dizziness = Instantiate(Dizziness, transform);
        Dizziness.transform.localScale = new Vector3(0.03f, 0.03f, 0.03f);
        // One slot longer than the renderer's materials; the last slot stays null until Frost
        // writes bingdong there.
        Material[] m = transform.GetComponentInChildren<SkinnedMeshRenderer>().materials;
        materials = new Material[m.Length + 1];
        for (int i = 0; i < m.Length; i++)
        {
            materials[i] = m[i];
        }
        // Dividing by the hero's scale keeps the child at its prefab size in world space for a
        // uniformly scaled hero: prefab scale 2 under a hero scaled 4 becomes 0.5 locally, and 0.5
        // × 4 = 2.
        float x = aperture.transform.localScale.x / transform.localScale.x;
        aperture.transform.localScale = new Vector3(x, x, x);
        sourceEffect = GetComponent<HeroSourceEffect>();
    }

    protected void Start()
    {
        if (sliderUIPrefab != null)
        {
            sliderUI = Instantiate(sliderUIPrefab).GetComponent<HeroSliderUI>();
            sliderUI.InitColor(isLocal);
            sliderUI.SetTarget(this);
        }
    }

    /// <summary>
    /// 事件帧更新
    /// </summary>
    protected virtual void EventUpdate()
    {
        // LookAt can tilt the hero toward a target at another height, so only the yaw is kept each
        // tick.
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        interval_Timer += LockStepManager.deltaTime;
        // Both flags describe only the current tick; the movement code sets them again if this
        // tick chases or moves.
        readyAttack = false;
        interpolation = false;
        // A status effect takes the whole tick and returns early, so none of the base state
        // handling runs while one is active.
        if (effect == AttackEffect.Dizziness)
        {
            effect_Timer += LockStepManager.deltaTime;
            // effectNumber 0 means AttachedState has just applied the effect; the first tick sets
            // it up and marks it 1 so the setup is not repeated.
            if (effectNumber == 0)
            {
                anim.Play("Idle");
                anim.speed = 0;
                effectNumber = 1;
                Dizziness.Play();
            }
            else if (effect_Timer >= 3 && effectNumber == 1)
            {
                // Dizziness lasts 3 seconds of accumulated deltaTime, and the restore branch
                // undoes it on the next tick.
                restore = true;
                effect = AttackEffect.None;
            }
            return;
        }
        if (effect == AttackEffect.Frost)
        {
            effect_Timer += LockStepManager.deltaTime;
            if (effectNumber == 0)
            {
                anim.speed = 0;
                effectNumber = 1;
                // The material array must be assigned back for the renderer to use the bingdong
                // slot.
                materials[materials.Length - 1] = bingdong;
                transform.GetComponentInChildren<SkinnedMeshRenderer>().materials = materials;
            }
            else if (effect_Timer >= 2 && effectNumber == 1)
            {
                // Frost lasts 2 seconds.
                effect = AttackEffect.None;
                restore = true;
            }
            return;
        }
        if (effect == AttackEffect.Repel)
        {
            effect_Timer += LockStepManager.deltaTime;
            if (effectNumber == 0)
            {
                // effectNumber is never moved past 0 for Repel, so the push repeats on every tick
                // until more than 0.2 seconds have passed.
                Repel_Show();
            }
            if (effect_Timer > 0.2f)
            {
                restore = true;
                effect = AttackEffect.None;
            }
            return;
        }
        if (effect == AttackEffect.Set)
        {
            // Set lasts a single tick: it freezes the animator and schedules restore for the next
            // tick, so an attacker must reapply it every tick to keep this hero held.
            effect = AttackEffect.None;
            restore = true;
            anim.speed = 0;
            anim.Play("Idle");
            MoveAnimStop();
            return;
        }

        // Runs on the tick after an effect ends and does nothing else that tick.
        if (restore)
        {
            restore = false;
            anim.Play("Idle");
            anim.speed = 1;
            // The slot is only cleared when it holds bingdong; otherwise it is already null.
            if (materials[materials.Length - 1] == bingdong)
            {
                materials[materials.Length - 1] = null;
            }
            transform.GetComponentInChildren<SkinnedMeshRenderer>().materials = materials;
            // An attack command interrupted by an effect falls back to Auto, while a move command
            // is kept.
            state = (state == State.Attack ? State.Auto : state);
            return;
        }
        // Attack walks toward the commanded target, Move walks toward the commanded point, and
        // Auto stands still and looks for enemies.
        if (state == State.Attack)
        {
            Attack();
        }
        else if (state == State.Move)
        {
            Move();
        }
        else
        {
            MoveAnimStop();
            AutoAttackRange();
        }
    }

    /// <summary>
    /// 插值更新
    /// </summary>
    /// <param name="time"></param>
    public void InterpolationUpdate(float time)
    {
        // Only ticks that moved set interpolation, so a hero that did not move is left alone;
        // Vector3.Lerp clamps time to 0..1, where 0 gives currentPosition and 1 gives
        // nextPosition.
        if (interpolation)
        {
            transform.position = Vector3.Lerp(currentPosition, nextPosition, time);
        }
    }

    /// <summary>
    /// 被选中状态
    /// </summary>
    public void SelectedState()
    {
        aperture.SetActive(true);
    }

    /// <summary>
    /// 移动命令
    /// </summary>
    /// <param name="targetPoint">目标点</param>
    public virtual void MoveCommand(Vector3 targetPoint)
    {
        aperture.SetActive(false);
        // Coming from Auto, any running hit sequence is cancelled and the walk animation starts.
        if (state == State.Auto)
        {
            attackEnemy = false;
            anim.Play("Walk");
        }
        firstTargetPoint = targetPoint;
        state = State.Move;
    }

    /// <summary>
    /// 攻击命令
    /// </summary>
    /// <param name="targetObject"></param>
    public void AttackCommand(Transform targetObject)
    {
        aperture.SetActive(false);
        state = State.Attack;
        firstAttackTarget = targetObject;
        // The point is taken once here, so Attack walks toward this point, not toward where the
        // target later goes.
        firstTargetPoint = targetObject.position;
        if (isLocal)
            iTween.ColorFrom(targetObject.gameObject, Color.HSVToRGB(0, 0, 0), 0.3f);
    }

    /// <summary>
    /// 攻击
    /// </summary>
    protected virtual void Attack()
    {
        // A destroyed target can still compare non-null until Destroy completes, hence the
        // isDestroy check as well.
        if (firstAttackTarget == null || firstAttackTarget.GetComponent<HeroCommon>().isDestroy)
        {
            state = State.Auto;
            return;
        }
        // Once the target is inside identifyDistance, or the commanded point is within 1 unit,
        // control passes to Auto, which keeps firstAttackTarget and does the attacking.
        if (IsIdentifyRange(firstAttackTarget.position) || Vector3.Distance(transform.position, firstTargetPoint) < 1)
        {
            state = State.Auto;
        }
        else
        {
            Move();
        }
    }

    /// <summary>
    /// 移动
    /// </summary>
    protected virtual void Move()
    {
        // This tests the nextPosition from the previous step, so the step below still runs on the
        // tick that switches to Auto.
        if (Vector3.Distance(nextPosition, firstTargetPoint) < 1)
        {
            state = State.Auto;
        }
        //检查停止
        MovePosition();
        StopJudgement();
    }

    protected virtual void MovePosition()
    {
        anim.SetBool("IsMove", true);
        transform.LookAt(firstTargetPoint);
        // The step is the facing scaled by speed and then by LockStepManager.deltaTime through the
        // FDVector3 helpers, and is handed to MoveLerp.
        FDVector3 forward = Tools.Multiply(Tools.Multiply(Tools.ToFDVector(transform.forward), speed), LockStepManager.deltaTime);
        MoveLerp(Tools.ToVector(forward));
    }

    /// <summary>
    /// 攻击敌人
    /// </summary>
    protected virtual void AttackEnemy()
    {
        // While the cooldown is still running, the hero keeps facing the target and stands without
        // starting an attack.
        if (interval_Timer < interval)
        {
            transform.LookAt(firstTargetPoint);
            MoveAnimStop();
        }
        else
        {
            // attackNumber 0 tells the subclass's EventUpdate that a new attack has just begun,
            // and it times its hits from there.
            attackEnemy = true;
            transform.LookAt(firstTargetPoint);
            attackNumber = 0;
            interval_Timer = 0;
            anim.Play("Attack");
        }
    }

    /// <summary>
    /// 自动攻击识别攻击范围
    /// </summary>
    protected virtual void AutoAttackRange()
    {
        if (firstAttackTarget != null)
        {

            // The current target is kept only while it is within identifyDistance, alive and
            // identifiable; otherwise it is dropped.
            if (IsIdentifyRange(firstAttackTarget.position) && !firstAttackTarget.GetComponent<HeroCommon>().isDestroy && !firstAttackTarget.GetComponent<HeroCommon>().noIdentify)
            {
                // The aim point is flattened to y = 0.
                firstTargetPoint = new Vector3(firstAttackTarget.position.x, 0, firstAttackTarget.position.z);
                if (IsAttackRange(firstAttackTarget.position))
                {
                    AttackEnemy();
                }
                else if (interval_Timer >= interval)
                {
                    // Out of attack range, the hero only chases once the cooldown is ready, and it
                    // flags readyAttack so subclasses know this step is an auto chase.
                    readyAttack = true;
                    MovePosition();
                }
            }
            else
            {
                firstAttackTarget = null;
            }
        }
        // Scans the list GameManager.heroDic holds under enemyLayer. The first enemy accepted must
        // be within identifyDistance (<=), and each later one only needs to be closer than the
        // current best, so every pick is in range. With identifyDistance 8 and enemies at 10, 6, 7
        // and 3, the 10 is skipped, 6 is taken, 7 is not closer and 3 wins.
        Transform minPos = null;
        for (int i = 0; i < GameManager.heroDic[enemyLayer].Count; i++)
        {
            if (minPos == null && Vector3.Distance(transform.position, GameManager.heroDic[enemyLayer][i].position) <= identifyDistance
                || minPos != null && Vector3.Distance(transform.position, GameManager.heroDic[enemyLayer][i].position) < Vector3.Distance(minPos.position, transform.position))
            {
                if (!GameManager.heroDic[enemyLayer][i].GetComponent<HeroCommon>().noIdentify)
                    minPos = GameManager.heroDic[enemyLayer][i];
            }
        }
        // The result replaces the target for later ticks, after this tick already acted on the old
        // one; if nothing is found, the old target stays.
        if (minPos != null)
        {
            firstAttackTarget = minPos;
        }
    }

    /// <summary>
    /// 是否进入识别范围
    /// </summary>
    protected bool IsIdentifyRange(Vector3 targetPoint)
    {
        return Vector3.Distance(transform.position, targetPoint) < identifyDistance;
    }

    /// <summary>
    /// 是否进入攻击范围
    /// </summary>
    protected bool IsAttackRange(Vector3 targetPoint)
    {
        return IsAttackRange(transform.position, targetPoint);
    }

    /// <summary>
    /// 是否进入攻击范围
    /// </summary>
    protected bool IsAttackRange(Vector3 point, Vector3 targetPoint)
    {
        return Vector3.Distance(point, targetPoint) < attackDistance;
    }

    /// <summary>
    /// 停止判断
    /// </summary>
    protected void StopJudgement()
    {
        // During movement transform.position advances through InterpolationUpdate, because
        // MoveLerp puts the transform back. Progress of less than 0.1 units counts as stuck, and
        // more than 1 second stuck stops movement, drops the target and returns to Auto.
        newVect3 = transform.position;
        if (Vector3.Distance(newVect3, oldVect3) < 0.1f)
        {
            stop_timer += LockStepManager.deltaTime;
            if (stop_timer > 1)
            {
                stop_timer = 0;
                MoveAnimStop();
                firstAttackTarget = null;
                state = State.Auto;
            }
        }
        else
        {
            oldVect3 = newVect3;
            stop_timer = 0;
        }
    }

    /// <summary>
    /// 攻击效果
    /// </summary>
    protected virtual void Attack_Effect(AttackEffect effect = AttackEffect.None)
    {
        // The hit only lands if the target is still inside attackDistance when a subclass fires
        // it.
        if (firstAttackTarget == null || !IsAttackRange(firstAttackTarget.position))
        {
            return;
        }
        firstAttackTarget.GetComponent<HeroCommon>().ByEffect(attack, effect);
    }

    /// <summary>
    /// 攻击效果
    /// </summary>
    protected virtual void Attack_Effect(int at, AttackEffect effect = AttackEffect.None)
    {
        // at replaces attack as the damage; 0 applies only the effect, since ByEffect subtracts
        // only positive values.
        if (firstAttackTarget == null || !IsAttackRange(firstAttackTarget.position))
        {
            return;
        }
        firstAttackTarget.GetComponent<HeroCommon>().ByEffect(at, effect);
    }

    /// <summary> 攻击效果 </summary>
    public virtual void Attack_Effect(Transform enemy, AttackEffect effect = AttackEffect.None)
    {
        // Unlike the overloads above, this one takes any enemy and does no range check.
        if (enemy == null)
        {
            return;
        }
        enemy.GetComponent<HeroCommon>().ByEffect(attack, effect);
    }

    /// <summary>
    /// 被动效果
    /// </summary>
    /// <param name="effect"></param>
    public virtual void ByEffect(int at, AttackEffect effect)
    {
        // A hero at 0 hp or below ignores further hits, so a second hit before Destroy completes
        // changes nothing.
        if (hp <= 0)
            return;
        if (at > 0)
        {
            hp -= at;
            if (sliderUI != null)
                sliderUI.HpFlashing();
        }
        // The effect is applied even when the hit is lethal, and None leaves any running effect
        // alone.
        AttachedState(effect);
        if (hp <= 0)
        {
            // On death the parent's Controller is notified, the hero leaves the list enemies scan
            // (keyed by its own layer, which must match their enemyLayer), it is flagged, and then
            // destroyed.
            transform.parent.GetComponent<Controller>().JudgmentofVictory();
            GameManager.heroDic[gameObject.layer].Remove(transform);
            isDestroy = true;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 击退效果
    /// </summary>
    public void Repel_Show()
    {
        // Pushes at 50 units per second along forward straight through the CharacterController,
        // bypassing MoveLerp, so the push is not interpolated.
        cController.Move(forward * 50 * LockStepManager.deltaTime);
    }

    /// <summary>
    /// 附加状态
    /// </summary>
    private void AttachedState(AttackEffect effect)
    {
        // A new effect replaces the running one and restarts its timer; effectNumber 0 makes
        // EventUpdate set it up on the next tick, and the current hit sequence is cancelled.
        if (effect != AttackEffect.None)
        {
            attackEnemy = false;
            this.effect = effect;
            effect_Timer = 0;
            effectNumber = 0;
        }
    }

    /// <summary>
    /// 攻击或移动动画停止
    /// </summary>
    protected virtual void MoveAnimStop()
    {
        anim.SetBool("IsMove", false);
    }

    /// <summary>
    ///特殊能力和被动效果 
    /// </summary>
    public virtual void Notice()
    {

    }

    /// <summary>
    /// 取消事件
    /// </summary>
    private void OnDestroy()
    {
        // The events are static, so the handlers must be removed or they would keep calling into
        // this destroyed hero.
        LockStepManager.eventUpdate -= EventUpdate;
        LockStepManager.InterpolationUpdate -= InterpolationUpdate;
    }

    /// <summary>
    /// 延时移动
    /// </summary>
    /// <param name="forward"></param>
    protected virtual void MoveLerp(Vector3 forward)
    {
        // The CharacterController resolves the step and the end point is read, rounded to three
        // decimals (1.23456 becomes 1.235).
        currentPosition = transform.position;
        cController.Move(forward);
        //插值后位置（对数据体取精度）
        nextPosition = new Vector3(float.Parse(transform.position.x.ToString("f3")), float.Parse(transform.position.y.ToString("f3")), float.Parse(transform.position.z.ToString("f3")));
        //开启插值
        interpolation = true;
        // Putting the transform back leaves InterpolationUpdate to carry the visible hero from
        // currentPosition to nextPosition.
        transform.position = currentPosition;
    }
}
