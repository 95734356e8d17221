// Stand-in for the iTween tweening library: each tween is a component that runs over the frames for
// its time, then sends oncomplete with oncompleteparams to oncompletetarget. A punch ends where it
// began.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutQuad, easeInExpo, easeOutExpo }

    private enum Kind { Move, Scale, Rotate, PunchScale, PunchPosition }

    private Kind kind;
    private Vector3 from, to, amount;
    private bool isLocal;
    private float duration, elapsed;
    private Hashtable args = new Hashtable();

    public static Hashtable Hash(params object[] pairs)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Add(target, Kind.Move, args, local ? target.transform.localPosition : target.transform.position, (Vector3)args["position"], local);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Add(target, Kind.Scale, args, target.transform.localScale, (Vector3)args["scale"], true);
    }

    public static void RotateBy(GameObject target, Vector3 amount, float time)
    {
        Add(target, Kind.Rotate, Hash("amount", amount, "time", time), Vector3.zero, amount * 360f, true);
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Add(target, Kind.PunchScale, Hash("amount", amount, "time", time), target.transform.localScale, amount, true);
    }

    public static void PunchPosition(GameObject target, Hashtable args)
    {
        Add(target, Kind.PunchPosition, args, target.transform.localPosition, (Vector3)args["amount"], true);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Finish(false);
    }

    private static void Add(GameObject target, Kind kind, Hashtable args, Vector3 from, Vector3 to, bool local)
    {
        // A new tween of a kind takes over from one still running on the object.
        foreach (iTween old in target.GetComponents<iTween>().Where(t => t.kind == kind)) old.Finish(false);
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.from = from;
        tween.to = to;
        tween.isLocal = local;
        // Only time is read, and easetype, delay and other keys are ignored, so moves, scales and
        // rotations run linearly from the first frame, unlike iTween.
        tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        Apply(t);
        if (t >= 1f) Finish(true);
    }

    private void Apply(float t)
    {
        Transform tr = transform;
        // A punch is a single swell that returns to the start rather than iTween's repeated
        // shaking. For example, at t = 0.4 it is sin(0.4π)·0.6 ≈ 0.57 of the amount.
        float punch = (float)System.Math.Sin(System.Math.PI * t) * (1f - t);
        switch (kind)
        {
            case Kind.Move:
                Vector3 p = Vector3.Lerp(from, to, t);
                if (isLocal) tr.localPosition = p; else tr.position = p;
                break;
            case Kind.Scale:
                tr.localScale = Vector3.Lerp(from, to, t);
                break;
            case Kind.Rotate:
                Vector3 step = to * t - amount;
                amount = to * t;
                tr.Rotate(step.x, step.y, step.z);
                break;
            case Kind.PunchScale:
                tr.localScale = from + to * punch;
                break;
            case Kind.PunchPosition:
                tr.localPosition = from + to * punch;
                break;
        }
    }

    private void Finish(bool completed)
    {
        Destroy(this);
        if (!completed || !args.ContainsKey("oncomplete")) return;
        GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
        target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }
}
