// Stand-in for the iTween tweening plug-in (global namespace): only the calls the game's scripts make.
// A tween is an iTween component on the tweened GameObject, stepped in Update by Time.deltaTime
// (unscaled with "ignoretimescale"), removing itself when done; "onupdate"/"oncomplete" are sent by
// name to "onupdatetarget"/"oncompletetarget" or else the tweened object. The *Update calls step at
// once, one frame's fraction toward their target. Defaults as iTween documents them: time 1 s,
// easetype easeOutExpo, space Self.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only four of iTween's ease types exist in this stub.
    /// </summary>
    public enum EaseType
    {
        linear, easeInOutQuad, easeInOutSine, easeOutExpo
    }

    private enum Kind { None, MoveAdd, MoveTo, RotateAdd, ScaleAdd, Punch, Fade, Value }

    private Kind _kind;
    private Hashtable _args;
    private float _time, _applied;
    private double _elapsed;
    private EaseType _ease;
    private bool _unscaled, _local, _done;
    private Space _space;
    private Vector3 _amount, _from, _to, _lastPunch;
    private List<Renderer> _renderers;
    private List<float> _fromAlpha;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        // With an odd number of arguments, this stub silently drops the last key, whereas iTween's
        // Hash logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        MoveAdd(target, Hash("amount", amount, "time", time));
    }

    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, Kind.MoveAdd, args); }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }

    public static void RotateAdd(GameObject target, Vector3 amount, float time)
    {
        RotateAdd(target, Hash("amount", amount, "time", time));
    }

    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, Kind.RotateAdd, args); }

    public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, Kind.ScaleAdd, args); }

    public static void PunchPosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Punch, Hash("amount", amount, "time", time));
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        Launch(target, Kind.Fade, Hash("alpha", alpha, "time", time));
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

    public static void MoveUpdate(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Vector3 goal = (Vector3)args["position"];
        float f = UpdateFraction(Float(args, "time", 1f));
        if (Bool(args, "islocal")) t.localPosition = t.localPosition + (goal - t.localPosition) * f;
        else t.position = t.position + (goal - t.position) * f;
    }

    public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
    {
        Transform t = target.transform;
        Vector3 e = t.eulerAngles;
        float f = UpdateFraction(time);
        t.eulerAngles = new Vector3(e.x + DeltaAngle(e.x, rotation.x) * f, e.y + DeltaAngle(e.y, rotation.y) * f,
                                    e.z + DeltaAngle(e.z, rotation.z) * f);
    }

    private static float UpdateFraction(float time)
    {
        return time > 0f ? Math.Min(1f, Time.deltaTime / time) : 1f;
    }

    private static float DeltaAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    // A new "to" tween (MoveTo, FadeTo, ValueTo) replaces a running one of its kind; a new additive
    // tween (MoveAdd, RotateAdd, ScaleAdd) is dropped while an identical one runs (so a call made every
    // frame keeps one tween going) and otherwise runs alongside; punches always add up.
    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        args = new Hashtable(args);
        foreach (iTween other in target.GetComponents<iTween>())
        {
            if (other._done || other._kind != kind || kind == Kind.Punch) continue;
            if (kind == Kind.MoveAdd || kind == Kind.RotateAdd || kind == Kind.ScaleAdd)
            {
                if (SameArgs(other._args, args)) return;
            }
            else
            {
                other._done = true;
                Destroy(other);
            }
        }

        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._args = args;
        tween.Setup();
        if (!(tween._time > 0f)) tween.Step(1f);
    }

    private static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count) return false;
        foreach (DictionaryEntry entry in a)
            if (!b.ContainsKey(entry.Key) || !Equals(entry.Value, b[entry.Key])) return false;
        return true;
    }

    private void Setup()
    {
        _ease = _args.ContainsKey("easetype") ? (EaseType)_args["easetype"] : EaseType.easeOutExpo;
        _space = _args.ContainsKey("space") ? (Space)_args["space"] : Space.Self;
        _unscaled = Bool(_args, "ignoretimescale");
        _local = Bool(_args, "islocal");
        if (_args.ContainsKey("amount")) _amount = (Vector3)_args["amount"];
        _time = Float(_args, "time", 1f);
        if (_args.ContainsKey("speed"))
        {
            // "speed" is units (degrees) per second along the amount; a negative speed turns the other way.
            float speed = Float(_args, "speed", 1f);
            if (speed < 0f) { _amount = -_amount; speed = -speed; }
            _time = _amount.magnitude / speed;
        }
        switch (_kind)
        {
            case Kind.MoveTo:
                _from = _local ? transform.localPosition : transform.position;
                _to = (Vector3)_args["position"];
                break;
            case Kind.Value:
                _from = new Vector3(Float(_args, "from", 0f), 0f, 0f);
                _to = new Vector3(Float(_args, "to", 0f), 0f, 0f);
                break;
            case Kind.Fade:
                _to = new Vector3(Float(_args, "alpha", 0f), 0f, 0f);
                _renderers = new List<Renderer>();
                _fromAlpha = new List<float>();
                CollectRenderers(transform);
                break;
        }
    }

    private void CollectRenderers(Transform t)
    {
        Renderer r = t.gameObject.GetComponent<Renderer>();
        if (r != null && r.material != null)
        {
            _renderers.Add(r);
            _fromAlpha.Add(r.material.color.a);
        }
        foreach (Transform child in t) CollectRenderers(child);
    }

    private void Update()
    {
        if (_done) return;
        if (_kind == Kind.None) { _done = true; Destroy(this); return; }
        // With ignoretimescale, this stub advances one fixed engine step per frame, even while
        // Time.timeScale is 0; iTween measures real elapsed time in that case.
        _elapsed += _unscaled ? Engine.FixedStep : Time.deltaTime;
        // A small tolerance so that summed frame steps (50 x 0.02 s) end a 1 s tween on time.
        Step(_elapsed >= _time - 1e-5 * Math.Max(1.0, _time) ? 1f : (float)(_elapsed / _time));
    }

    private void Step(float t)
    {
        float e = t >= 1f ? 1f : Ease(_ease, t);
        switch (_kind)
        {
            case Kind.MoveAdd:
                Translate(_amount * (e - _applied));
                break;
            case Kind.Punch:
                Vector3 offset = _amount * (t >= 1f ? 0f : PunchCurve(t));
                Translate(offset - _lastPunch);
                _lastPunch = offset;
                break;
            case Kind.RotateAdd:
                transform.Rotate(_amount * (e - _applied), _space);
                break;
            case Kind.ScaleAdd:
                transform.localScale = transform.localScale + _amount * (e - _applied);
                break;
            case Kind.MoveTo:
                Vector3 p = _from + (_to - _from) * e;
                if (_local) transform.localPosition = p; else transform.position = p;
                break;
            case Kind.Fade:
                for (int i = 0; i < _renderers.Count; i++)
                {
                    if (_renderers[i] == null) continue;
                    Color c = _renderers[i].material.color;
                    c.a = _fromAlpha[i] + (_to.x - _fromAlpha[i]) * e;
                    _renderers[i].material.color = c;
                }
                break;
        }
        _applied = e;
        if (_args.ContainsKey("onupdate"))
            Send("onupdate", _kind == Kind.Value ? (object)(_from.x + (_to.x - _from.x) * e) : null);
        if (t >= 1f)
        {
            _done = true;
            Destroy(this);
            if (_args.ContainsKey("oncomplete")) Send("oncomplete", null);
        }
    }

    private void Translate(Vector3 delta)
    {
        transform.position = transform.position + (_space == Space.Self ? transform.rotation * delta : delta);
    }

    private void Send(string key, object value)
    {
        GameObject receiver = _args[key + "target"] as GameObject;
        if (receiver == null) receiver = gameObject;
        receiver.SendMessage((string)_args[key], value, SendMessageOptions.DontRequireReceiver);
    }

    // Jolt out to about the amount, then a decaying wobble back to rest at t = 1.
    private static float PunchCurve(float t)
    {
        return 1.2f * (1f - t) * (float)Math.Sin(3.0 * Math.PI * t);
    }

    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
            case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
            default: return t;
        }
    }

    private static float Float(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private static bool Bool(Hashtable args, string key)
    {
        return args.ContainsKey(key) && (bool)args[key];
    }
}
