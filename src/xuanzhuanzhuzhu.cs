/*
 * Makes a hero hit every enemy within attackDistance again and again. After the stage-0 setup,
 * RangeAttack fires each time the lock-step timer passes a threshold, and the threshold then moves
 * 0.21 later, until 3.04 ends the attack. MoveCommand only hides the aperture, stores the target
 * point and sets the move state, leaving attackEnemy untouched.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
public class xuanzhuanzhuzhu :HeroCommon
{
    private float attack_timer;
    private float timer;
    protected override void EventUpdate()
    {
        if (isDestroy)
            return;
        base.EventUpdate();
        if(attackEnemy)
        {
            if(attackNumber==0)
            {
                attackNumber = 1;
                attack_timer = 0;
                timer = 0.1f;
            }
            attack_timer += LockStepManager.deltaTime;
            // The end check comes first, so no hit fires on the frame the timer passes 3.04. At
            // the 0.06 step the hits fall at 0.12, 0.36, 0.54, 0.78 and so on, about fourteen in
            // all.
            if(attack_timer>3.04f)
            {
                attackNumber = 2;
                attackEnemy = false;
            }
            else if(attack_timer>timer&&attackNumber==1)
            {
                RangeAttack();
                timer += 0.21f;
                sourceEffect.AttackSourceEffect();
            }
        }
    }
    void RangeAttack()
    {
        // Targets are gathered before any Attack_Effect call, so the whole
        // GameManager.heroDic[enemyLayer] list is scanned before any hit is applied. The range
        // test includes the edge.
        List<Transform> listTrans = new List<Transform>();
        for (int i = 0; i < GameManager.heroDic[enemyLayer].Count; i++)
        {
            if (Vector3.Distance(transform.position, GameManager.heroDic[enemyLayer][i].position) <= attackDistance)
            {
                listTrans.Add(GameManager.heroDic[enemyLayer][i]);
            }
        }
        for (int i = 0; i < listTrans.Count; i++)
        {
            Attack_Effect(listTrans[i],AttackEffect.None);
        }
    }
    public override void MoveCommand(Vector3 targetPoint)
    {
        aperture.SetActive(false);
        firstTargetPoint = targetPoint;
        state = State.Move;
    }
}
