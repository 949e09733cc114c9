using UnityEngine;
using UnityEngine.UI;



// Can be used to refresh a canvas (to redraw auto fit texts)
public class UI_CanvasRefresh : MonoBehaviour {
	void Start () {
		Refresh();
	}

	// Delay by half a second
	// Should be called post add / remove things
	[ContextMenu("Refresh")]
	public void Refresh() {
		// Waits half a second so auto-fit text settles before the layout is rebuilt.
		Invoke("RefreshLayout", 0.5f);
	}

	void RefreshLayout() {
		RectTransform rtf = GetComponent<RectTransform>();

		LayoutRebuilder.ForceRebuildLayoutImmediate(rtf);
	}

	public void ResetPosition() {
		RectTransform rtf = GetComponent<RectTransform>();

		if (rtf != null) {
			Vector3 pos = rtf.position;

			// Reset y only
			Vector3 newPos = new Vector3(pos.x, 0f, pos.z);

			rtf.position = newPos;
		}
	}
}
