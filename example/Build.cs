/*
 * Small helpers the scene builders share: objects, UI parts and blank placeholder art.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>A new object under parent (or at the root), with the given components.</summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null)
    {
        Image i = Add<Image>(name, parent);
        i.sprite = sprite;
        return i;
    }

    /// <summary>A button with an image and a label child named name + "Text".</summary>
    public static Button Button(string name, Transform parent, string label = "", UnityAction onClick = null)
    {
        Button b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        Text(name + "Text", b.transform, label);
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>A blank placeholder sprite; the same name gives the same sprite.</summary>
    public static Sprite Sprite(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite s))
            sprites[name] = s = new Sprite { name = name };
        return s;
    }

    /// <summary>A silent placeholder clip; the same name gives the same clip.</summary>
    public static AudioClip Clip(string name)
    {
        if (!clips.TryGetValue(name, out AudioClip c))
            clips[name] = c = new AudioClip { name = name };
        return c;
    }

    /// <summary>Win-streak markers: a VictoryOrDefeat with 5 hidden children named name0..name4.</summary>
    public static VictoryOrDefeat Streak(string name, Transform parent)
    {
        VictoryOrDefeat v = Add<VictoryOrDefeat>(name, parent);
        v.childs = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            v.childs[i] = Go(name + i, v.transform, false);
            v.childs[i].AddComponent<Image>().sprite = Sprite("streak");
        }
        return v;
    }

    public static Sprite[] Sprites(params string[] names)
    {
        Sprite[] s = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++)
            s[i] = Sprite(names[i]);
        return s;
    }
}
