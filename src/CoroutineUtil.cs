/*
 * Coroutine helper that waits a number of real seconds, ignoring Time.timeScale, by yielding once
 * per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class CoroutineUtil
{
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < start + time)
            yield return null;
    }
}
