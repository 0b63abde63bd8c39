/*
 * Ranged hero that waits 0.41 seconds into each attack, then spawns the frost prefab at muzzle,
 * passes itself to that object's Initialize and plays the attack sound.
 */
using UnityEngine;

/// <summary>
/// 冰冻猫头鹰
/// </summary>
public class bingdongmaotouying : HeroCommon
{
    [Tooltip("冰球")]
    public GameObject frost;
    [Tooltip("冰冻生成位置")]
    public Transform muzzle;

    float attack_Timer;

    protected override void EventUpdate()
    {
        // Destroy is deferred to the end of the frame, so a dead hero can still be ticked; it is
        // skipped here.
        if (isDestroy)
            return;
        base.EventUpdate();
        if (attackEnemy)
        {
            attack_Timer += LockStepManager.deltaTime;
            // The first tick after an attack starts resets the timer, so the 0.41 seconds count
            // from there.
            if (attackNumber == 0)
            {
                attackNumber = 1;
                attack_Timer = 0;
            }
            else if (attack_Timer >= 0.41f && attackNumber == 1)
            {
                attackNumber = 2;
                attackEnemy = false;
                GameObject go = Instantiate(frost, muzzle.position, muzzle.rotation);
                go.GetComponent<frost>().Initialize(this);
                sourceEffect.AttackSourceEffect();
            }
        }
    }
}
