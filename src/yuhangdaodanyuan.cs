/*
 * Fires one missile at the ground point under the first attack target. The target's position is
 * captured on the setup frame. Once the timer passes 0.375, the missile is spawned at the muzzle
 * and given that point and attackRange before Initialize.
 */
using UnityEngine;

public class yuhangdaodanyuan : HeroCommon
{
    [Tooltip("导弹")]
    public GameObject missile;
    [Tooltip("发射位置")]
    public Transform muzzle;
    [Tooltip("攻击范围")]
    public float attackRange;
    private float attack_Timer;
    private Vector3 firstPoint;

    protected override void EventUpdate ()
    {
        if (isDestroy)
            return;
        base.EventUpdate ();
        if (attackEnemy)
        {
            attack_Timer += LockStepManager.deltaTime;
            if (attackNumber == 0)
            {
                attackNumber = 1;
                attack_Timer = 0;
                // The position is frozen here, so the missile aims where the target stood when the
                // attack began. Its y is flattened to 0 when handed over.
                firstPoint = firstAttackTarget.position;
            }
            else if (attack_Timer > 0.375f && attackNumber == 1)
            {
                attackNumber = 2;
                GameObject obj=GameObject.Instantiate(missile, muzzle.position, muzzle.rotation);
                yuhangdaodanyuan_daodan daodan= obj.GetComponent<yuhangdaodanyuan_daodan>();
                daodan.attackRange = attackRange;
                // point and attackRange are assigned before Initialize runs. At the 0.06 step the
                // launch comes on the seventh step after setup (0.42).
                daodan.point = new Vector3(firstPoint.x, 0, firstPoint.z);
                daodan.Initialize(this);
                attackEnemy = false;
                sourceEffect.AttackSourceEffect();
            }

        }
    }
}
