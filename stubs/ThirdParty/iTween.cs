// Stand-in for the iTween tweening library (not available here): only the members the game calls.
// MoveTo and LookTo each add an iTween component to the target that runs the tween in Update and
// removes itself when done; a new tween of the same kind replaces the running one. As in iTween,
// a move takes its start position (and, by speed, its time) on its first frame, not at the call.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutQuart }

    enum Kind { Move, Look }

    Kind kind;
    EaseType ease;
    float duration;
    float elapsed;
    bool finished;
    Vector3 fromPosition, toPosition;
    float fromAngle;
    Vector3 lookPoint;
    Transform lookTransform;
    float speed;

    // Key/value pairs: Hash("position", p, "speed", 3f). Keys are matched without case.
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash needs key/value pairs, got an odd number of arguments");
            return table;
        }
        for (int i = 0; i < args.Length; i += 2)
        {
            string key = args[i] as string;
            if (key == null)
            {
                Debug.LogError("iTween.Hash key " + args[i] + " is not a string");
                continue;
            }
            table[key.ToLowerInvariant()] = args[i + 1];
        }
        return table;
    }

    // Keys: "position" (Vector3 or Transform), "speed" (units per second) or "time" (seconds),
    // "easetype" (EaseType or its name).
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        object pos = args["position"];
        if (pos == null)
        {
            Debug.LogError("iTween.MoveTo needs a position");
            return;
        }
        Vector3 to = pos is Transform ? ((Transform)pos).position : pos is Vector2 ? (Vector3)(Vector2)pos : (Vector3)pos;
        float speed = Number(args["speed"], 0f);
        EaseType ease = Ease(args["easetype"]);

        iTween running = Running(target, Kind.Move);
        // The same request again (the AI repeats it every frame) keeps the running tween going.
        if (running != null && running.toPosition == to && running.speed == speed && running.ease == ease) return;
        Stop(running);

        var tween = target.AddComponent<iTween>();
        tween.kind = Kind.Move;
        tween.toPosition = to;
        tween.speed = speed;
        tween.duration = Number(args["time"], 1f);
        tween.ease = ease;
    }

    // Keys: "looktarget" (Vector3 or Transform), "time" (seconds), "easetype", "axis". The game
    // is 2D top-down, so the turn is about z only and brings the object's up onto the target.
    public static void LookTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        object look = args["looktarget"];
        if (look == null)
        {
            Debug.LogError("iTween.LookTo needs a looktarget");
            return;
        }
        Stop(Running(target, Kind.Look));
        var tween = target.AddComponent<iTween>();
        tween.kind = Kind.Look;
        tween.lookTransform = look as Transform;
        tween.lookPoint = look is Transform ? ((Transform)look).position : look is Vector2 ? (Vector3)(Vector2)look : (Vector3)look;
        tween.fromAngle = target.transform.eulerAngles.z;
        tween.duration = Number(args["time"], 1f);
        tween.ease = Ease(args["easetype"]);
    }

    static float Number(object value, float fallback)
    {
        if (value == null) return fallback;
        return System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    static EaseType Ease(object value)
    {
        if (value is EaseType) return (EaseType)value;
        EaseType parsed;
        if (value is string && System.Enum.TryParse((string)value, true, out parsed)) return parsed;
        return EaseType.linear;
    }

    static iTween Running(GameObject target, Kind kind)
    {
        foreach (var t in target.GetComponentsInChildren<iTween>(true))
            if (t.gameObject == target && t.kind == kind && !t.finished) return t;
        return null;
    }

    static void Stop(iTween tween)
    {
        if (tween == null) return;
        tween.finished = true;
        Destroy(tween);
    }

    static float Evaluate(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInOutQuart:
                if (t < 0.5f) return 8f * t * t * t * t;
                float u = 1f - t;
                return 1f - 8f * u * u * u * u;
            default:
                return t;
        }
    }

    void Start()
    {
        fromPosition = transform.position;
        if (speed > 0f) duration = Vector3.Distance(fromPosition, toPosition) / speed;
    }

    float TargetAngle()
    {
        if (lookTransform != null) lookPoint = lookTransform.position;
        Vector3 d = lookPoint - transform.position;
        if (d.x == 0f && d.y == 0f) return fromAngle;
        return Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - 90f;
    }

    void Update()
    {
        if (finished) return;
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        float e = Evaluate(ease, t);
        if (kind == Kind.Move)
        {
            transform.position = t >= 1f ? toPosition : Vector3.Lerp(fromPosition, toPosition, e);
        }
        else
        {
            Vector3 euler = transform.eulerAngles;
            float angle = t >= 1f ? TargetAngle() : Mathf.LerpAngle(fromAngle, TargetAngle(), e);
            transform.rotation = Quaternion.Euler(euler.x, euler.y, angle);
        }
        if (t >= 1f)
        {
            finished = true;
            Destroy(this);
        }
    }
}
