/*
 * Starts the game host in Chinese on a chosen platform and drives it with scripted commands (wait,
 * click, swipe, send a message to an object). It then checks visible pages, texts, coin totals,
 * saved flags, and the calls that the Android bridge and Analytics recorded. Each test calls Start
 * with its options before any Run. Coin totals build on the 4 coins that a plain level-1 win
 * leaves, with each 500 or 100 reward added on top.
 */
using System.IO;
using System.Threading;
using Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 9 to 11: the Chinese version, the Android bridge and the timers.
public class ChineseTests : HostTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so emptying these static logs keeps earlier
    /// tests' calls and events out of the counts.
    /// </summary>
    public ChineseTests()
    {
        AndroidJavaObject.Calls.Clear();
        Analytics.Events.Clear();
    }

    static bool Called(string call)
    {
        return AndroidJavaObject.Calls.Contains(call);
    }

    // Chinese on Android, past the first second (Timer's first tick stores the gift time), at the win page of level 1.
    void WinLevelOne()
    {
        Start("--lang", "Chinese", "--platform", "Android");
        // The right swipe completes level 1, and the 3-second wait lets the win page and its gift
        // popup appear before the caller checks them.
        Run("wait 1.5", "click StartPage/btn_start", "wait 1", "swipe right", "wait 3");
    }

    [Fact]
    public void ChineseSwitchesTextsAndFontsAndShowsTheLogoFirst()
    {
        Start("--lang", "Chinese", "--platform", "Android");
        TMP_Text banner = Host.Find("WinPage/banner/text").GetComponent<TMP_Text>();
        Assert.Equal("完成关卡", banner.text);
        Assert.Equal("CH", banner.font.name);
        Assert.Equal("CH", Host.Find("InGamePage/Level/current").GetComponent<TMP_Text>().font.name);
        Assert.False(Shown("StartPage/policy"));
        Assert.True(Shown("LOGO"));
        // The logo covers the first 2.1 seconds, and the main banner is requested only around the
        // 3-second mark, so it is absent at 2.1 and present at 3.1.
        Run("wait 2.1");
        Assert.False(Shown("LOGO"));
        Assert.False(Called("ShowBanner(main)"));
        Run("wait 1");
        Assert.True(Called("ShowBanner(main)"));
        Assert.True(UI.Instance.IsVideoAvailable);
        Run("click StartPage/btn_start");
        Assert.Equal("关卡 1", Text("InGamePage/Level/current"));
    }

    [Fact]
    public void TheGiftCountsDownThenPaysFiveHundredOnce()
    {
        WinLevelOne();
        // The stored unlock moment is in game-clock seconds, and the countdown text shows its
        // distance from Timer's GameTime.
        long giftTime = long.Parse(PlayerPrefs.GetString("GiftCanGetTime", "0"));
        Assert.True(Shown("WinPage/Guonei/Popup"));
        Assert.Equal("领取倒计时:" + Saver.TimeCycle(giftTime - Timer.Instance.GameTime), Text("WinPage/Guonei/Popup/Mainboard/countdown"));
        Assert.False(Host.Find("WinPage/Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().interactable);

        // TimeBack overwrites GameTime with the value sent, as the bridge test checks with
        // 1800000000, so sending giftTime brings the countdown to zero and unlocks the reward.
        Run("send SDKInteractive TimeBack " + giftTime, "wait 0.1");
        Assert.Equal("获得500金币！", Text("WinPage/Guonei/Popup/Mainboard/text"));
        Run("click WinPage/Guonei/Popup/Mainboard/btn_ok", "wait 3");
        // 4 from the win plus 500 from the gift; the gift button then stays hidden because the
        // claim is saved.
        Assert.Equal(504, Saver.GetCoin());
        Assert.False(Shown("WinPage/Guonei/Container/btn_gift"));
        Assert.True(Saver.GetIsGetGift());
    }

    [Fact]
    public void RateShareAndTheFreeVideoPay()
    {
        WinLevelOne();
        Run("click WinPage/Guonei/Popup/Mainboard/btn_close", "click WinPage/Guonei/Container/btn_rate",
            "click WinPage/Guonei/Popup/Mainboard/btn_ok");
        Assert.True(Called("GotoMarket()"));
        Run("send SDKInteractive CommentBack", "wait 3");
        Assert.Equal(504, Saver.GetCoin());
        Assert.True(Saver.GetIsComment());

        Run("send SDKInteractive GameLinkBack http://game.example/1", "click WinPage/Guonei/Container/btn_share",
            "click WinPage/Guonei/Popup/Mainboard/btn_ok");
        Assert.True(Called("Share(《小鸡切水果》!点击链接调转至详情页就可以下载啦~http://game.example/1)"));
        // The share reward of 100 is paid on resume after a real-time absence, which the
        // 5.1-second sleep provides; it takes 504 to 604 and clears the first-share flag.
        Run("send Game OnApplicationPause true");
        Thread.Sleep(5100);
        Run("send Game OnApplicationPause false", "wait 3");
        Assert.Equal(604, Saver.GetCoin());
        Assert.False(Saver.GetFirstShare());

        Run("send SDKInteractive HasVideo free", "wait 0.1");
        Assert.True(Shown("WinPage/Guonei/Container/btn_freeCion"));
        Run("click WinPage/Guonei/Container/btn_freeCion", "click WinPage/Guonei/Popup/Mainboard/btn_ok");
        Assert.Equal(FreeAdName.Win, UI.Instance.freeAdName);
        Run("send SDKInteractive VideoBack free", "wait 3");
        Assert.Equal(704, Saver.GetCoin());
        Assert.False(UI.Instance.IsVideoAvailable);
        Assert.False(Shown("WinPage/Guonei/Container/btn_freeCion"));
        // The video stays unavailable for a cooldown: the 3 seconds already waited plus 57 make 60
        // seconds after the reward.
        Run("wait 57");
        Assert.True(UI.Instance.IsVideoAvailable);
    }

    [Fact]
    public void TheSettingsAndAboutPanelsReachTheActivity()
    {
        WinLevelOne();
        Run("click WinPage/Guonei/Popup/Mainboard/btn_close", "click WinPage/Guonei/Container/btn_setting",
            "click WinPage/Guonei/PanelPause/Mainboard/btn_sound");
        // Opening settings and pressing sound leaves a SwitchAboutUs call on the bridge, mutes the
        // effects and saves the sound state as off.
        Assert.True(Called("SwitchAboutUs()"));
        Assert.Equal(0, Sound.Instance.EffectVolume);
        Assert.False(Saver.GetSoundState());
        Run("click WinPage/Guonei/PanelPause/Mainboard/btn_aboutUs", "click WinPage/Guonei/PanelAboutUs/Mainboard/btn_qq");
        Assert.True(Called("GetVersionName()"));
        Assert.True(Called("SkipQQChat()"));
        Run("click WinPage/Guonei/PanelAboutUs/Mainboard/btn_close", "click WinPage/Guonei/PanelPause/Mainboard/btn_close");
        Assert.False(Shown("WinPage/Guonei/PanelPause"));
    }

    [Fact]
    public void OnWebGLTheRateShareAndVideoButtonsStartHidden()
    {
        Start("--lang", "Chinese", "--platform", "WebGLPlayer");
        // Same path as WinLevelOne but on WebGL, where the bridge buttons stay hidden while the
        // gift button still shows.
        Run("wait 1.5", "click StartPage/btn_start", "wait 1", "swipe right", "wait 3");
        Assert.True(Shown("WinPage/Guonei/Container/btn_gift"));
        Assert.False(Shown("WinPage/Guonei/Container/btn_rate"));
        Assert.False(Shown("WinPage/Guonei/Container/btn_share"));
        Assert.False(Shown("WinPage/btn_collect_ad"));
        Assert.False(Shown("WinPage/Guonei/Container/btn_freeCion"));
        Run("click WinPage/Guonei/Container/btn_setting");
        Assert.False(Shown("WinPage/Guonei/PanelPause/Mainboard/btn_aboutUs"));
    }

    [Fact]
    public void TheShareRewardNeedsAClickALongAbsenceAndTheFirstShareOfTheDay()
    {
        WinLevelOne();
        // A pause with no share click pays nothing, and a click followed by a quick return only
        // clears the click flag.
        Run("send Game OnApplicationPause true", "send Game OnApplicationPause false");
        Saver.SetIsClickShare(1);
        Run("send Game OnApplicationPause true", "send Game OnApplicationPause false", "wait 3");
        Assert.False(Saver.GetIsClickShare());
        Saver.SetIsClickShare(1);
        Saver.SetFirstShare(1);
        Run("send Game OnApplicationPause true");
        Thread.Sleep(5100);
        Run("send Game OnApplicationPause false", "wait 3");
        // Even with both flags set and a long absence, the coins stay at the 4 from the win, and
        // each of the three pauses logged one exitgame event.
        Assert.Equal(4, Saver.GetCoin());
        Assert.Equal(3, Analytics.Events.FindAll(e => e.StartsWith("userdata_exitgame")).Count);
    }

    [Fact]
    public void TheBridgeShowsAndHidesTheVideoButtons()
    {
        Start("--lang", "Chinese", "--platform", "Android");
        // Entering play asks the bridge whether a free video is ready, and its button stays hidden
        // until HasVideo free answers.
        Run("wait 4", "click StartPage/btn_start", "wait 1");
        Assert.True(Called("CheckHasAwardAds(free)"));
        Assert.False(Shown("InGamePage/btn_freeCion"));
        Run("send SDKInteractive HasVideo free", "wait 0.1");
        Assert.True(Shown("InGamePage/btn_freeCion"));
        Run("click PreparePage/btn_shop", "wait 0.5");
        Assert.True(Shown("ShopPage/btn_ad"));
        Assert.False(Shown("ShopPage/ads"));
        Run("send SDKInteractive NoAwardAds free", "click ShopPage/Mainboard/btn_close", "wait 1");
        Run("send SDKInteractive TimeBack 1800000000", "send SDKInteractive VersionName 2.0", "send SDKInteractive OpenAboutUs");
        Assert.Equal(1800000000, Timer.Instance.GameTime);
        Assert.Equal("版本号:2.0", Text("WinPage/Guonei/PanelAboutUs/Mainboard/txt_version"));

        // NoAwardAds gift hides the win page's collect-by-video button; HasVideo gift shows it
        // again, and clicking it asks the bridge for the gift video.
        Run("swipe right", "wait 3", "send SDKInteractive NoAwardAds gift");
        Assert.False(Shown("WinPage/btn_collect_ad"));
        Run("send SDKInteractive HasVideo gift", "click WinPage/btn_collect_ad");
        Assert.True(Called("ShowVideo(gift)"));
        Run("send SDKInteractive VideoBack gift", "wait 3");
        // Collecting by video leaves 24 coins, against the 4 that a plain level-1 win leaves.
        Assert.Equal(24, Saver.GetCoin());
    }

    [Fact]
    public void ClosingTheBannerHidesItForSixtyThenOneTwentySecondsThenForGood()
    {
        Start("--lang", "Chinese", "--platform", "Android");
        Run("wait 3.1");
        Assert.Single(AndroidJavaObject.Calls, "ShowBanner(main)");
        // The banner closes itself by about 28 seconds and comes back within 5 more.
        Run("wait 25");
        Assert.True(Called("CloseBanner()"));
        Run("wait 5");
        Assert.Equal(2, AndroidJavaObject.Calls.FindAll(c => c == "ShowBanner(main)").Count);

        // A first user close hides it for 60 seconds: still two requests at 58, and a third by 61.
        Run("send SDKInteractive CloseBannerEvent", "wait 58");
        Assert.Equal(2, AndroidJavaObject.Calls.FindAll(c => c == "ShowBanner(main)").Count);
        Run("wait 3");
        Assert.Equal(3, AndroidJavaObject.Calls.FindAll(c => c == "ShowBanner(main)").Count);
        // A second close hides it for 120 seconds, with a new request only after 118. A third
        // close ends on CloseBanner, with no request in the next 200 seconds.
        Run("send SDKInteractive CloseBannerEvent", "wait 118");
        Assert.Equal(3, AndroidJavaObject.Calls.FindAll(c => c == "ShowBanner(main)").Count);
        Run("wait 3", "send SDKInteractive CloseBannerEvent");
        int calls = AndroidJavaObject.Calls.Count;
        Assert.Equal("CloseBanner()", AndroidJavaObject.Calls[calls - 1]);
        Run("wait 200");
        Assert.DoesNotContain("ShowBanner(main)", AndroidJavaObject.Calls.GetRange(calls, AndroidJavaObject.Calls.Count - calls));
    }

    [Fact]
    public void TheDailyResetClearsTheCountersAndMovesTheMarkOn()
    {
        // The save files are written before Start, so the game loads a daily mark 100 seconds in
        // the past and nonzero open counters.
        Directory.CreateDirectory(SaveDir);
        long mark = Saver.GetNowTime() - 100;
        File.WriteAllText(Path.Combine(SaveDir, "PlayerPrefs.json"), "{\"FixedUndateTime\":\"" + mark + "\",\"FirstShare\":1}");
        File.WriteAllText(Path.Combine(SaveDir, "SaveFile.es3"), "{\"HouseOpenCount\":3,\"GardenOpenCount\":2}");
        Start();
        long gameTime = Timer.Instance.GameTime;
        Assert.True(gameTime >= mark + 100);
        Run("wait 1.1");
        // The timer ticks once per whole simulated second, so 1.1 seconds adds exactly 1.
        Assert.Equal(gameTime + 1, Timer.Instance.GameTime);
        // That tick found the mark in the past, so the mark moves one day on to mark + 86400. The
        // counters reset, and the gift unlock is set to the same moment.
        Assert.Equal((mark + 86400).ToString(), Saver.GetUpdateTime());
        Assert.Equal(0, Saver.GetHouseOpenCount());
        Assert.Equal(0, Saver.GetGardenOpenCount());
        Assert.True(Saver.GetFirstShare());
        Assert.Equal((mark + 86400).ToString(), PlayerPrefs.GetString("GiftCanGetTime"));
        Assert.False(Saver.IsFirstTimeLogin());

        // The mark now lies ahead, so a pause and resume two seconds later run no second reset and
        // the 5 survives. Each resume logs opengame and each pause exitgame.
        Saver.SaveHouseOpenCount(5);
        Run("wait 2", "send Game OnApplicationPause true", "send Game OnApplicationPause false");
        Assert.Equal(5, Saver.GetHouseOpenCount());
        Assert.Equal(new[] { "userdata_opengame", "userdata_exitgame", "userdata_opengame" }, Analytics.Events.ConvertAll(e => e.Split(' ')[0]));
    }
}
