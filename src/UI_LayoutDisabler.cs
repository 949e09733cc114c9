using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Disables the layout group a second after start so its children can be positioned freely
/// </summary>
public class UI_LayoutDisabler : MonoBehaviour {

	private LayoutGroup layout;

	// Use this for initialization
	public void Start () {
        
		layout = GetComponent<LayoutGroup>();
		if (layout != null) { 
			// The one second delay gives the layout group time to place its children before it is
			// turned off.
			Invoke ("DisableLayoutGroup", 1);
		}
	}

	private void DisableLayoutGroup () {
		layout.enabled = false;
	}
}
