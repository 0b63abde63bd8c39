/*
 * The prefabs, built in code: the 13 heroes (index = hero id, in HeroTotal's order), their
 * projectiles and effects, the health bar and the battle's Controller. Near heroes strike within
 * 2.5-3 units, far ones shoot 9-10; all notice enemies within 12 (the teams start 30 apart).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    public static GameObject[] heroes;
    public static GameObject controller, sliderUI, aperture, shells, bullet, missile, frost;
    public static ParticleSystem dizziness;
    static Material bingdong;

    public static void Register()
    {
        bingdong = new Material { name = "bingdong", color = new Color(0.6f, 0.8f, 1) };
        sliderUI = Engine.Prefab(() =>
        {
            GameObject go = Build.Go("HeroSlider");
            HeroSliderUI ui = go.AddComponent<HeroSliderUI>();
            ui.slider = go.AddComponent<Slider>();
            ui.slider.maxValue = 1;
            ui.fill = Build.Image("Fill", go.transform);
            return go;
        });
        aperture = Engine.Prefab(() => Build.Go("Aperture", null, false));
        dizziness = Engine.Prefab(() => Build.Add<ParticleSystem>("Dizziness").gameObject).GetComponent<ParticleSystem>();
        controller = Engine.Prefab(() => Build.Add<Controller>("Controller").gameObject);

        shells = Arm<shells>("shells", (a, t) =>
        {
            a.speed = 8;
            a.triggerSize = 0.8f;
            a.particle = Particle("Explosion", t);
            a.explodeClip = Build.Clip("shells_explode");
        });
        bullet = Arm<bullet>("bullet", (a, t) =>
        {
            // 0.6 a step: it cannot step over a target 0.2 off its line.
            a.speed = 10;
            a.triggerSize = 0.5f;
            a.jizhong = Particle("Jizhong", t);
            a.jiguang = Build.Go("Jiguang", t);
        });
        missile = Arm<yuhangdaodanyuan_daodan>("daodan", (a, t) =>
        {
            a.g = 20;
            // A short flight, so a target walking up is still in range when it lands.
            a.totalTime = 0.6f;
            a.particle = Particle("Explosion", t);
            a.exploseClip = Build.Clip("daodan_explode");
            a.yanwei = Build.Go("Yanwei", t);
        });
        frost = Arm<frost>("frost", (a, t) =>
        {
            a.speed = 8;
            a.triggerSize = 1.16f;
        });

        heroes = new[]
        {
            Hero<lanfaxiaoming>("lanfaxiaoming", 3000, 144, 1.5f, 2.5f, 4, (h, t) => h.jizhong = Particle("Jizhong", t)),
            Hero<kuangquanxiaomifeng>("kuangquanxiaomifeng", 2200, 88, 1.5f, 2.5f, 4, (h, t) =>
            {
                h.jizhong = Particle("Jizhong", t);
                // Farther than identifyDistance, so an attack order ends in a leap.
                h.jumpDistance = 15;
                h.totalTime = 1;
                h.g = 6;
            }),
            Hero<xiaohuanniujuren>("xiaohuanniujuren", 6000, 150, 2, 3, 4, (h, t) => h.jizhong = Particle("Jizhong", t)),
            // Its spin lasts about 3 s, so the next one waits longer.
            Hero<xuanzhuanzhuzhu>("xuanzhuanzhuzhu", 3200, 60, 3.5f, 3, 4),
            Hero<zhendiduyangou>("zhendiduyangou", 3500, 210, 2, 3, 4, (h, t) =>
            {
                h.point = Point("Point", t, 0, 0, 1.5f);
                h.attackRange = 2.5f;
            }),
            Hero<leifengpaoshou>("leifengpaoshou", 2100, 300, 2.5f, 10, 3, (h, t) =>
            {
                h.shells = shells;
                h.muzzle = Point("Muzzle", t, 0, 1, 1);
            }),
            Hero<xiandanjijia>("xiandanjijia", 2100, 150, 2, 9, 3, (h, t) =>
            {
                h.bullet = bullet;
                h.muzzles = new[] { Point("MuzzleL", t, -0.2f, 1, 1), Point("MuzzleR", t, 0.2f, 1, 1) };
            }),
            Hero<yuhangdaodanyuan>("yuhangdaodanyuan", 2100, 400, 3, 10, 3, (h, t) =>
            {
                h.missile = missile;
                // Above 2: the missile goes off once it comes down to that height.
                h.muzzle = Point("Muzzle", t, 0, 2.5f, 0.5f);
                h.attackRange = 4.5f;
            }),
            // Its reach is well past the hand's catch and return radius (3 each), so a caught enemy
            // is dragged back some way.
            Hero<layintongzi>("layintongzi", 2500, 300, 4, 9, 3, (h, t) =>
            {
                h.shouPoint = Point("ShouPoint", t, 0, 1, 0.5f);
                // The hand waits inactive until an attack sends it out.
                shou hand = Build.Add<shou>("Shou", t, false);
                hand.speed = 15;
                h.shou = hand.transform;
            }),
            Hero<bingdongmaotouying>("bingdongmaotouying", 2300, 300, 2.5f, 9, 3, (h, t) =>
            {
                h.frost = frost;
                h.muzzle = Point("Muzzle", t, 0, 1, 1);
            }),
            Hero<chongfengxiaoheshang>("chongfengxiaoheshang", 3200, 300, 2, 2.5f, 4),
            Hero<dandao>("dandao", 800, 990, 2, 2.5f, 4, (h, t) => h.readyTime = 2),
            Hero<dandao>("huanyingquanshou", 1400, 690, 2, 2.5f, 4, (h, t) => h.readyTime = 2),
        };
    }

    /// <summary>A hero: mover, animator, sounds, stats, the shared effects and a skinned body.</summary>
    static GameObject Hero<T>(string name, int hp, int attack, float interval, float attackDistance, float speed, Action<T, Transform> setup = null) where T : HeroCommon
    {
        return Engine.Prefab(() =>
        {
            GameObject go = Build.Go(name);
            go.AddComponent<CharacterController>();
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            HeroSourceEffect sound = go.AddComponent<HeroSourceEffect>();
            sound.attackClip = Build.Clip(name + "_attack");
            sound.moveClip = Build.Clip(name + "_move");
            sound.idleClip = Build.Clip(name + "_idle");
            sound.specialClip = Build.Clip(name + "_special");
            T hero = go.AddComponent<T>();
            hero.hpTotal = hp;
            hero.attack = attack;
            hero.interval = interval;
            hero.attackDistance = attackDistance;
            hero.identifyDistance = 12;
            hero.speed = speed;
            hero.sliderUIPrefab = sliderUI;
            hero.bingdong = bingdong;
            hero.aperture = aperture;
            hero.Dizziness = dizziness;
            Build.Add<SkinnedMeshRenderer>("Body", go.transform).material = new Material { name = name };
            setup?.Invoke(hero, go.transform);
            return go;
        });
    }

    /// <summary>A projectile: its Arms script on a visible body with a sound source.</summary>
    static GameObject Arm<T>(string name, Action<T, Transform> setup) where T : Arms
    {
        return Engine.Prefab(() =>
        {
            GameObject go = Build.Go(name);
            go.AddComponent<MeshRenderer>().material = new Material { name = name };
            go.AddComponent<AudioSource>();
            setup(go.AddComponent<T>(), go.transform);
            return go;
        });
    }

    static ParticleSystem Particle(string name, Transform parent)
    {
        return Build.Add<ParticleSystem>(name, parent);
    }

    /// <summary>An empty child at a local place (+z is the hero's front).</summary>
    static Transform Point(string name, Transform parent, float x, float y, float z)
    {
        Transform t = Build.Go(name, parent).transform;
        t.localPosition = new Vector3(x, y, z);
        return t;
    }
}
