using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Projectile impact effect: a shot in the pressed block's colour at every press, hitting or missing.
/// </summary>
public class UI_ProjectileEffect : MonoBehaviour
{
    public Image projectile;

    public void TriggerEffect(Block block, bool isMiss)
    {
        projectile.color = block.trailColor;

        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger(isMiss ? "Miss" : "Hit");
        }
    }
}
