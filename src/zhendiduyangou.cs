/*
 * Gives a hero one area hit centred on the point transform. After the setup frame the lock-step
 * timer must pass 0.458. Then every enemy within attackRange of that point takes Attack_Effect
 * with the Dizziness effect, and the attack ends.
 */
using UnityEngine;

public class zhendiduyangou : HeroCommon
{
    public Transform point;
    [Tooltip("攻击范围")]
    public float attackRange;
    private float attack_Timer;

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
            }
            else if (attack_Timer > 0.458f && attackNumber == 1)
            {
                attackNumber = 2;
                attackEnemy = false;
                RangeAttack(point.position);
                sourceEffect.AttackSourceEffect();
            }
        }
    }
    //伤害
    void RangeAttack(Vector3 point)
    {
        // Distance is measured from the point passed in, not from the hero, and the edge counts as
        // inside. At the 0.06 step this runs on the eighth step after setup (0.48).
        for (int x = 0; x < GameManager.heroDic[enemyLayer].Count; x++)
        {
            if (Vector3.Distance(point, GameManager.heroDic[enemyLayer][x].position) <= attackRange)
            {
                Attack_Effect(GameManager.heroDic[enemyLayer][x], AttackEffect.Dizziness);
            }
        }
    }
}
