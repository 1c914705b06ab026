// Stand-in for the screen fader asset. Every call queues a step and returns the Fader; the steps
// run one after another, in scaled time. Nothing is drawn: a screen fade only takes its time, and
// fading an object shows or hides it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fader : MonoBehaviour
{
    static Fader instance;
    readonly Queue<IEnumerator> steps = new Queue<IEnumerator>();
    bool running;

    // Made on first use and kept across scene loads.
    public static Fader Instance
    {
        get
        {
            if (instance == null)
            {
                var holder = new GameObject("Fader");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<Fader>();
            }
            return instance;
        }
    }

    public Fader SetColor(Color value) => Add(0, null, null);
    public Fader FadeIn(float time) => Add(time, null, null);
    public Fader FadeOut(float time) => Add(time, null, null);
    // Fades the object out of sight; it is inactive at the end.
    public Fader FadeIn(GameObject target, float time) => Add(time, null, () => target.SetActive(false));
    // Brings the object into sight; it is active at once.
    public Fader FadeOut(GameObject target, float time) => Add(time, () => target.SetActive(true), null);
    public Fader StartCoroutine(MonoBehaviour owner, string methodName) => Add(0, () => owner.StartCoroutine(methodName), null);
    public Fader StartCoroutine(MonoBehaviour owner, IEnumerator routine) => Add(0, () => owner.StartCoroutine(routine), null);

    Fader Add(float time, Action first, Action last)
    {
        steps.Enqueue(Step(time, first, last));
        if (!running) StartCoroutine(Run());
        return this;
    }

    IEnumerator Step(float time, Action first, Action last)
    {
        first?.Invoke();
        if (time > 0) yield return new WaitForSeconds(time);
        last?.Invoke();
    }

    IEnumerator Run()
    {
        running = true;
        while (steps.Count > 0) yield return steps.Dequeue();
        running = false;
    }
}
