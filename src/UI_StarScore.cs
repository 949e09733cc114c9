using UnityEngine;

/// <summary>
/// One star of the level-passed score. It drops in when enabled; Dropped runs when it lands.
/// </summary>
public class UI_StarScore : MonoBehaviour {

    public ParticleSystem landParticles;

    private void OnEnable () {
        Animator animator = GetComponent<Animator>();
        if (animator != null) {
            animator.SetTrigger("Drop");
        }
    }

    public void Dropped () {
        if (landParticles != null) {
            landParticles.Play();
        }
    }

    public void DestroyStar () {
        Destroy(gameObject);
    }
}
