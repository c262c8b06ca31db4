/*
 * Compares how fast Unity game time advances against the system clock and nudges Time.timeScale
 * toward one-to-one. When created, the static instance subscribes to the per-frame FrameUpdate
 * notification. Every SamplingRate frames it records a time pair, measures the ratio against the
 * oldest pair in a short queue, and moves timeScale by a fifth of the gap.
 */
using System;
using System.Collections;

using UnityEngine;

public class TimerChecker
{
    private class SamplingPair
    {
        public float unityStartTime;
        public System.DateTime systemStartTime;
    }

    public const int WINDOW_LENGTH = 5;
    private int samplingRate;

    Queue samplingWindow = new Queue();

    private TimerChecker() {
        Debugger.Log("TimeChecker intantiated");
        NotificationService<float>.AddListener("FrameUpdate", Update);
        Sample();
    }

    private static TimerChecker mInstance = new TimerChecker();

    public int SamplingRate
    {
        get { return this.samplingRate; }
        set
        {
            this.samplingRate = value;
        }
    }
    
    public static TimerChecker Instance
    {
        get {
            return mInstance;
        }
    }

    public void Sample()
    {
        SamplingPair first = new SamplingPair();
        first.unityStartTime = UnityEngine.Time.time;
        first.systemStartTime = System.DateTime.Now;
        
        this.samplingWindow.Enqueue(first);
    }

    public double GetTimeRatio()
    {
        float unitytime = UnityEngine.Time.time;
        System.DateTime systime = System.DateTime.Now;

        SamplingPair oldest;
        // With fewer than five entries, the oldest pair stays queued; from five on it is removed,
        // which keeps the window at about five samples.
        if (this.samplingWindow.Count < WINDOW_LENGTH)
        {
            oldest = (SamplingPair) this.samplingWindow.Peek();
        }
        else
        {
            oldest = (SamplingPair) this.samplingWindow.Dequeue();
        }

        return (unitytime - oldest.unityStartTime) / (systime - oldest.systemStartTime).TotalSeconds;
    }

    private void Update(float delta)
    {
        if (UnityEngine.Time.frameCount % this.SamplingRate == 0)
        {
            Instance.Sample();
            float ratio = (float) GetTimeRatio();
            Debugger.Log("Time ratio = " + ratio + " TimeScale is " + Time.timeScale);
            // Time.time is scaled, so raising timeScale speeds it up. Example: 9.5 s of game time
            // over 10 s of clock time gives a ratio of 0.95, which raises timeScale by 0.01.
            Time.timeScale = Time.timeScale + ((1.0f - ratio) / 5f);
        }
    }
}
