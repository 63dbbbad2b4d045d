using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an action once after a delay in game time. The runner lives in the current scene, so calls
/// still pending when the scene is replaced are dropped with it.
/// </summary>
public class DelayInvoke : MonoBehaviour
{
    private static DelayInvoke instance = null;

    private List<Action> actions = new List<Action>();
    private List<float> times = new List<float>();

    public static void delayDo(Action action, float delay)
    {
        if (null == instance)
        {
            instance = new GameObject("DelayInvoke").AddComponent<DelayInvoke>();
        }
        instance.actions.Add(action);
        instance.times.Add(delay);
    }

    void Update()
    {
        for (int i = 0; i < times.Count; ++i)
        {
            times[i] -= Time.deltaTime;
        }

        for (int i = 0; i < times.Count; )
        {
            if (times[i] > 0)
            {
                ++i;
                continue;
            }
            Action action = actions[i];
            actions.RemoveAt(i);
            times.RemoveAt(i);
            action();
        }
    }
}
