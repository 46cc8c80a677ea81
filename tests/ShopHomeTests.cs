/*
 * Drives the shop, home, pause panel, save persistence and ads through the host, seeding each
 * scenario with a JSON save. Owned writes a save with a given item count, coins and level.
 * OpenHome saves, starts and walks to the home page, and Buy looks up the buy button. Assertions
 * read visible pages, the Player fsm state, Saver's stored values, Sound volumes and Output lines
 * for ad calls. Waits let fades, purchases and coin animations finish first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 4 to 8 in English: shop, home, pause menu, saves and ads, and the rules they rest on.
public class ShopHomeTests : HostTest
{
    void Owned(int count, int coins, int level = 3)
    {
        // Owned(2, 150) writes
        // {"Coin":150,"Level":3,"FirstTime":false,"ItemList":{"0":"item0","1":"item1"}}.
        string items = string.Join(",", Enumerable.Range(0, count).Select(i => "\"" + i + "\":\"item" + i + "\""));
        Save("{\"Coin\":" + coins + ",\"Level\":" + level + ",\"FirstTime\":false,\"ItemList\":{" + items + "}}");
    }

    // Starts from the save and opens the home page.
    void OpenHome(string save)
    {
        Save(save);
        Start();
        Run("click StartPage/btn_start", "wait 1", "click PreparePage/btn_home", "wait 1");
    }

    /// <summary>
    /// The lookup runs on every access, so it always finds the current scene's button.
    /// </summary>
    static Button Buy => Host.Find("ShopPage/Mainboard/btns/btn_buy").GetComponent<Button>();

    [Fact]
    public void ShopUnlocksARandomItemThatThemesTheNextLevel()
    {
        // One item and 150 coins makes the price 100, which is affordable, so the shop pip shows.
        Owned(1, 150);
        Start();
        Run("click StartPage/btn_start", "wait 1");
        Assert.True(Shown("PreparePage/btn_shop/pip"));
        Run("click PreparePage/btn_shop", "wait 1");
        // Opening the shop pauses the player.
        Assert.Equal(Player.States.Pause, Player.Instance.fsm.State);
        Assert.Equal("100", Text("ShopPage/Mainboard/btns/btn_buy/Price/text"));
        Run("click ShopPage/Mainboard/btns/btn_buy", "wait 3");

        Dictionary<int, string> items = Saver.GetItem();
        Assert.Equal(2, items.Count);
        // The purchase costs 100, leaving 50, and the pip hides because 50 is below the next price
        // of 400.
        Assert.Equal(50, Saver.GetCoin());
        Assert.False(Shown("PreparePage/btn_shop/pip"));
        string theme = items.Values.Single(n => n != "item0");
        // The newly bought item's name becomes DataManager.forceItem.
        Assert.Equal(theme, DataManager.forceItem);

        Run("click ShopPage/Mainboard/btn_close", "wait 0.4");
        // The player is still paused 0.4 seconds after closing and back to Wait by 0.6 seconds.
        Assert.Equal(Player.States.Pause, Player.Instance.fsm.State);
        Run("wait 0.2");
        Assert.Equal(Player.States.Wait, Player.Instance.fsm.State);

        LevelManager.Instance.NextLevel();
        Run("wait 2");
        // The next level's grid items use the theme item's mesh.
        Assert.Equal(theme, GridManager.Instance.GetGrid(0, 0).item.GetComponent<MeshFilter>().mesh.name);
    }

    [Fact]
    public void TheSecondTabUnlocksItemsNineToSeventeen()
    {
        // With eight items, tab 0 buys key 8, and each tab_1 purchase adds one more until keys 0
        // to 17 are all owned.
        Owned(8, 100000);
        Start();
        Run("click StartPage/btn_start", "wait 1", "click PreparePage/btn_shop", "wait 1");
        Run("click ShopPage/Mainboard/btns/btn_buy", "wait 3");
        Assert.True(Saver.GetItem().ContainsKey(8));
        for (int owned = 9; owned < 18; owned++)
        {
            Run("click ShopPage/Tabs/tab_1", "wait 1", "click ShopPage/Mainboard/btns/btn_buy", "wait 3");
            Assert.Equal(owned + 1, Saver.GetItem().Count);
        }
        Assert.Equal(Enumerable.Range(0, 18), Saver.GetItem().Keys.OrderBy(k => k));
        Assert.DoesNotContain("Exception:", Output.ToString());
    }

    [Fact]
    public void BuyShowsTheShortfallAndOnlyTheCurrentTabBuys()
    {
        Owned(2, 150);
        Start();
        Run("click StartPage/btn_start", "wait 1", "click PreparePage/btn_shop", "wait 1");
        Assert.False(Buy.interactable);
        // Two items price at 400, and 400 − 150 = 250, hence "NEED250" on the disabled button.
        Assert.Equal("NEED250", Text("ShopPage/Mainboard/btns/btn_buy/text"));
        Assert.False(Shown("PreparePage/btn_shop/pip"));
        Run("click ShopPage/Tabs/tab_1");
        Assert.False(Shown("ShopPage/Mainboard/btns/btn_buy"));
        Run("click ShopPage/Tabs/tab_0");
        Assert.True(Shown("ShopPage/Mainboard/btns/btn_buy"));

        // The save is overwritten while the host runs; the asserts rely on the shop rereading it
        // when reopened.
        Owned(9, 5000);
        Run("click ShopPage/Mainboard/btn_close", "wait 1", "click PreparePage/btn_shop", "wait 1");
        Assert.True(Buy.interactable);
        Assert.Equal("UNLOCK", Text("ShopPage/Mainboard/btns/btn_buy/text"));
        // With 9 items the buy button shows only on tab 1, and with 18 it shows on neither tab.
        Assert.True(Shown("ShopPage/Mainboard/btns/btn_buy"));
        Run("click ShopPage/Tabs/tab_0");
        Assert.False(Shown("ShopPage/Mainboard/btns/btn_buy"));

        Owned(18, 5000);
        Run("click ShopPage/Tabs/tab_1");
        Assert.False(Shown("ShopPage/Mainboard/btns/btn_buy"));
    }

    [Fact]
    public void HousesAreUpgradedAndAFinishedOneUnlocksTheNext()
    {
        OpenHome("{\"Coin\":1000,\"Level\":3,\"FirstTime\":false,\"ItemList\":{\"0\":\"fruit\"}}");
        // House 0 has three stages, and its first upgrade costs 500, so 1000 coins drop to 500.
        Assert.Equal("0/3", Text("HomePage/Bar/text"));
        Assert.Equal("500", Text("HomePage/Buttons/btn_upgrade/text"));
        Run("click HomePage/Buttons/btn_upgrade");
        Assert.Equal(500, Saver.GetCoin());
        Assert.Equal("1/3", Text("HomePage/Bar/text"));
        Assert.True(Shown("HomeManager/Render/house0/Upgrade/item0"));
        Assert.False(Shown("HomeManager/Render/house0/Upgrade/item1"));

        Vector3 coin = Host.Find("GlobalPage/Coin").position;
        // With 500 coins the second upgrade takes nothing; the coin display moves and is back in
        // place within 0.6 seconds.
        Run("click HomePage/Buttons/btn_upgrade", "wait 0.1");
        Assert.Equal(500, Saver.GetCoin());
        Assert.NotEqual(coin, Host.Find("GlobalPage/Coin").position);
        Run("wait 0.5");
        Assert.Equal(coin, Host.Find("GlobalPage/Coin").position);

        DataManager.Coin = 2000;
        // With 2000 coins, two more upgrades finish house 0 at 100 and start house 1 at 0.
        Run("click HomePage/Buttons/btn_upgrade", "click HomePage/Buttons/btn_upgrade");
        Assert.Equal(new List<int> { 100, 0 }, Saver.GetHouse());
        Assert.Equal("100%", Text("HomePage/Bar/text"));
        Run("click HomePage/Buttons/btn_next");
        // House 1 has four stages.
        Assert.Equal("0/4", Text("HomePage/Bar/text"));
        Assert.True(Shown("HomeManager/Render/house1"));
        Run("click HomePage/btn_left");
        // Going left returns to the finished house 0, which shows every stage item and offers the
        // right arrow.
        Assert.True(Shown("HomeManager/Render/house0/Upgrade/item2"));
        Assert.True(Shown("HomePage/btn_right"));
        // Back hides the house render, shows the prepare page and returns the player to Wait.
        Run("click HomePage/Buttons/btn_back", "wait 0.6");
        Assert.False(Shown("HomeManager/Render"));
        Assert.True(Shown("PreparePage"));
        Assert.Equal(Player.States.Wait, Player.Instance.fsm.State);
    }

    [Fact]
    public void TheLastHouseFinishesWithoutANextOne()
    {
        OpenHome("{\"Coin\":5000,\"Level\":3,\"FirstTime\":false,\"ItemList\":{\"0\":\"fruit\"},\"HouseList\":[100,100,100,5]}");
        // With three finished houses and the fourth at 5, the upgrade costs 1600; finishing it
        // leaves neither a next nor an upgrade button.
        Assert.Equal("1600", Text("HomePage/Buttons/btn_upgrade/text"));
        Run("click HomePage/Buttons/btn_upgrade");
        Assert.Equal(new List<int> { 100, 100, 100, 100 }, Saver.GetHouse());
        Assert.False(Shown("HomePage/Buttons/btn_next"));
        Assert.False(Shown("HomePage/Buttons/btn_upgrade"));
    }

    [Fact]
    public void PauseResumeRestartAndSound()
    {
        // Level 2 has five items, and one right swipe collects three of them.
        Owned(1, 0, 2);
        Start();
        Run("click StartPage/btn_start", "wait 1", "swipe right", "wait 1");
        Assert.Equal("3/5", Text("InGamePage/Progress/text"));
        Run("click InGamePage/btn_pause", "wait 0.5");
        // Pausing sets timeScale to 0 and the background volume to 0.4, and resuming restores both
        // to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0.4f, Sound.Instance.BgVolume);
        Assert.True(Shown("InGamePage/PanelPause"));
        Run("click InGamePage/PanelPause/Mainboard/btn_resume", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1f, Sound.Instance.BgVolume);
        Assert.False(Shown("InGamePage/PanelPause"));

        // Paused again while the panel still fades out: the panel stays.
        Run("click InGamePage/btn_pause", "click InGamePage/PanelPause/Mainboard/btn_resume", "click InGamePage/btn_pause", "wait 0.5");
        Assert.True(Shown("InGamePage/PanelPause"));
        // The sound button mutes both volumes and saves the sound state as off.
        Run("click InGamePage/PanelPause/Mainboard/btn_sound");
        Assert.Equal(0, Sound.Instance.EffectVolume);
        Assert.Equal(0, Sound.Instance.BgVolume);
        Assert.False(Saver.GetSoundState());
        // Restart resets timeScale, progress, the player column and the item count, while the mute
        // stays in place.
        Run("click InGamePage/PanelPause/Mainboard/btn_restart", "wait 3");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("0/5", Text("InGamePage/Progress/text"));
        Assert.Equal(2, Player.Instance.col);
        Assert.Equal(5, LevelManager.Instance.totalItems);
        Assert.Equal(0, Sound.Instance.BgVolume);
    }

    [Fact]
    public void SavesSurviveARestartOfTheProgram()
    {
        Save("{\"Coin\":900,\"Level\":2,\"FirstTime\":false,\"ItemList\":{\"0\":\"fruit\"}}");
        Start();
        Run("click StartPage/btn_start", "wait 1", "click PreparePage/btn_shop", "wait 1",
            "click ShopPage/Mainboard/btns/btn_buy", "wait 3", "click ShopPage/Mainboard/btn_close", "wait 1",
            "click PreparePage/btn_home", "wait 1", "click HomePage/Buttons/btn_upgrade", "click HomePage/Buttons/btn_back",
            "wait 1", "swipe right", "wait 1", "click InGamePage/btn_pause",
            "click InGamePage/PanelPause/Mainboard/btn_sound", "click InGamePage/PanelPause/Mainboard/btn_resume",
            "wait 1", "swipe down", "wait 3", "click WinPage/btn_next_level", "wait 1");

        // A second Start builds a new host on the same save folder, as a program restart would.
        Start();
        Run("click StartPage/btn_start", "wait 1");
        Assert.Equal(3, DataManager.Level);
        // 900 − 100 for the shop − 500 for the house + 5 for the level-two win = 305.
        Assert.Equal(900 - 100 - 500 + 5, DataManager.Coin);
        Assert.Equal(2, Saver.GetItem().Count);
        Assert.Equal(new List<int> { 1 }, Saver.GetHouse());
        Assert.Equal(0, Sound.Instance.EffectVolume);
        Assert.Equal("LEVEL 3", Text("InGamePage/Level/current"));
    }

    [Fact]
    public void TheVideoBonusPaysFiveTimesOnceAndTheShopVideoPaysAHundred()
    {
        Owned(1, 0, 1);
        Start();
        // The rewarded video pays five times the 4-coin win, so 4 + 20 = 24, and the button hides
        // after that.
        Run("click StartPage/btn_start", "wait 1", "swipe right", "wait 0.5", "click WinPage/btn_collect_ad", "wait 3");
        Assert.Contains("ads: rewarded video", Output.ToString());
        Assert.Equal(4 + 20, Saver.GetCoin());
        Assert.False(Shown("WinPage/btn_collect_ad"));
        Run("click WinPage/btn_collect_ad");
        // A second click on the hidden button adds nothing.
        Assert.Equal(4 + 20, DataManager.Coin);

        Run("click WinPage/btn_next_level", "wait 1", "click PreparePage/btn_shop", "wait 1", "click ShopPage/ads", "wait 3");
        // The shop video pays 100, so 24 + 100 = 124, enough for the 100 price, which makes the
        // button show "UNLOCK".
        Assert.Equal(124, Saver.GetCoin());
        Assert.Equal("UNLOCK", Text("ShopPage/Mainboard/btns/btn_buy/text"));

        // The next win shows the plain collect button again.
        Run("click ShopPage/Mainboard/btn_close", "wait 1", "swipe right", "wait 1", "swipe down", "wait 3");
        Assert.True(Shown("WinPage/btn_collect"));
    }

    [Theory]
    [InlineData(5, false)]
    [InlineData(6, true)]
    [InlineData(7, false)]
    public void AnInterstitialShowsEveryThirdLevelFromSix(int level, bool shown)
    {
        Start();
        // The level is set after Start, so the collect event sees it; the interstitial logs at
        // level 6 but not at 5 or 7.
        DataManager.Level = level;
        UI.Instance.EventHandler("E_WinPageEndCollectCoin");
        Assert.Equal(shown, Output.ToString().Contains("ads: interstitial"));
    }
}
