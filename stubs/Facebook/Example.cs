// Stands in for the Facebook SDK's example scaffolding (namespace Facebook.Unity.Example) that the menus in
// src/Facebook/Unity/Example derive from. MenuBase draws through the GUILayout stand-in: OnGUI, called each
// frame, calls the menu's GetGui; Status holds the last result (or what the menu set). LogView keeps the logged
// lines in LogView.Lines. Constants.IsMobile is false here unless the host sets it.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        public string Status { get; protected set; } = string.Empty;

        protected abstract void GetGui();

        public void OnGUI()
        {
            GetGui();
        }

        protected bool Button(string label)
        {
            return GUILayout.Button(label);
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected void HandleResult(IResult result)
        {
            Status = string.IsNullOrEmpty(result.Error) ? "Success" : "Error: " + result.Error;
            LogView.AddLog(Status);
        }
    }

    public static class LogView
    {
        public static readonly List<string> Lines = new List<string>();

        public static void AddLog(string log)
        {
            Lines.Add(log);
            Debug.Log(log);
        }
    }

    public static class Constants
    {
        public static bool IsMobile { get; set; }
    }
}
