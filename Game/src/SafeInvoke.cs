using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Delayed calls like MonoBehaviour.Invoke, but with a delegate.
/// </summary>
public static class SafeInvoke
{
    /// <summary>
    /// Calls action after delaySeconds, unless the owner has been destroyed or deactivated by then.
    /// </summary>
    public static void Invoke(MonoBehaviour owner, Action action, float delaySeconds)
    {
        owner.StartCoroutine(InvokeAfter(owner, action, delaySeconds));
    }

    private static IEnumerator InvokeAfter(MonoBehaviour owner, Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        if (owner != null)
        {
            action();
        }
    }
}
