/*
 * Adds an Invoke overload that runs an action after a delay, using a coroutine on the given
 * behaviour.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    public static void Invoke(this MonoBehaviour me, Action theDelegate, float time)
    {
        // Stopping that behaviour's coroutines cancels the pending call. The delay is in scaled
        // time.
        me.StartCoroutine(ExecuteAfterTime(theDelegate, time));
    }

    private static IEnumerator ExecuteAfterTime(Action theDelegate, float delay)
    {
        yield return new WaitForSeconds(delay);
        theDelegate.Invoke();
    }
}
