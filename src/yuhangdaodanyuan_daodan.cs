/*
 * Missile that follows a quadratic Bezier arc from its spawn position to point, which must be set
 * before Initialize. It advances along the arc once per lockstep tick and stages each position for
 * the base interpolation. When its height is 2 or below it explodes: every enemy within
 * attackRange of point receives Attack_Effect, the sound and particles play, the trail object is
 * removed, and the missile is hidden and destroyed two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;


public class yuhangdaodanyuan_daodan : Arms {

    /// <summary>
    /// 0 未超出y轴范围
    /// 1 超出y轴范围
    /// 2 超出y轴范围二次
    /// </summary>
    private int stateNumber;

    /// <summary>
    /// 与重力相关的值
    /// </summary>
    /// <value>The g.</value>
    public float g = 20f;

    /// <summary>
    /// 整个过程运行多久
    /// </summary>
    /// <value>The total time.</value>
    public float totalTime = 1f;

    /// <summary>
    /// Start, control and end points. For example, from (0,5,0) to (10,0,0) with g 20, p1 is
    /// (5,2.5,0) + (0,20,0) = (5,22.5,0), and at normalTime 0.5 the missile is at 0.25·p0 + 0.5·p1
    /// + 0.25·p2 = (5,12.5,0).
    /// </summary>
    private Vector3 p0;
    private Vector3 p1;
    private Vector3 p2;
    private float time;

    /// <summary>
    /// 爆炸
    /// </summary>
    [Tooltip("爆炸")]
    public ParticleSystem particle;
    /// <summary>
    /// 爆炸点
    /// </summary>
    [HideInInspector]
    public Vector3 point;
    /// <summary>
    /// 爆炸范围
    /// </summary>
    [HideInInspector]
    public float attackRange;
    /// <summary>
    /// 爆炸音效
    /// </summary>
    [Tooltip("爆炸音")]
    public AudioClip exploseClip;

    public GameObject yanwei;

    private AudioSource _audio;

    public override void Initialize(HeroCommon heroCommon)
    {
        base.Initialize(heroCommon);
        _audio = GetComponent<AudioSource>();

        stateNumber = 0;
        // 起点
        p0 = transform.position;

        // 控制点  用来确定p0和p2点的趋向的
        p1 = (Vector3.Distance(transform.position, point)) / 2 * (point - transform.position).normalized + transform.position + new Vector3(0, g, 0);
        // 目标点，火箭的落点
        p2 = point;

        // Initial facing only; each tick then re-aims at the next point on the curve.
        transform.LookAt(point);

    }
    protected override void EventUpdate()
    {
        if (isDestroy)
            return;
        base.EventUpdate();

        // Height alone triggers the explosion, not distance to point.
        if (transform.position.y <= 2)
        {
            RangeAttack();
            // RangeAttack sets isDestroy, so this branch runs only once.
            particle.Play();
        }
        else
        {
            time += LockStepManager.deltaTime;
            float normalTime = time / totalTime;
            // Clamping holds the missile at p2 once time passes totalTime; for example, totalTime
            // 1 and time 1.2 give normalTime 1.
            normalTime = Mathf.Clamp(normalTime, 0f, 1.0f);
            float oneMinus = 1.0f - normalTime;
            // 二次贝塞尔的数学曲线
            float squareOneMinus = oneMinus * oneMinus;
            float oneMinus_mul_t_mul_2 = 2 * normalTime * oneMinus;
            float squareT = normalTime * normalTime;
            currentPosition = transform.position;
            Vector3 tempPos = p0 * squareOneMinus + p1 * oneMinus_mul_t_mul_2 + p2 * squareT;
            // Facing the new point before moving aims the missile along its direction of travel.
            transform.LookAt(tempPos);
            transform.position = tempPos;
            nextPosition = transform.position;
            interpolation = true;
            // The transform goes back to the old position, and InterpolationUpdate moves it toward
            // nextPosition between ticks, as in the base MoveLerp but without the three-decimal
            // rounding.
            transform.position = currentPosition;
        }
    }

    private void RangeAttack()
    {
        // The trail is removed at once, while the missile body is only hidden.
        Destroy(yanwei);
        _audio.clip = exploseClip;
        _audio.Play();
        List<Transform> targetlist = new List<Transform>();
        for (int i = 0; i < GameManager.heroDic[heroCommon.enemyLayer].Count; i++)
        {
            // Distance is measured in 3D from point, not from the missile, and every enemy in
            // range is hit, not only the nearest.
            if (Vector3.Distance(point, GameManager.heroDic[heroCommon.enemyLayer][i].position) <= attackRange)
            {
                heroCommon.Attack_Effect(GameManager.heroDic[heroCommon.enemyLayer][i], AttackEffect.None);
            }
        }
        gameObject.GetComponent<Renderer>().enabled = false;
        isDestroy = true;
        // The delay lets the sound and particles play; meanwhile isDestroy makes EventUpdate
        // return at once.
        Destroy(gameObject, 2);
    }
}
