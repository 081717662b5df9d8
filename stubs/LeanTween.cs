// Stand-in for the LeanTween tweening library: a sequence runs its delays, moves and actions in
// order, one after the other, on the stand-in engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal IEnumerator run;
}

public class LTSeq
{
    readonly Queue<IEnumerator> steps = new Queue<IEnumerator>();

    internal LTSeq() => Engine.StartCoroutine(null, Run());

    IEnumerator Run()
    {
        yield return null;
        while (steps.Count > 0)
            for (var step = steps.Dequeue(); step.MoveNext();) yield return step.Current;
    }

    static IEnumerator Wait(float delay) { yield return new WaitForSeconds(delay); }
    static IEnumerator Do(Action action) { action(); yield break; }

    public LTSeq append(float delay) { steps.Enqueue(Wait(delay)); return this; }
    public LTSeq append(LTDescr tween) { steps.Enqueue(tween.run); return this; }
    public LTSeq append(Action action) { steps.Enqueue(Do(action)); return this; }
}

public static class LeanTween
{
    public static LTSeq sequence() => new LTSeq();
    /// <summary>
    /// A move here runs only when appended to a sequence; LeanTween starts a move as soon as it is
    /// made, but here an unappended one never moves.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) => new LTDescr { run = Move(gameObject, to, time) };

    static IEnumerator Move(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.position;
        for (float t = 0; t < time;)
        {
            yield return null;
            t += Time.deltaTime;
            gameObject.transform.position = from + (to - from) * Math.Min(t / time, 1);
        }
    }
}
