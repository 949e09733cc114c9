/*
 * Marks this objective complete and reports it to the Objectives component on this GameObject or a
 * parent, when one is found.
 */
using UnityEngine;

public class Objective : MonoBehaviour
{
    private bool isComplete;
    private Objectives objectives;

    public bool IsComplete
    {
        get { return isComplete; }
    }

    private void Start()
    {
        objectives = GetComponentInParent<Objectives>();
    }

    public void OnComplete()
    {
        isComplete = true;

        if (objectives == null)
        {
            return;
        }

        objectives.OnObjectiveComplete(this);
    }
}
