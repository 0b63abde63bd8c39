/*
 * Supplies the display text for the selectable heroes. The constructor builds a list of
 * HeroPresent entries, and Awake sets a static instance so other scripts can reach it. Each entry
 * pairs a description with hit points, attack, speed and range.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Serializable lets Unity show and save the list in the Inspector. Values saved on the component
/// there replace the list built in the constructor when the object loads.
/// </summary>
[System.Serializable]
public class HeroPresent
{
    public string present;
    public string hp;
    /// <summary>
    /// Every stat is kept as display text. attack is either a single number or text such as
    /// "144*2", and it is never parsed here.
    /// </summary>
    public string attack;
    public string speed;
    public string attackDistance;
}
public class HeroTotal : MonoBehaviour
{
    public List<HeroPresent> presentList;
    public static HeroTotal instance;
    public GameObject[] heros;
    /// <summary>
    /// Unity calls MonoBehaviour constructors itself, possibly more than once, so this one only
    /// builds plain data and touches no Unity API.
    /// </summary>
    public HeroTotal()
    {
        presentList = new List<HeroPresent>();
        // Entries are reached by position only, so inserting or reordering one shifts which
        // description belongs to which index.
        presentList.Add(new HeroPresent() { present = "近距离攻击的蓝发小明很勇敢，不快不慢的出拳很有力量。", hp = "3000", attack = "144*2", speed = "中等", attackDistance = "近" });
        presentList.Add(new HeroPresent() { present = "小蜜蜂有一流的弹跳力和出拳速度！", hp = "2200", attack = "88*6", speed = "中等", attackDistance = "近" });
        presentList.Add(new HeroPresent() { present = "大个子是抗击打的前提，但是行动速度不慢，伤害适中。", hp = "6000", attack = "150*2", speed = "中等", attackDistance = "近" });
        presentList.Add(new HeroPresent() { present = "旋风拳不知道有没有听说过，对周围一片产生伤害，还能移动。", hp = "3200", attack = "60*14", speed = "中等", attackDistance = "近" });
        presentList.Add(new HeroPresent() { present = "举着一双大铁锤一样的拳头，能够击晕前方一片。", hp = "3500", attack = "210", speed = "中等", attackDistance = "近" });
        presentList.Add(new HeroPresent() { present = "远程攻击的火炮手，开出的炮弹在空中穿梭好久。", hp = "2100", attack = "300", speed = "慢", attackDistance = "远" });
        presentList.Add(new HeroPresent() { present = "天生的射手，出枪速度快，不过比起火炮手的射程稍短。", hp = "2100", attack = "150*2", speed = "慢", attackDistance = "远" });
        presentList.Add(new HeroPresent() { present = "远距离释放三个导弹，对前方一片范围产生伤害。", hp = "2100", attack = "400", speed = "慢", attackDistance = "远" });
        presentList.Add(new HeroPresent() { present = "这是个近距离法师，伸手就能定住敌方英雄。", hp = "2500", attack = "300", speed = "慢", attackDistance = "近" });
        presentList.Add(new HeroPresent() { present = "猫头鹰是个法师，丢出一团气，冻住敌方英雄。", hp = "2300", attack = "300", speed = "慢", attackDistance = "远" });
        presentList.Add(new HeroPresent() { present = "铁头功，可不是吃素的，将对方顶出一仗远！", hp = "3200", attack = "300", speed = "中等", attackDistance = "近" });
        presentList.Add(new HeroPresent() { present = "单刀刺客右手就是一把刀，在指定方位内可以瞬移到敌方眼前。", hp = "800", attack = "990", speed = "中等", attackDistance = "近" });
        presentList.Add(new HeroPresent() { present = "在指定范围内向敌方发起幻影冲锋并且出拳。", hp = "1400", attack = "690", speed = "中等", attackDistance = "近" });
    }
    void Awake()
    {
        // instance stays null until this object has woken.
        instance = this;
    }
}
