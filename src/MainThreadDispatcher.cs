/*
 * Runs actions on Unity's main thread on behalf of other threads. Each caller is signalled through
 * an AutoResetEvent when its action is done. Awake records the main thread ID, RunOnMainThread
 * either runs an action at once or queues it under a lock, and Update drains the queue every
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class MainThreadDispatcher : MonoBehaviour
{
    public static MainThreadDispatcher instance;

    int unityThreadId;

    private class MyAction
    {
        public Action action;
        public AutoResetEvent resetEvent;
    }

    List<MyAction> actions = new List<MyAction>();

    void Awake()
    {
        // Awake runs on the main thread, so this is the ID that RunOnMainThread compares against.
        unityThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
        instance = this;
    }

    void Update()
    {
        lock (actions)
        {
            for (int i = 0; i < actions.Count; i++)
            {
                try
                {
                    actions[i].action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    // Signalled even when the action throws, so a waiting caller is not left
                    // blocked by a failed action.
                    actions[i].resetEvent.Set();
                }
            }
            actions.Clear();
        }
    }

    public AutoResetEvent RunOnMainThread(Action action)
    {
        // On the main thread the action runs inline and the returned event is already signalled,
        // so waiting on it does not block.
        if (System.Threading.Thread.CurrentThread.ManagedThreadId == unityThreadId)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return new AutoResetEvent(true);
        }

        var myAction = new MyAction
        {
            action = action,
            resetEvent = new AutoResetEvent(false)
        };

        // Actions queued while Update holds the lock wait until the current batch is done and run
        // on a later frame.
        lock(actions)
            actions.Add(myAction);

        return myAction.resetEvent;
    }

}
