/*
 * Example menu that requests the app link and, on mobile only, fetches deferred app link data,
 * with both results going to HandleResult.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Get App Link"))
            {
                FB.GetAppLink(this.HandleResult);
            }

            // The deferred fetch lives on FB.Mobile, so its button is drawn only on mobile.
            if (Constants.IsMobile)
            {
                if (Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
                }
            }
        }
    }
}
