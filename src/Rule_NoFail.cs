/*
 * Turns a wrong-colour tap into a soft miss on MissControl without breaking the rule.
 */
using UnityEngine;

public class Rule_NoFail : Rule
{
    private MissControl missControl;

    void OnEnable()
    {
        missControl = FindObjectOfType<MissControl>();
    }

    public void OnWrongColour()
    {
        if (missControl != null)
        {
            missControl.OnSoftMiss(null);
        }
    }
}
