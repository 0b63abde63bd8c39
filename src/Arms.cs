using UnityEngine;
/// <summary>
/// 子弹的基类
/// </summary>
public class Arms : MonoBehaviour {
    /// <summary>
    ///  发射所属的角色
    /// </summary>
    [HideInInspector]
    public HeroCommon heroCommon;
    /// <summary>
    /// 是否销毁
    /// </summary>
    protected bool isDestroy;
    /// <summary>
    /// 写入下一个位置
    /// </summary>
    protected Vector3 nextPosition;
    /// <summary>
    /// 写入当前位置
    /// </summary>
    protected Vector3 currentPosition;
    /// <summary>
    /// 是否插值
    /// </summary>
    protected bool interpolation;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="heroCommon">所属的角色</param>
    public virtual void Initialize(HeroCommon heroCommon)
    {
        // Arms subscribe to static lockstep events, so OnDestroy must remove them or dead objects
        // keep receiving ticks.
        LockStepManager.eventUpdate += EventUpdate;
        LockStepManager.InterpolationUpdate += InterpolationUpdate;
        this.heroCommon = heroCommon;
    }
    /// <summary>
    /// event更新
    /// </summary>
    protected virtual void EventUpdate()
    {
        // Each tick clears interpolation; subclasses set it again only when they move this tick.
        interpolation = false;
    }
    /// <summary>
    /// 销毁时移除协议
    /// </summary>
    protected virtual void OnDestroy()
    {
        LockStepManager.eventUpdate -= EventUpdate;
        LockStepManager.InterpolationUpdate -= InterpolationUpdate;
    }
    /// <summary>
    /// 插值
    /// </summary>
    /// <param name="time"></param>
    protected virtual void InterpolationUpdate(float time)
    {
        if (interpolation)
        {
            // time is the fraction between the last and next lockstep positions.
            transform.position = Vector3.Lerp(currentPosition, nextPosition, time);
        }
    }
    /// <summary>
    /// 移动插值
    /// </summary>
    /// <param name="forward"></param>
    protected virtual void MoveLerp(Vector3 forward)
    {
        currentPosition = transform.position;
        transform.Translate(forward, Space.World);
        // The next position is rounded to 3 decimals, for example 1.23456 to 1.235.
        nextPosition = new Vector3(float.Parse(transform.position.x.ToString("f3")), float.Parse(transform.position.y.ToString("f3")), float.Parse(transform.position.z.ToString("f3")));
        interpolation = true;
        // The transform goes back to its old position; only the interpolation step moves it
        // visibly.
        transform.position = currentPosition;
    }
}
