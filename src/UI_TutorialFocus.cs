using UnityEngine;

/// <summary>
/// Tutorial highlight that sits on the button to press; hidden while Focus is null.
/// </summary>
public class UI_TutorialFocus : MonoBehaviour
{
    private RectTransform focus;

    public RectTransform Focus
    {
        get { return focus; }
        set
        {
            focus = value;

            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetBool("Focused", focus != null);
            }
        }
    }

    void Update()
    {
        if (focus != null)
        {
            transform.position = focus.position;
        }
    }
}
