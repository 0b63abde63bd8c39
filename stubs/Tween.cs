/*
 * Stand-ins for the DOTween tweens (DOLocalMove, DOLocalMoveX, DOScale, DOFade, OnComplete) and
 * iTween's ColorFrom that the scripts call: each tween runs over its time on the frame loop, then
 * calls its OnComplete. A tween whose target is destroyed stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        static List<Tweener> running;
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        TweenCallback complete;

        internal static Tweener Start(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (running == null)
            {
                running = new List<Tweener>();
                Engine.LateFrame += Step;
            }
            Tweener t = new Tweener { target = target, duration = duration, apply = apply };
            running.Add(t);
            return t;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            complete = action;
            return this;
        }

        static void Step()
        {
            foreach (Tweener t in running.ToList())
            {
                if (t.target == null)
                {
                    running.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                // Progress goes linearly from 0 to 1 here, while DOTween tweens default to an
                // OutQuad ease.
                t.apply(Mathf.Clamp01(t.elapsed / t.duration));
                if (t.elapsed >= t.duration)
                {
                    running.Remove(t);
                    t.complete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return Tweener.Start(target, duration, k => target.localPosition = Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            return Tweener.Start(target, duration, k => target.localPosition = new Vector3(Mathf.Lerp(from, endValue, k), target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return Tweener.Start(target, duration, k => target.localScale = Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = target.color.a;
            return Tweener.Start(target, duration, k => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(from, endValue, k)));
        }
    }
}

/// <summary>iTween's ColorFrom: the object's renderers start at the colour and go back to their own.</summary>
public class iTween
{
    public static void ColorFrom(GameObject target, Color color, float time)
    {
        foreach (Renderer r in target.GetComponentsInChildren<Renderer>())
            foreach (Material m in r.materials.Where(m => m != null))
            {
                Color own = m.color;
                // The colours change linearly here, while iTween eases its tweens by default.
                DG.Tweening.Tweener.Start(target, time, k => m.color = Color.Lerp(color, own, k));
            }
    }
}
