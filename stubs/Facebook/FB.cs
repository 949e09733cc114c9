// Stands in for the Facebook SDK for Unity (namespace Facebook.Unity): no Facebook service is reachable here, so
// every call answers its callback at once with a result whose Error says so. LogAppEvent records each event in
// FB.LoggedEvents. AppId is a settable static (empty by default).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
    }

    public interface IAppLinkResult : IResult { }

    public interface IAccessTokenRefreshResult : IResult { }

    public interface IPayResult : IResult { }

    class UnavailableResult : IAppLinkResult, IAccessTokenRefreshResult, IPayResult
    {
        public UnavailableResult(string call) { Error = call + ": the Facebook service is not available here"; }

        public string Error { get; }
    }

    public static class FB
    {
        public static string AppId = string.Empty;

        public static readonly List<(string logEvent, Dictionary<string, object> parameters)> LoggedEvents =
            new List<(string, Dictionary<string, object>)>();

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add((logEvent, parameters));
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback(new UnavailableResult("GetAppLink"));
        }

        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
                string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                callback(new UnavailableResult("Canvas.Pay(" + product + ")"));
            }
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                callback(new UnavailableResult("Mobile.RefreshCurrentAccessToken"));
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                callback(new UnavailableResult("Mobile.FetchDeferredAppLinkData"));
            }
        }
    }
}
