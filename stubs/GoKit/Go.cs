// Stand-in for the GoKit tween library: a tween to a local position, run by waitForCompletion.
using System;
using System.Collections;
using UnityEngine;

public enum GoEaseType { SineInOut }

public class GoTweenConfig
{
    internal Vector3 target;
    internal GoEaseType ease;

    public GoTweenConfig localPosition(Vector3 endValue) { target = endValue; return this; }
    public GoTweenConfig setEaseType(GoEaseType easeType) { ease = easeType; return this; }
}

public class GoTween
{
    private readonly Transform target;
    private readonly float duration;
    private readonly GoTweenConfig config;

    internal GoTween(Transform target, float duration, GoTweenConfig config)
    {
        this.target = target; this.duration = duration; this.config = config;
    }

    /// <summary>Moves the transform over the duration in game time, with the config's ease.</summary>
    public IEnumerator waitForCompletion()
    {
        Vector3 from = target.localPosition;
        for (float elapsed = 0; elapsed < duration; )
        {
            yield return null;
            elapsed += Time.deltaTime;
            float t = Math.Min(elapsed / duration, 1);
            if (config.ease == GoEaseType.SineInOut)
                t = (float)(1 - Math.Cos(t * Math.PI)) / 2;
            target.localPosition = Vector3.Lerp(from, config.target, t);
        }
    }
}

public static class Go
{
    public static GoTween to(Transform target, float duration, GoTweenConfig config)
    {
        return new GoTween(target, duration, config);
    }
}
