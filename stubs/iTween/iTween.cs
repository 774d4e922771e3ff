// Stand-in for iTween (global namespace): transform tweens set up by hash keys, run by the DOTween stand-in's loop.
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class iTween
{
    /// <summary>
    /// Only four ease types exist here, while iTween's enum has many more, such as easeInQuad and
    /// spring.
    /// </summary>
    public enum EaseType { linear, easeOutCubic, easeOutBounce, easeOutElastic }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>
    /// Only position, rotation, scale, time, islocal, easetype, oncomplete and oncompletetarget are
    /// read. iTween's other keys, such as x, y, z, delay, looptype and oncompleteparams, are
    /// ignored here.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Vector3 to = (Vector3)args["position"];
        if (IsLocal(args)) Run(target, args, Tweens.Start(t, t.localPosition, to, Duration(args), p => t.localPosition = p, Tweens.Lerp));
        else Run(target, args, Tweens.Start(t, t.position, to, Duration(args), p => t.position = p, Tweens.Lerp));
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        RotateTo(target, Hash("rotation", rotation, "time", time));
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Vector3 to = (Vector3)args["rotation"];
        bool local = IsLocal(args);
        Vector3 from = (local ? t.localRotation : t.rotation).eulerAngles;
        Run(target, args, Tweens.Start(t, from, Tweens.Nearest(from, to), Duration(args), e =>
        {
            if (local) t.localRotation = Quaternion.Euler(e);
            else t.rotation = Quaternion.Euler(e);
        }, Tweens.Lerp));
    }

    // Called every frame: turns a time-scaled step of the way toward the rotation.
    public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
    {
        Transform t = target.transform;
        Vector3 from = t.rotation.eulerAngles;
        float step = Mathf.Min(1f, Time.deltaTime / time);
        t.rotation = Quaternion.Euler(Tweens.Lerp(from, Tweens.Nearest(from, rotation), step));
    }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        ScaleFrom(target, Hash("scale", scale, "time", time));
    }

    // Jumps to "scale" and tweens back to the current scale.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Run(target, args, Tweens.Start(t, t.localScale, (Vector3)args["scale"], Duration(args), s => t.localScale = s, Tweens.Lerp).From());
    }

    // Jitters the local position within amount, dying down, and ends where it started.
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Transform t = target.transform;
        // Here the jitter follows fixed sine waves and so repeats exactly, while iTween shakes by
        // random offsets.
        Tweener tween = Tweens.Start(t, t.localPosition, amount, time, p => t.localPosition = p, (start, a, k) =>
        {
            float fade = 1f - k;
            return start + new Vector3(a.x * Mathf.Sin(k * 41f), a.y * Mathf.Sin(k * 53f), a.z * Mathf.Sin(k * 67f)) * fade;
        });
        tween.curve = Curves.Linear;
    }

    static float Duration(Hashtable args)
    {
        return args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
    }

    static bool IsLocal(Hashtable args)
    {
        return args.ContainsKey("islocal") && (bool)args["islocal"];
    }

    // Sets the ease ("easetype", by default iTween's easeOutExpo) and, when "oncomplete" is given, sends that
    // message to "oncompletetarget" (by default the tweened object) when the tween ends.
    static void Run(GameObject target, Hashtable args, Tweener tween)
    {
        tween.curve = args.ContainsKey("easetype") ? Curve((EaseType)args["easetype"]) : Curves.OutExpo;
        string message = args["oncomplete"] as string;
        if (message == null) return;
        GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
        tween.OnComplete(() =>
        {
            if (receiver != null) receiver.transform.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        });
    }

    static Func<float, float> Curve(EaseType ease)
    {
        switch (ease)
        {
            case EaseType.linear: return Curves.Linear;
            case EaseType.easeOutCubic: return Curves.OutCubic;
            case EaseType.easeOutBounce: return Curves.OutBounce;
            default: return Curves.OutElastic;
        }
    }
}
