/*
 * Hand projectile owned by its parent layintongzi, driven by OnEnable and OnDisable rather than
 * Initialize. OnEnable takes the parent as owner, places the hand at shouPoint and subscribes to
 * the lockstep events, and OnDisable unsubscribes. Each tick the hand flies forward until an enemy
 * is within 3 units or it reaches the owner's attackDistance, and then it flies back along
 * -forward. A caught enemy is dragged back through its CharacterController, both movements are
 * staged for InterpolationUpdate, and the owner's Notice is called once the hand is within 3 units
 * of shouPoint.
 */
using UnityEngine;
/// <summary>
/// 寄生童子的手
/// </summary>
public class shou : Arms
{
    [HideInInspector]
    public layintongzi lz;
    /// <summary>
    /// 速度
    /// </summary>
    [Tooltip("速度")]
    public float speed = 15;
    /// <summary>
    /// 目标
    /// </summary>
    private Transform targetController;
    /// <summary>
    /// 是否暂停
    /// </summary>
    private bool stop;
    /// <summary>
    /// 写入当前位置
    /// </summary>
    private Vector3 currentPosition_Controller;
    /// <summary>
    /// 写入下一个位置
    /// </summary>
    private Vector3 nextPosition_Controller;
    /// <summary>
    /// 是否插值
    /// </summary>
    private bool interpolation_Controller;

    /// <summary>
    /// Does nothing and skips the base version, so no second subscription is added on top of the
    /// one made in OnEnable.
    /// </summary>
    public override void Initialize(HeroCommon heroCommon)
    {

    }

    /// <summary>
    /// 脚本初始化时
    /// </summary>
    private void OnEnable()
    {
        LockStepManager.eventUpdate += EventUpdate;
        LockStepManager.InterpolationUpdate += InterpolationUpdate;
        // The parent must carry a layintongzi. It also becomes heroCommon, which supplies
        // enemyLayer to the lookups below.
        lz = transform.parent.GetComponent<layintongzi>();
        heroCommon = lz;
        stop = false;
        targetController = null;
        transform.position = lz.shouPoint.position;
        // Clears any leftover staged step, so InterpolationUpdate does not move the hand away from
        // shouPoint before the first tick.
        interpolation = false;
    }
    protected override void EventUpdate()
    {
        // Reset every tick, even when isDestroy is set, so the target is interpolated only in
        // ticks that staged a new controller step.
        interpolation_Controller = false;
        //如果已经销毁，则返回
        if (isDestroy)
            return;
        base.EventUpdate();

        //可以移动
        if (!stop)
        {
            FDVector3 forward = Tools.Multiply(Tools.Multiply(Tools.ToFDVector(transform.forward), speed), LockStepManager.deltaTime);

            //检测有不有周围的敌人
            MoveLerp(Tools.ToVector(forward));
            for (int i = 0; i < GameManager.heroDic[heroCommon.enemyLayer].Count; i++)
            {
                // Uses transform.position, which MoveLerp has restored to the pre-step position,
                // flattened to y 0. The first enemy closer than 3 units is taken, not the nearest
                // one.
                if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), GameManager.heroDic[heroCommon.enemyLayer][i].position) < 3)
                {
                    stop = true;
                    Transform target = GameManager.heroDic[heroCommon.enemyLayer][i];
                    // stop is already true, so the hand turns back on the next tick whether or not
                    // a target is kept.
                    lz.Attack_Effect(target, AttackEffect.None);
                    if (target.gameObject == null)
                    {
                        return;
                    }
                    targetController = target;
                    return;
                }
            }

            //如果大于lz抛出的距离，则返回
            if (Vector3.Distance(transform.position, lz.shouPoint.position) >= lz.attackDistance)
            {
                // The hand turns back here without a target, so only the hand returns.
                stop = true;
                lz.AttackSourcePlay();
            }

        }
        else
        {
            //逆向飞行

            FDVector3 forward = Tools.Multiply(Tools.Multiply(Tools.ToFDVector(-transform.forward), speed), LockStepManager.deltaTime);

            MoveLerp(Tools.ToVector(forward));
            if (targetController != null)
            {
                // The target gets the same backward step as the hand, staged separately so that
                // both interpolate together.
                MoveLerp(targetController.GetComponent<CharacterController>(), Tools.ToVector(forward));
            }

            // stop stays true after arrival, so later ticks keep moving the hand backward until it
            // is disabled.
            if (Vector3.Distance(lz.shouPoint.position, transform.position) < 3)
            {
                interpolation_Controller = false;
                targetController = null;
                lz.Notice();
            }

        }
    }
    public void MoveLerp(CharacterController cController, Vector3 forward)
    {
        // Reads targetController rather than cController, so targetController must already be set
        // to the same object.
        currentPosition_Controller = targetController.position;
        cController.Move(forward);
        // Each axis is rounded to three decimals, as in the base MoveLerp; for example, 4.12378
        // becomes 4.124.
        nextPosition_Controller = new Vector3(float.Parse(targetController.position.x.ToString("f3")), float.Parse(targetController.position.y.ToString("f3")), float.Parse(targetController.position.z.ToString("f3")));
        interpolation_Controller = true;
        // The target is put back, so on screen it moves only through InterpolationUpdate.
        targetController.position = currentPosition_Controller;
    }
    protected override void InterpolationUpdate(float time)
    {
        base.InterpolationUpdate(time);
        // targetController is set whenever this flag is true, because the flag is cleared together
        // with it on arrival and at the start of each tick.
        if (interpolation_Controller)
        {
            targetController.position = Vector3.Lerp(currentPosition_Controller, nextPosition_Controller, time);
        }
    }
    private void OnDisable()
    {
        print(11);
        // Pairs with the subscriptions in OnEnable, so each enable adds one subscription and each
        // disable removes it.
        LockStepManager.eventUpdate -= EventUpdate;
        LockStepManager.InterpolationUpdate -= InterpolationUpdate;
    }
}
