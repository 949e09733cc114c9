using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Statistics, settings, the debug menu, the Facebook example menus, the text reader and the
/// in-game effects (issue 8).
/// </summary>
public class MiscTests : GameTest
{
    // The Facebook example menus are internal to the game's assembly: drawn as a host would.
    static MenuBase Menu(string name)
    {
        var type = typeof(Game).Assembly.GetType("Facebook.Unity.Example." + name);
        return (MenuBase)new GameObject(name).AddComponent(type);
    }

    static string Draw(MenuBase menu, string button)
    {
        GUILayout.Click(button);
        menu.OnGUI();
        return menu.Status;
    }

    [Fact]
    public void FacebookMenusCallFbAndShowTheUnavailableResult()
    {
        LogView.Lines.Clear();
        FB.LoggedEvents.Clear();
        Constants.IsMobile = true;
        try
        {
            Assert.Equal("Error: Mobile.RefreshCurrentAccessToken: the Facebook service is not available here",
                Draw(Menu("AccessTokenMenu"), "Refresh Access Token"));
            Assert.Equal("Logged FB.AppEvent", Draw(Menu("AppEvents"), "Log FB App Event"));
            var logged = Assert.Single(FB.LoggedEvents);
            Assert.Equal("fb_mobile_achievement_unlocked", logged.logEvent);
            Assert.Equal("Clicked 'Log AppEvent' button", logged.parameters["fb_description"]);
            var links = Menu("AppLinks");
            Assert.StartsWith("Error: GetAppLink:", Draw(links, "Get App Link"));
            Assert.StartsWith("Error: Mobile.FetchDeferredAppLinkData:", Draw(links, "Fetch Deferred App Link"));
            var pay = Menu("Pay");
            GUILayout.Type("Product: ", "coins_100");
            Assert.StartsWith("Error: Canvas.Pay:", Draw(pay, "Call Pay"));
            Assert.Equal(5, LogView.Lines.Count);
            Assert.Contains("Error: Canvas.Pay: the Facebook service is not available here", LogView.Lines);
        }
        finally
        {
            Constants.IsMobile = false;
        }
    }

    [Fact]
    public void ReadingFileLogsTheFileTextAndAMissingFileGivesNone()
    {
        string path = Path.Combine(dataDir, "text.txt");
        File.WriteAllText(path, "hello from a file");
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            var reader = new GameObject("Reader").AddComponent<ReadingFile>();
            reader.url = new Uri(path).AbsoluteUri;
            var missing = new GameObject("Missing").AddComponent<ReadingFile>();
            missing.url = new Uri(Path.Combine(dataDir, "none.txt")).AbsoluteUri;
            Wait(0.1f);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Equal(new[] { "hello from a file", "" }, output.ToString().Split(Environment.NewLine).Take(2));
        Assert.Equal("", errors.ToString());
    }
}
