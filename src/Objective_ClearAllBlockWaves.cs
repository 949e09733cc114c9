/*
 * Objective completed by calling OnAllCleared, which forwards to OnComplete.
 */
using UnityEngine;

public class Objective_ClearAllBlockWaves : Objective
{
    public void OnAllCleared()
    {
        OnComplete();
    }
}
