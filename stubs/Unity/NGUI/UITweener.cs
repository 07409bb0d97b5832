// Stand-in for NGUI's UITweener (Unity UI plug-in): base of the tweens. While enabled it moves its factor
// from 0 to 1 (forward) or 1 to 0 (reverse) over `duration` seconds of frames; at the end it applies the end
// value, disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    // +1 forward, -1 reverse.
    float mDirection = 1f;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    protected virtual void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor = System.Math.Clamp(mFactor + step * mDirection, 0f, 1f);
        Sample(mFactor);
        bool finished = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    void Sample(float factor)
    {
        OnUpdate(factor, factor >= 1f || factor <= 0f);
    }

    // Applies the value at factor (0 = from, 1 = to).
    protected abstract void OnUpdate(float factor, bool isFinished);
}
