/*
 * Tracks the Objective components on this GameObject and calls every registered listener once all
 * of them are complete. Each Objective reports its completion to OnObjectiveComplete, which
 * rechecks the whole list rather than counting. TriggerEarlyFinish calls the same listeners
 * without checking anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class Objectives : MonoBehaviour
{
    public delegate void OnAllObjectiveCompleteDelegate();

    private bool allComplete;

    private List<OnAllObjectiveCompleteDelegate> listeners = new List<OnAllObjectiveCompleteDelegate>();

    private Objective[] list;

    public bool AllComplete
    {
        get { return allComplete; }
    }

    public void AddListener(OnAllObjectiveCompleteDelegate del)
    {
        listeners.Add(del);
    }

    public void RemoveListener(OnAllObjectiveCompleteDelegate del)
    {
        listeners.Remove(del);
    }

    private void Start()
    {
        list = GetComponents<Objective>();
    }

    public void OnObjectiveComplete(Objective objective)
    {
        allComplete = false;

        // Any incomplete objective leaves allComplete false and notifies no one. Once all are
        // done, each later call notifies the listeners again.
        foreach (Objective o in list)
        {
            if(!o.IsComplete)
            {
                return;
            }
        }

        allComplete = true;

        foreach (OnAllObjectiveCompleteDelegate listener in listeners)
        {
            listener();
        }
    }

    /// <summary>
    /// Called to end early, also called for Once_Only objectives that don't get completed.
    /// </summary>
    public void TriggerEarlyFinish()
    {
        allComplete = true;

        foreach (OnAllObjectiveCompleteDelegate listener in listeners)
        {
            listener();
        }
    }
}
