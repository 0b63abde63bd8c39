/*
 * Runs one hero's two-shot attack on lock-step frames. Each EventUpdate adds the fixed step to a
 * timer, and the attackNumber stage picks the next action: a bullet from muzzles[0] first, then a
 * later one from muzzles[1].
 */
using UnityEngine;

public class xiandanjijia : HeroCommon
{
    [Tooltip("子弹")]
    public GameObject bullet;
    [Tooltip("枪口")]
    public Transform[] muzzles;
    private float attack_Timer;

    protected override void EventUpdate ()
    {
        if (isDestroy)
            return;
        base.EventUpdate ();
        if (attackEnemy)
        {
            // The timer grows before the stage check, so on the first frame it is reset to zero
            // right after. The shots then come on the third step after the reset (0.18) and the
            // tenth (about 0.60) at the 0.06 step.
            attack_Timer += LockStepManager.deltaTime;
            if (attackNumber == 0)
            {
                attackNumber = 1;
                attack_Timer = 0;
            }
            else if (attack_Timer >= 0.17f && attackNumber == 1)
            {

               GameObject obj=GameObject.Instantiate(bullet, muzzles[0].position, muzzles[0].rotation);
                obj.GetComponent<bullet>().Initialize(this);
                attackNumber = 2;
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer >= 0.58f && attackNumber == 2)
            {
                
                GameObject obj = GameObject.Instantiate(bullet, muzzles[1].position, muzzles[1].rotation);
                obj.GetComponent<bullet>().Initialize(this);
                attackNumber = 3;
                // Clearing attackEnemy after the second shot ends the sequence. attackNumber stays
                // 3, so the setup branch only runs again once it is back at 0.
                attackEnemy = false;
                sourceEffect.AttackSourceEffect();
            }
        }
    }
}
