/*
 * Projectile that moves straight along its forward axis on each lockstep tick and stages each step
 * for interpolation through MoveLerp. It explodes once its staged position is farther than the
 * owner's attackDistance from its start. It also explodes when an enemy in GameManager.heroDic is
 * within triggerSize of its flattened next position, and the nearest such enemy first receives
 * Attack_Effect. Exploding hides the mesh, removes the laser, plays the hit particles and sets
 * isDestroy, so later ticks do nothing until the object is destroyed two seconds later.
 */
using UnityEngine;
/// <summary>
/// 本炸弹
/// </summary>
public class bullet : Arms
{
    /// <summary>
    /// 进行触发的大小
    /// </summary>
    public float triggerSize = 0.5f;
    /// <summary>
    /// 速度
    /// </summary>
    [Tooltip("速度")]
    public float speed;
    /// <summary>
    /// 爆炸效果
    /// </summary>
    [Tooltip("爆炸效果")]
    public ParticleSystem jizhong;
    /// <summary>
    /// starting position
    /// </summary>
    private Vector3 point;
    /// <summary>
    /// 激光
    /// </summary>
    public GameObject jiguang;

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
        // Step = forward × speed × tick deltaTime, computed as FDVector3 and converted back for
        // MoveLerp.
        FDVector3 forward = Tools.Multiply(Tools.Multiply(Tools.ToFDVector(transform.forward), speed), LockStepManager.deltaTime);
        MoveLerp(Tools.ToVector(forward));
        // nextPosition is used because MoveLerp has already put the transform back at its pre-step
        // position.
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
        // Y is zeroed on the projectile side only; enemy positions are compared as stored.
        Vector3 currentVector = new Vector3(nextPosition.x, 0, nextPosition.z);

        for (int i = 0; i < GameManager.heroDic[heroCommon.enemyLayer].Count; i++)
        {
            // The first pick must be within triggerSize, and later ones only need to be closer
            // than the current pick. The result is therefore the nearest enemy whenever any enemy
            // is in range.
            if ((currentTransform == null && Vector3.Distance(currentVector, GameManager.heroDic[heroCommon.enemyLayer][i].position) <= triggerSize) ||
                (currentTransform != null && Vector3.Distance(currentVector, GameManager.heroDic[heroCommon.enemyLayer][i].position) < Vector3.Distance(currentTransform.position, currentVector)))
            {
                currentTransform = GameManager.heroDic[heroCommon.enemyLayer][i];
            }
        }
        if (currentTransform != null)
        {
            heroCommon.Attack_Effect(currentTransform, AttackEffect.None);
            Explode();
        }
    }

    private void Explode()
    {
        gameObject.GetComponent<MeshRenderer>().enabled = false;
        Destroy(jiguang);
        jizhong.Play();
        // The delay lets the particles play; meanwhile isDestroy makes EventUpdate return at once.
        Destroy(gameObject, 2);
        isDestroy = true;
    }
}
