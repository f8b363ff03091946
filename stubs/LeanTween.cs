// Stand-in for the LeanTween tweening library: a small working replacement with the calls the scripts make.
// A tween is a component on the moved object that the player loop updates until it arrives.
using System;
using UnityEngine;

public enum LeanTweenType { easeInOutCubic }

public static class LeanTween
{
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var tween = gameObject.AddComponent<LTDescr>();
        tween.from = gameObject.transform.position;
        tween.to = to;
        tween.time = time;
        return tween;
    }
}

public class LTDescr : MonoBehaviour
{
    internal Vector3 from, to;
    internal float time;
    float elapsed;
    Action onComplete;

    // Every tween here eases in and out (cubic), the one ease the scripts use.
    public LTDescr setEase(LeanTweenType ease) { return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    // The player loop here has no time scale to ignore.
    public LTDescr setIgnoreTimeScale(bool ignoreTimeScale) { return this; }

    void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        float t = Mathf.Clamp(elapsed / time, 0, 1);
        t = t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
        transform.position = from + (to - from) * t;
        if (elapsed < time) return;
        Destroy(this);
        if (onComplete != null) onComplete();
    }
}
