/*
 * Enables or disables every UIBehaviour on this object according to whether Levels still has a
 * current level, with invert flipping the result. When Levels is missing or not loaded, levels are
 * assumed to remain. hasLevels is public, so Update polls it and reapplies only when it changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_OnNoMoreLevels : MonoBehaviour {

    public bool invert;

    public bool hasLevels = true;
    private bool prev;

    void Start() {
        var levels = GameObject.FindObjectOfType<Levels>();
        if(levels != null && levels.Loaded) {
            hasLevels = levels.CurrentLevel != null;
            prev = hasLevels;
        } else {
            hasLevels = true;
            prev = true;
        }
        Refresh();
    }

	// Update is called once per frame
	void Update () {
        if(prev == hasLevels) {
            return;
        }
        prev = hasLevels;
        Refresh();
	}

    private void Refresh () {
        var behaviours = GetComponents<UIBehaviour>();
        foreach(var behaviour in behaviours) {
            // For example, with invert true and no levels left, the components are enabled.
            behaviour.enabled = invert ? !hasLevels : hasLevels;
        }

    }
}
