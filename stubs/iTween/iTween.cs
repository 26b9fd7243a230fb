// Stand-in for iTween, the tween library that the Unity project used, written for the console host.
// It has only the calls the game's scripts make: ScaleTo (Vector3 and Hashtable forms), MoveAdd,
// RotateAdd, PunchScale, Hash and EaseType. Each call adds a small runner component to the target
// that animates it over game time (Time.deltaTime) in Update and removes itself when done.
// A new scale tween (ScaleTo or PunchScale) on an object replaces the one still running there,
// so two scale tweens never fight; the Add tweens move by increments and simply add up.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, spring }

    private enum Kind { ScaleTo, Punch, MoveAdd, RotateAdd }

    // The running scale tween of each object; weak, so it keeps no object alive.
    private static readonly ConditionalWeakTable<GameObject, Runner> scaleRunners =
        new ConditionalWeakTable<GameObject, Runner>();

    private iTween() { }

    /// <summary>Builds a Hashtable from alternating key/value arguments.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args == null || args.Length % 2 != 0)
            throw new ArgumentException("iTween.Hash needs key/value pairs");
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.ScaleTo, scale, time, 0f, EaseType.linear);
    }

    /// <summary>Keys (any case): scale, time, delay, easetype (EaseType or its name),
    /// islocal and ignoretimescale (accepted: scale is always local, and the host's game time
    /// has no time scale).</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        if (args == null) throw new ArgumentNullException("args");
        Vector3 scale = new Vector3(1f, 1f, 1f);
        bool hasScale = false;
        float time = 1f, delay = 0f;
        EaseType ease = EaseType.linear;
        foreach (DictionaryEntry entry in args)
        {
            string key = Convert.ToString(entry.Key).ToLowerInvariant();
            object value = entry.Value;
            switch (key)
            {
                case "scale": scale = (Vector3)value; hasScale = true; break;
                case "time": time = Convert.ToSingle(value); break;
                case "delay": delay = Convert.ToSingle(value); break;
                case "easetype":
                    ease = value is string
                        ? (EaseType)Enum.Parse(typeof(EaseType), (string)value, true)
                        : (EaseType)value;
                    break;
                case "islocal": case "ignoretimescale": break;
                default: throw new ArgumentException("iTween.ScaleTo: unsupported key '" + key + "'");
            }
        }
        if (!hasScale) throw new ArgumentException("iTween.ScaleTo needs a 'scale'");
        Launch(target, Kind.ScaleTo, scale, time, delay, ease);
    }

    /// <summary>Adds amount to the local position over time.</summary>
    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.MoveAdd, amount, time, 0f, EaseType.linear);
    }

    /// <summary>Adds the Euler angles (degrees) to the local rotation over time.</summary>
    public static void RotateAdd(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.RotateAdd, amount, time, 0f, EaseType.linear);
    }

    /// <summary>Swings the local scale by up to about amount in a decaying oscillation that ends
    /// back at the starting scale.</summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Punch, amount, time, 0f, EaseType.linear);
    }

    private static void Launch(GameObject target, Kind kind, Vector3 amount, float time, float delay, EaseType ease)
    {
        if (target == null) throw new ArgumentNullException("target");
        Runner runner = target.AddComponent<Runner>();
        runner.Setup(target, kind, amount, time, delay, ease);
        if (kind == Kind.ScaleTo || kind == Kind.Punch)
        {
            Runner previous;
            if (scaleRunners.TryGetValue(target, out previous) && previous != null) previous.Stop();
            scaleRunners.AddOrUpdate(target, runner);
        }
    }

    // Eased fraction for p in 0..1; exactly 0 at 0 and 1 at 1.
    private static float Ease(EaseType ease, float p)
    {
        if (p >= 1f) return 1f;
        if (ease == EaseType.spring)   // damped swing: passes 1 at p=0.2, overshoots ~9% at p=0.4
            return 1f - Mathf.Exp(-6f * p) * Mathf.Sin((2.5f * p + 0.5f) * Mathf.PI);
        return p;
    }

    // Punch offset factor: three decaying swings, 0 at both ends.
    private static float Punch(float p)
    {
        return Mathf.Sin(p * Mathf.PI * 6f) * Mathf.Exp(-3f * p);
    }

    private sealed class Runner : MonoBehaviour
    {
        private GameObject target;
        private Kind kind;
        private Vector3 amount, start;
        private float time, delay, elapsed, applied;
        private EaseType ease;
        private bool armed, started, stopped;

        internal void Setup(GameObject target, Kind kind, Vector3 amount, float time, float delay, EaseType ease)
        {
            this.target = target; this.kind = kind; this.amount = amount;
            this.time = time; this.delay = delay; this.ease = ease;
            armed = true;
        }

        internal void Stop()
        {
            if (stopped) return;
            stopped = true;
            Destroy(this);
        }

        void Update()
        {
            if (stopped) return;
            if (!armed || target == null) { Stop(); return; }   // e.g. a copy made by Instantiate
            if (delay > 0f) { delay -= Time.deltaTime; return; }
            Transform t = target.transform;
            if (!started) { started = true; start = t.localScale; }   // start value when it begins
            elapsed += Time.deltaTime;
            float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
            float e = Ease(ease, p);
            switch (kind)
            {
                case Kind.ScaleTo:
                    t.localScale = p >= 1f ? amount : start + (amount - start) * e;
                    break;
                case Kind.Punch:
                    t.localScale = p >= 1f ? start : start + amount * Punch(p);
                    break;
                case Kind.MoveAdd:
                    t.localPosition = t.localPosition + amount * (e - applied);
                    break;
                case Kind.RotateAdd:
                    t.localEulerAngles = t.localEulerAngles + amount * (e - applied);
                    break;
            }
            applied = e;
            if (p < 1f) return;
            Runner owner;
            if (scaleRunners.TryGetValue(target, out owner) && ReferenceEquals(owner, this))
                scaleRunners.Remove(target);
            Stop();
        }
    }
}
