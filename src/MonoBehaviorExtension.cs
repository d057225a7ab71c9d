/*
 * Extension method that runs an action after waiting a given number of frames, using a coroutine
 * on the caller that yields WaitForEndOfFrame once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MonoBehaviorExtension
{
    public static void WaitForThenDo(this MonoBehaviour mb, Action func, int numberOfFrames)
    {
        mb.StartCoroutine(CRWaitForThenDo(func, numberOfFrames));
    }
    
    static IEnumerator CRWaitForThenDo(Action func, int numberOfFrames)
    {
        // A count of zero or less skips the loop, so func runs during the StartCoroutine call
        // itself.
        for (int i = 0; i < numberOfFrames; i++)
            yield return new WaitForEndOfFrame();
 
        func();
    }
}
