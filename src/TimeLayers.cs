using UnityEngine;

/// <summary>
/// The in-game time layer. Gameplay reads its clock here instead of from Time, so play can run in
/// slow motion while the UI keeps real time. One layer lives in each scene; it is made on first use
/// when the scene has none.
/// </summary>
public class TimeLayers : MonoBehaviour
{
    private static TimeLayers inGame;

    public static TimeLayers InGame
    {
        get
        {
            if (inGame == null)
            {
                inGame = new GameObject("TimeLayers").AddComponent<TimeLayers>();
            }
            return inGame;
        }
    }

    /// <summary>
    /// Speed of the layer against scaled real time: 1 normal, slomoScale in slow motion.
    /// </summary>
    public float scale = 1f;
    public float slomoScale = 0.25f;

    private Animator animator;

    public float deltaTime { get { return Time.deltaTime * scale; } }

    /// <summary>
    /// In-game seconds since the layer started, slowed with the layer.
    /// </summary>
    public float fixedTime { get; private set; }

    private void Awake()
    {
        if (inGame == null)
        {
            inGame = this;
        }
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        fixedTime += deltaTime;
    }

    /// <summary>
    /// Starts the layer's slow motion; the layer's animator (if any) gets the trigger for its effect.
    /// </summary>
    public void TriggerAnimator(string trigger)
    {
        if (animator != null)
        {
            animator.SetTrigger(trigger);
        }
        scale = slomoScale;
    }

    /// <summary>
    /// Back to normal speed.
    /// </summary>
    public void ResetAnimator()
    {
        scale = 1f;
    }

    public void StopSlomo()
    {
        ResetAnimator();
    }
}
