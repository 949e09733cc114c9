using UnityEngine;

public class UI_PreGame : MonoBehaviour {

	private Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
	}

	/* Triggers the pregame sequence to demonstrate the first block break sequence */
	public void TriggerStart() {
		if (animator != null) {
			animator.SetTrigger("OnStarted");
		}

		var game = GameObject.FindObjectOfType<Game>();
		if (game != null) {
			game.OnGameStarted();
		}
	}
	
}
