// Stands in for iTween: each tween is an iTween component on its target that moves, scales, rotates, fades or counts a value frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    public enum LoopType { none, loop, pingPong }

    // The running tweens that Stop() ends.
    public static List<iTween> tweens = new List<iTween>();

    private string kind;
    private bool add;
    private Hashtable args;
    private float time, delay, elapsed;
    private EaseType ease;
    private LoopType loop;
    private bool local, begun, stopped, reverse;
    private Vector3 from, to;
    private Vector3[] path;
    private Renderer[] renderers;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", false); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", true); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", false); }
    public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, "scale", true); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", false); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", true); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", false); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "fade", false); }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Hash("amount", amount, "time", time), "shake", false);
    }

    public static void Stop()
    {
        foreach (iTween tween in tweens.ToArray())
        {
            tween.Kill();
        }
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Kill();
        }
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (name.Equals(tween.args["name"])) tween.Kill();
        }
    }

    private static void Launch(GameObject target, Hashtable args, string kind, bool add)
    {
        // A new tween of a kind replaces the one of that kind already on the object; value tweens run side by side.
        if (kind != "value")
        {
            foreach (iTween old in target.GetComponents<iTween>())
            {
                if (old.kind == kind && !old.stopped)
                {
                    old.Kill();
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.add = add;
        tween.args = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            tween.args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        tween.time = tween.Float("time", 1f);
        tween.delay = tween.Float("delay", 0f);
        tween.local = tween.args["islocal"] is bool && (bool)tween.args["islocal"];
        object easeArg = tween.args["easetype"];
        tween.ease = easeArg is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)easeArg, true) : easeArg != null ? (EaseType)easeArg : EaseType.easeOutExpo;
        object loopArg = tween.args["looptype"];
        tween.loop = loopArg is string ? (LoopType)Enum.Parse(typeof(LoopType), (string)loopArg, true) : loopArg != null ? (LoopType)loopArg : LoopType.none;
        tweens.Add(tween);
    }

    private float Float(string key, float fallback)
    {
        return args[key] == null ? fallback : Convert.ToSingle(args[key]);
    }

    private void Kill()
    {
        stopped = true;
        tweens.Remove(this);
        Destroy(this);
    }

    private void OnDestroy()
    {
        tweens.Remove(this);
    }

    private void Update()
    {
        if (stopped)
        {
            return;
        }
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!begun)
        {
            begun = true;
            Begin();
        }
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(reverse ? 1f - t : t);
        if (t < 1f)
        {
            return;
        }
        if (loop != LoopType.none)
        {
            elapsed = 0f;
            reverse = loop == LoopType.pingPong && !reverse;
            return;
        }
        Kill();
        if (args["oncomplete"] is string)
        {
            GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
            Send(target, (string)args["oncomplete"], args["oncompleteparams"]);
        }
    }

    private void Begin()
    {
        from = Get();
        to = from;
        float distance = 0f;
        if (kind == "shake")
        {
            to = (Vector3)args["amount"];
        }
        else if (kind == "fade")
        {
            to.x = Float("alpha", from.x);
        }
        else if (kind == "move" && args["path"] is Vector3[])
        {
            // The path starts where the object stands.
            List<Vector3> points = new List<Vector3>((Vector3[])args["path"]);
            if (points.Count == 0 || points[0] != from)
            {
                points.Insert(0, from);
            }
            path = points.ToArray();
            for (int i = 1; i < path.Length; i++)
            {
                distance += (path[i] - path[i - 1]).magnitude;
            }
        }
        else if (kind != "value")
        {
            to = new Vector3(Axis("x", from.x), Axis("y", from.y), Axis("z", from.z));
            distance = (to - from).magnitude;
        }
        if (args["speed"] != null && kind != "value")
        {
            time = distance / Float("speed", 1f);
        }
    }

    private float Axis(string key, float current)
    {
        if (args[key] == null)
        {
            return current;
        }
        return add ? current + Float(key, 0f) : Float(key, 0f);
    }

    private Vector3 Get()
    {
        switch (kind)
        {
            case "scale": return transform.localScale;
            case "rotate": return local ? transform.localEulerAngles : transform.eulerAngles;
            case "fade":
                renderers = GetComponentsInChildren<Renderer>();
                return new Vector3(renderers.Length > 0 ? renderers[0].material.color.a : 0f, 0f, 0f);
            case "value": return Vector3.zero;
            default: return local ? transform.localPosition : transform.position;
        }
    }

    private void Set(Vector3 value)
    {
        switch (kind)
        {
            case "scale": transform.localScale = value; break;
            case "rotate": if (local) transform.localEulerAngles = value; else transform.eulerAngles = value; break;
            case "fade":
                foreach (Renderer renderer in renderers)
                {
                    Color color = renderer.material.color;
                    color.a = value.x;
                    renderer.material.color = color;
                }
                break;
            default: if (local) transform.localPosition = value; else transform.position = value; break;
        }
    }

    private void Apply(float t)
    {
        float e = Ease(ease, t);
        if (kind == "value")
        {
            if (args["onupdate"] is string)
            {
                GameObject target = args["onupdatetarget"] as GameObject ?? gameObject;
                Send(target, (string)args["onupdate"], Lerp(args["from"], args["to"], e));
            }
        }
        else if (kind == "shake")
        {
            // Random offsets within the amount, shrinking to nothing by the end.
            float left = t >= 1f ? 0f : 1f - t;
            Set(from + new Vector3(to.x * UnityEngine.Random.Range(-1f, 1f), to.y * UnityEngine.Random.Range(-1f, 1f), to.z * UnityEngine.Random.Range(-1f, 1f)) * left);
        }
        else
        {
            Set(path != null ? PathPoint(path, e) : from + (to - from) * e);
        }
    }

    private static object Lerp(object a, object b, float e)
    {
        if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * e;
        if (a is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)a) * e;
        if (a is Color) return (Color)a + ((Color)b - (Color)a) * e;
        float fa = Convert.ToSingle(a);
        return fa + (Convert.ToSingle(b) - fa) * e;
    }

    private static void Send(GameObject target, string method, object value)
    {
        if (value == null)
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    // A Catmull-Rom curve through the points.
    private static Vector3 PathPoint(Vector3[] p, float t)
    {
        int n = p.Length - 1;
        if (n < 1)
        {
            return p[0];
        }
        float u = Mathf.Clamp01(t) * n;
        int i = Mathf.Min((int)u, n - 1);
        u -= i;
        Vector3 a = p[Mathf.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Mathf.Min(i + 2, n)];
        return ((b * 3f - a - c * 3f + d) * (u * u * u) + (a * 2f - b * 5f + c * 4f - d) * (u * u) + (c - a) * u + b * 2f) * 0.5f;
    }

    private static float Ease(EaseType type, float t)
    {
        int index = (int)type;
        if (type == EaseType.spring)
        {
            return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        }
        if (type == EaseType.linear || type == EaseType.punch)
        {
            return t;
        }
        // Each family comes as In, Out, InOut, built from its In curve.
        int family = index < 21 ? index / 3 : 7 + (index - 23) / 3;
        int mode = index < 21 ? index % 3 : (index - 23) % 3;
        if (mode == 0) return EaseIn(family, t);
        if (mode == 1) return 1f - EaseIn(family, 1f - t);
        return t < 0.5f ? EaseIn(family, 2f * t) * 0.5f : 1f - EaseIn(family, 2f - 2f * t) * 0.5f;
    }

    private static float EaseIn(int family, float t)
    {
        switch (family)
        {
            case 4: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case 6: return 1f - Mathf.Sqrt(1f - t * t);
            case 7: return 1f - BounceOut(1f - t);
            case 8: return t * t * (2.70158f * t - 1.70158f);
            case 9: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
            default: return Mathf.Pow(t, family + 2);
        }
    }

    private static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
