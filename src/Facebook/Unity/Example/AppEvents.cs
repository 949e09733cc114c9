/*
 * Example menu button that logs a standard achievement-unlocked app event with a description
 * parameter. It also sets the status text and adds a log line pointing to the app's analytics
 * page, built from FB.AppId.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";

                var evt = "fb_mobile_achievement_unlocked";
                // A null valueToSum logs the event with no numeric value attached.
                float? val = null;
                var fbPayload = new Dictionary<string, object>();
                fbPayload.Add("fb_description", "Clicked 'Log AppEvent' button");

                FB.LogAppEvent(
                    evt,
                    valueToSum: val,
                    parameters: fbPayload);
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
   }
}
