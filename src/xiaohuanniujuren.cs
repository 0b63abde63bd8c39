/*
 * Gives a hero two timed hits on its attack target. After the stage-0 reset the timer grows by the
 * lock-step delta, and each hit calls Attack_Effect with no extra effect, plays the jizhong
 * particles and plays the attack sound.
 */
using UnityEngine;

public class xiaohuanniujuren : HeroCommon
{
    public ParticleSystem jizhong;
    private float attack_Timer;

    protected override void EventUpdate ()
    {
        if (isDestroy)
            return;
        base.EventUpdate ();
        if (attackEnemy)
        {
            if (attackNumber == 0)
            {
                attack_Timer = 0;
                attackNumber = 1;
            }
            attack_Timer += LockStepManager.deltaTime;
            // The timer is reset and then added to on the same frame, so it reads 0.06 on the
            // first frame. The first hit lands once it passes 0.25 (fifth frame, 0.30), and the
            // second once it passes 1.2, which also ends the attack.
            if (attack_Timer > 0.25f && attackNumber == 1)
            {
                Attack_Effect(AttackEffect.None);
                attackNumber = 2;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
            else if (attack_Timer > 1.2f)
            {
                Attack_Effect(AttackEffect.None);
                attackEnemy = false;
                jizhong.Play();
                sourceEffect.AttackSourceEffect();
            }
        }
    }
}
