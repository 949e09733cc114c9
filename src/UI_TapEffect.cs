using UnityEngine;

/// <summary>
/// Tap effect of the current tap-button skin; each button keeps its own copy and plays it on its
/// lane (index) at every press.
/// </summary>
public class UI_TapEffect : MonoBehaviour
{
    /// <summary>
    /// A masked effect stays within the buttons' canvas order; an unmasked one sorts above the UI.
    /// </summary>
    public bool isMasked;
    [HideInInspector]
    public int index;

    public void OnInGame()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetBool("InGame", true);
        }
    }

    public void OnTap()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetInteger("Index", index);
            animator.SetTrigger("Tap");
        }
    }
}
