using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Delayed calls on game time. The coroutines run on a hidden object made on first use, and made
/// again when a scene change or reset has destroyed it.
/// </summary>
public static class Run
{
    private static Runner runner;

    /// <summary>
    /// Calls action once, delay seconds of game time from now.
    /// </summary>
    public static void After(float delay, Action action)
    {
        if (runner == null)
        {
            runner = new GameObject("Run").AddComponent<Runner>();
        }

        runner.StartCoroutine(IE_After(delay, action));
    }

    private static IEnumerator IE_After(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    private class Runner : MonoBehaviour
    {
    }
}
