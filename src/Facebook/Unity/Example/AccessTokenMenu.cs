/*
 * Example menu with one button that asks the FB SDK to refresh the current access token and passes
 * the result to MenuBase's HandleResult.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(this.HandleResult);
            }
        }
    }
}
