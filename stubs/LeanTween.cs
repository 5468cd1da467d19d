// Replacement for LeanTween (not served by NuGet): tweens of an LTRect's position and alpha, advanced
// each frame by a hidden object made on first use, each calling its callback once at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Only two ease types exist here, unlike LeanTween, which defines many more.
/// </summary>
public enum LeanTweenType { linear, easeOutQuad }

public class LTRect
{
    public Rect rect;
    public float alpha = 1;
    public LTRect(float x, float y, float width, float height) { rect = new Rect(x, y, width, height); }
}

public class LTDescr
{
    internal Action<float> apply;
    internal float time, passed;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
}

public class LeanTween : MonoBehaviour
{
    internal static LeanTween runner;
    readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(LTRect ltRect, Vector2 to, float time)
    {
        Rect from = ltRect.rect;
        return Add(time, t => ltRect.rect = new Rect(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.width, from.height));
    }

    public static LTDescr alpha(LTRect ltRect, float to, float time)
    {
        float from = ltRect.alpha;
        return Add(time, t => ltRect.alpha = from + (to - from) * t);
    }

    static LTDescr Add(float time, Action<float> apply)
    {
        if (runner == null) runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        var tween = new LTDescr { apply = apply, time = time };
        runner.tweens.Add(tween);
        return tween;
    }

    public virtual void Update()
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            tween.passed = Math.Min(tween.passed + Time.deltaTime, tween.time);
            float t = tween.passed / tween.time;
            tween.apply(tween.ease == LeanTweenType.easeOutQuad ? t * (2 - t) : t);
            if (tween.passed < tween.time) continue;
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }
}
