/*
 * Moves this RectTransform vertically to a height derived from the track waypoint's world y: y
 * times 83 plus 630. So y of -5 gives 215, the same value used when there is no Track.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Platform : MonoBehaviour {

    private float height = 215f;
	// Use this for initialization
	void Start () {
        var track = GameObject.FindObjectOfType<Track>();
        if(track != null) {
            height = track.waypoint.transform.position.y * 83 + 630;
        }

        var rect = GetComponent<RectTransform>();
        if (rect != null) {
            var pos = rect.anchoredPosition;
            pos.y = height;
            rect.anchoredPosition = pos;
        }
	}
}
