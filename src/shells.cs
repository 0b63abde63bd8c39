using UnityEngine;
/// <summary>
/// 泰坦的炮弹的基类
/// </summary>
public class shells : Arms
{
    /// <summary>
    /// 进行触发的大小
    /// </summary>
    public float triggerSize = 0.8f;
    /// <summary>
    /// 速度
    /// </summary>
    [Tooltip("速度")]
    public float speed;
    /// <summary>
    /// 爆炸效果
    /// </summary>
    [Tooltip("爆炸效果")]
    public ParticleSystem particle;
    /// <summary>
    /// 初始位置
    /// </summary>
    private Vector3 point;

    /// <summary>
    /// 音频
    /// </summary>
    private AudioSource _audio;
    /// <summary>
    /// 爆炸音效
    /// </summary>
    [Tooltip("爆炸音")]
    public AudioClip explodeClip;

    public override void Initialize(HeroCommon heroCommon)
    {
        base.Initialize(heroCommon);
        _audio = GetComponent<AudioSource>();
        point = transform.position;
    }
    /// <summary>
    /// event帧更新
    /// </summary>
    protected override void EventUpdate()
    {
        if (isDestroy)
            return;
        base.EventUpdate();
        //移动
        FDVector3 forward = Tools.Multiply(Tools.Multiply(Tools.ToFDVector(transform.forward), speed), LockStepManager.deltaTime);
        MoveLerp(Tools.ToVector(forward));

        //如果距离大于范围，则爆炸
        if (Vector3.Distance(nextPosition, point) > heroCommon.attackDistance)
        {
            Explode();
            return;
        }
        Trigger();
    }

    ///<summary>
    ///碰撞检测
    ///</summary>
    private void Trigger()
    {
        Transform currentTransform = null;
        Vector3 currentVector = new Vector3(nextPosition.x, 0, nextPosition.z);

        for (int i = 0; i < GameManager.heroDic[heroCommon.enemyLayer].Count; i++)
        {
            // The first match must lie within triggerSize of the flattened point; later ones need
            // only be closer to it.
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
    /// <summary>
    /// 爆炸
    /// </summary>
    private void Explode()
    {
        _audio.clip = explodeClip;
        _audio.Play();
        // The particle is detached so it keeps playing where the shell exploded.
        particle.transform.parent = null;
        particle.transform.localScale = Vector3.one;
        particle.Play();
        isDestroy = true;
        // Hiding the renderer removes it from view; the sound plays on until Destroy 2 seconds
        // later.
        gameObject.GetComponent<Renderer>().enabled = false;
        Destroy(gameObject, 2.0f);
    }
}
