// Stand-in for the iTween animation asset: Hash, MoveTo with the keys Controller passes, ScaleTo for
// GameManager, and the two ease types used. A tween is a component on the animated object that runs
// in scaled time, also while the object is hidden, and removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBounce }

    Hashtable args;
    bool scale;

    // Keys match in any case.
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Begin(target, args, false);
    public static void ScaleTo(GameObject target, Hashtable args) => Begin(target, args, true);

    static void Begin(GameObject target, Hashtable args, bool scale)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.scale = scale;
        tween.StartCoroutine(tween.Run());
    }

    Vector3 Value
    {
        get => scale ? transform.localScale : transform.localPosition;
        set { if (scale) transform.localScale = value; else transform.localPosition = value; }
    }

    float Number(string key, float otherwise) => args[key] == null ? otherwise : Convert.ToSingle(args[key]);

    // Starts next frame, or after the delay, from where the object is then; a time of 0 lands at once.
    IEnumerator Run()
    {
        float start = Time.time + Number("delay", 0), time = Number("time", 1);
        yield return new WaitForSeconds(Number("delay", 0));
        Vector3 from = Value, to = args[scale ? "scale" : "position"] is Vector3 given ? given : new Vector3(Number("x", from.x), Number("y", from.y), from.z);
        while (true)
        {
            float done = time > 0 ? Math.Min(1, (Time.time - start) / time) : 1;
            Value = from + (to - from) * (args["easetype"] is EaseType.easeOutBounce ? Bounce(done) : done);
            if (done >= 1) break;
            yield return null;
        }
        Destroy(this);
        if (args["oncomplete"] is string method && method != "")
            ((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage(method);
    }

    static float Bounce(float p)
    {
        if (p < 1 / 2.75f) return 7.5625f * p * p;
        if (p < 2 / 2.75f) return 7.5625f * (p -= 1.5f / 2.75f) * p + 0.75f;
        if (p < 2.5f / 2.75f) return 7.5625f * (p -= 2.25f / 2.75f) * p + 0.9375f;
        return 7.5625f * (p -= 2.625f / 2.75f) * p + 0.984375f;
    }
}
