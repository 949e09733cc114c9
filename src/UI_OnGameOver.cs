using UnityEngine;

/// <summary>
/// Plays its game-over animation: on a fail (which a revive may undo), on the final game over, and
/// back to play after a revive.
/// </summary>
public class UI_OnGameOver : MonoBehaviour
{
    public void FailTrigger()
    {
        GetComponent<Animator>().SetTrigger("Fail");
    }

    public void Trigger()
    {
        GetComponent<Animator>().SetTrigger("GameOver");
    }

    public void ResetAnimation()
    {
        GetComponent<Animator>().SetTrigger("Reset");
    }
}
