using UnityEngine;

/// <summary>
/// Soft misses: a wrong colour that costs nothing but a short pause, during which only the
/// detected block's button works. A correct hit ends the pause early.
/// </summary>
public class MissControl : MonoBehaviour
{
    public float missTime = 0.5f;

    private float timer = 0f;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (timer <= 0f)
        {
            return;
        }

        timer -= TimeLayers.InGame.deltaTime;
        if (timer <= 0f)
        {
            EndMiss();
        }
    }

    public void OnSoftMiss(Block block)
    {
        timer = missTime;

        if (animator != null)
        {
            animator.SetBool("miss", true);
        }

        UI_BlockButtons buttons = FindObjectOfType<UI_BlockButtons>();
        if (buttons != null)
        {
            buttons.OnMissBegin();
        }
    }

    /// <summary>
    /// Ends a running miss pause at once; without one nothing happens.
    /// </summary>
    public void MissAnimationCancel()
    {
        if (timer > 0f)
        {
            EndMiss();
        }
    }

    private void EndMiss()
    {
        timer = 0f;

        if (animator != null)
        {
            animator.SetBool("miss", false);
        }

        UI_BlockButtons buttons = FindObjectOfType<UI_BlockButtons>();
        if (buttons != null)
        {
            buttons.OnMissEnd();
        }
    }
}
