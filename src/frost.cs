/*
 * Projectile that moves like the other Arms subclasses. Each lockstep tick it stages a forward
 * step through MoveLerp, explodes when it passes the owner's attackDistance, and otherwise looks
 * for the nearest enemy within triggerSize of its flattened next position. A hit applies
 * Attack_Effect with AttackEffect.Frost, and exploding destroys the object immediately, with no
 * particle or sound.
 */
using UnityEngine;
/// <summary>
/// 艾克的子弹
/// </summary>
public class frost : Arms {
    /// <summary>
    /// 进行触发的大小
    /// </summary>
    public float triggerSize = 1.16f;
    /// <summary>
    /// 速度
    /// </summary>
    [Tooltip("速度")]
    public float speed;
    /// <summary>
    /// 初始位置
    /// </summary>
    private Vector3 point;
    public override void Initialize(HeroCommon heroCommon)
    {
        base.Initialize(heroCommon);
        // Range is measured from this spawn position.
        point = transform.position;
    }
    protected override void EventUpdate()
    {
        if (isDestroy)
            return;
        base.EventUpdate();

        FDVector3 forward = Tools.Multiply(Tools.Multiply(Tools.ToFDVector(transform.forward), speed), LockStepManager.deltaTime);

        MoveLerp(Tools.ToVector(forward));

        // nextPosition holds the staged step; transform.position is still the old one here.
        if (Vector3.Distance(nextPosition, point) > heroCommon.attackDistance)
        {
            Explode();
            return;
        }
        Trigger();
    }

    private void Trigger()
    {
        Transform currentTransform = null;
        Vector3 currentVector = new Vector3(nextPosition.x, 0, nextPosition.z);

        for (int i = 0; i < GameManager.heroDic[heroCommon.enemyLayer].Count; i++)
        {
            // The first pick must be within triggerSize and later ones only closer, so the nearest
            // in-range enemy is chosen.
            if ((currentTransform == null && Vector3.Distance(currentVector, GameManager.heroDic[heroCommon.enemyLayer][i].position) <= triggerSize) ||
                (currentTransform != null && Vector3.Distance(currentVector, GameManager.heroDic[heroCommon.enemyLayer][i].position) < Vector3.Distance(currentTransform.position, currentVector)))
            {
                currentTransform = GameManager.heroDic[heroCommon.enemyLayer][i];
            }
        }
        if (currentTransform != null)
        {
            heroCommon.Attack_Effect(currentTransform, AttackEffect.Frost);
            Explode();
        }
    }

    private void Explode()
    {
        // Destroy is deferred to the end of the frame, and the handlers stay subscribed until
        // OnDestroy, so isDestroy blocks any EventUpdate call before then.
        isDestroy = true;
        Destroy(gameObject);
    }
}
