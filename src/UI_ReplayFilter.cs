/*
 * Reads a replay search filter from the UI. The dropdown lists filterList, GetFilterType strips
 * any parenthesised suffix from the chosen option, and GetInputField converts the typed text to
 * the type that filter expects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class UI_ReplayFilter : MonoBehaviour {
    #region Editor fields
    public List<string> filterList;
    public Dropdown dropdown;
    public TMP_InputField input;
    public Toggle toggle;
    #endregion

    // Use this for initialization
    void Start () {
        if (dropdown != null) {
            dropdown.AddOptions(filterList);
        }
	}

    public bool OrFilter() {
        return toggle.isOn;
    }

    public string GetFilterType() {
        string filter = string.Empty;
        if (dropdown.options[dropdown.value].text.IndexOf('(') == -1) {
            filter = dropdown.options[dropdown.value].text;
        }
        else {
            // For example, "level(int)" yields "level".
            filter = dropdown.options[dropdown.value].text.Substring(0, dropdown.options[dropdown.value].text.IndexOf('('));
        }

        return filter;
    }

    /// <summary>
    /// With the OR toggle on, the raw text is returned as is. Otherwise level is parsed as an int
    /// and level_achieved or level_failed as a bool, and both throw on unparsable text. Unknown
    /// filters return null.
    /// </summary>
    public object GetInputField() {
        if (OrFilter()) {
            return input.text;
        }

        string selectedType = GetFilterType();

        if (selectedType == "replay_id" || selectedType == "user_id" || selectedType == "date" || selectedType == "gameMode") {
            return input.text;
        }
        else if (selectedType == "level") {
            return Int32.Parse(input.text);
        }
        else if (selectedType == "level_achieved" || selectedType == "level_failed") {
            return Boolean.Parse(input.text);
        }
        
        return null;
    }
}
