using UnityEngine;

public class UI_Popup : MonoBehaviour {

	public Transform backingTransform;

	private Animator animator;
	
	void Start () {
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Clears the backing so only one popup content is shown at a time, then instantiates a copy of
	/// the given prefab under it.
	/// </summary>
	public void SetDisplay(GameObject popupContent){
		// Destroy anything already in the parent
		foreach (Transform child in backingTransform){
			Destroy(child.gameObject);
		}
		Instantiate(popupContent, backingTransform);

	}

	/// <summary>
	/// The Animator is taken in Start, so a call made before Start does nothing.
	/// </summary>
	public void Display(){
		// Make sure game isn't going to break
		if (animator != null){
			animator.SetTrigger("Display");
		}
	}

	public void Close(){
		// Make sure game isn't going to break
		if (animator != null){
			animator.SetTrigger("Close");
		}
	}
}
