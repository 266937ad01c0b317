/*
 * Keeps one multicast callback per EventKey and lets components subscribe, unsubscribe and fire it
 * with zero to three typed arguments. Each key is bound to one delegate type: the Check methods
 * compare runtime types and log an error instead of combining mismatched signatures. TriggerEvent
 * calls subscribers one at a time, so a throwing subscriber is logged and removed while the rest
 * still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventManager : MonoSingleton<EventManager>
{
    public delegate void CallBack();

    public delegate void CallBack<T>(T arg0);

    public delegate void CallBack<T, U>(T arg0, U arg1);

    public delegate void CallBack<T, U, V>(T arg0, U arg1, V arg2);

    /// <summary>
    /// Holds the combined delegate or null for each key. A key keeps its entry after its last
    /// subscriber is removed, because delegate subtraction leaves null rather than deleting the
    /// key.
    /// </summary>
    private readonly Dictionary<EventKey, Delegate> eventDic = new Dictionary<EventKey, Delegate>();

    public void AddEvent(EventKey key, CallBack callBack)
    {
        if (CheckAddDelegate(key, callBack))
        {
            // CheckAddDelegate has already made sure the key exists, so the first time the cast
            // works on null and null plus callBack is just callBack. Two AddEvent calls with
            // methods A and B leave a delegate that calls A, then B.
            eventDic[key] = (CallBack) eventDic[key] + callBack;
        }
    }

    /// <summary>
    /// The generic overloads repeat these steps. T, U and V must match those used by TriggerEvent
    /// for the key, since CallBack&lt;int&gt; and CallBack&lt;float&gt; are different delegate
    /// types.
    /// </summary>
    public void AddEvent<T>(EventKey key, CallBack<T> callBack)
    {
        if (CheckAddDelegate(key, callBack))
        {
            eventDic[key] = (CallBack<T>) eventDic[key] + callBack;
        }
    }

    public void AddEvent<T, U>(EventKey key, CallBack<T, U> callBack)
    {
        if (CheckAddDelegate(key, callBack))
        {
            eventDic[key] = (CallBack<T, U>) eventDic[key] + callBack;
        }
    }

    public void AddEvent<T, U, V>(EventKey key, CallBack<T, U, V> callBack)
    {
        if (CheckAddDelegate(key, callBack))
        {
            eventDic[key] = (CallBack<T, U, V>) eventDic[key] + callBack;
        }
    }

    public void DelEvent(EventKey key, CallBack callBack)
    {
        if (CheckDelDelegate(key, callBack))
        {
            // Removing the last subscriber stores null. Removing a method that was never added
            // leaves the delegate unchanged.
            eventDic[key] = (CallBack) eventDic[key] - callBack;
        }
    }

    public void DelEvent<T>(EventKey key, CallBack<T> callBack)
    {
        if (CheckDelDelegate(key, callBack))
        {
            eventDic[key] = (CallBack<T>) eventDic[key] - callBack;
        }
    }

    public void DelEvent<T, U>(EventKey key, CallBack<T, U> callBack)
    {
        if (CheckDelDelegate(key, callBack))
        {
            eventDic[key] = (CallBack<T, U>) eventDic[key] - callBack;
        }
    }

    public void DelEvent<T, U, V>(EventKey key, CallBack<T, U, V> callBack)
    {
        if (CheckDelDelegate(key, callBack))
        {
            eventDic[key] = (CallBack<T, U, V>) eventDic[key] - callBack;
        }
    }

    /// <summary>
    /// A new key gets a null entry so the caller can index the dictionary without a miss. A null
    /// entry accepts any delegate type, but a non-null one accepts only the exact same type, so the
    /// first subscriber fixes the key's signature until all subscribers are gone.
    /// </summary>
    private bool CheckAddDelegate(EventKey key, Delegate callBack)
    {
        if (!eventDic.ContainsKey(key))
        {
            eventDic.Add(key, null);
        }

        var tempDelegate = eventDic[key];
        if (tempDelegate != null && tempDelegate.GetType() != callBack.GetType())
        {
            Debug.LogError("callBack type is error: type must" + tempDelegate.GetType());

            return false;
        }

        return true;
    }

    /// <summary>
    /// Refuses the removal and logs an error when the key was never registered, when it has no
    /// subscribers left, or when the delegate type differs from the stored one.
    /// </summary>
    private bool CheckDelDelegate(EventKey key, Delegate callBack)
    {
        if (!eventDic.ContainsKey(key))
        {
            Debug.LogError("not find this type:" + key);
            return false;
        }

        var tempDelegate = eventDic[key];
        if (tempDelegate == null)
        {
            Debug.LogError("this event list is null:" + key);

            return false;
        }

        if (tempDelegate.GetType() != callBack.GetType())
        {
            Debug.LogError("callBack type is error: type must" + tempDelegate.GetType());
            return false;
        }

        return true;
    }

    /// <summary>
    /// An unknown key is ignored without a message. A key that exists but holds null, or a delegate
    /// of another type, logs an error because the as cast then yields null.
    /// </summary>
    public void TriggerEvent(EventKey key)
    {
        if (eventDic.TryGetValue(key, out var delegates))
        {
            var callBack = delegates as CallBack;

            if (callBack != null)
            {
                // GetInvocationList returns an array snapshot, so DelEvent in the catch block can
                // replace the stored delegate without disturbing this loop.
                foreach (CallBack item in callBack.GetInvocationList())
                {
                    try
                    {
                        item();
                    }
                    catch (Exception e)
                    {
                        // The throwing subscriber is unsubscribed so it will not run on later
                        // triggers. Only the exception message is logged.
                        DelEvent(key, item);
                        Debug.LogError("error:" + e.Message);
                    }
                }
            }
            else
            {
                Debug.LogError("this event list is null:" + key);
            }
        }
    }

    /// <summary>
    /// Passes arg0 to every subscriber. T must match the type used when subscribing, or the cast
    /// fails and an error is logged.
    /// </summary>
    public void TriggerEvent<T>(EventKey key, T arg0)
    {
        if (eventDic.TryGetValue(key, out var delegates))
        {
            var callBack = delegates as CallBack<T>;

            if (callBack != null)
            {
                foreach (CallBack<T> item in callBack.GetInvocationList())
                {
                    try
                    {
                        item(arg0);
                    }
                    catch (Exception e)
                    {
                        DelEvent(key, item);
                        Debug.LogError("error:" + e.Message);
                    }
                }
            }
            else
            {
                Debug.LogError("this event list is null:" + key);
            }
        }
    }

    public void TriggerEvent<T, U>(EventKey key, T arg0, U arg1)
    {
        if (eventDic.TryGetValue(key, out var delegates))
        {
            var callBack = delegates as CallBack<T, U>;

            if (callBack != null)
            {
                foreach (CallBack<T, U> item in callBack.GetInvocationList())
                {
                    try
                    {
                        item(arg0, arg1);
                    }
                    catch (Exception e)
                    {
                        DelEvent(key, item);
                        Debug.LogError("error:" + e.Message);
                    }
                }
            }
            else
            {
                Debug.LogError("this event list is null:" + key);
            }
        }
    }

    public void TriggerEvent<T, U, V>(EventKey key, T arg0, U arg1, V arg2)
    {
        if (eventDic.TryGetValue(key, out var delegates))
        {
            var callBack = delegates as CallBack<T, U, V>;

            if (callBack != null)
            {
                foreach (CallBack<T, U, V> item in callBack.GetInvocationList())
                {
                    try
                    {
                        item(arg0, arg1, arg2);
                    }
                    catch (Exception e)
                    {
                        DelEvent(key, item);
                        Debug.LogError("error:" + e.Message);
                    }
                }
            }
            else
            {
                Debug.LogError("this event list is null:" + key);
            }
        }
    }
}
