using System.Collections.Generic;
using Services;
using UnityEngine;

/// <summary>
/// Boots the game, holds the items, and passes pauses, ads and analytics on.
/// </summary>
public class Game : Singleton<Game>
{
    // The 18 items; an item's ID is its index here.
    public List<ItemDataBase> itemList;

    private void Start()
    {
        // Localization must run before UI reads Llevel.
        Singleton<Localization>.Instance.Init();

        // A new save owns the first item, so a level always has a theme and prices count from one.
        if (Saver.GetItem().Count == 0)
        {
            Saver.SaveItem(new Dictionary<int, string> { { itemList[0].ID, itemList[0].Name } });
        }

        Singleton<UI>.Instance.Init();
        Singleton<LevelManager>.Instance.Init();
    }

    #region pause
    public void PauseGame()
    {
        // Only unscaled tweens (SetUpdate(true)) keep running.
        Time.timeScale = 0;
        Singleton<Player>.Instance.Pause();
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        Singleton<Player>.Instance.Resume();
    }

    public void RestartGame()
    {
        Time.timeScale = 1;
        Singleton<LevelManager>.Instance.ResetLevel();
    }
    #endregion

    #region ads
    public void ShowVideoADCoinBonus()
    {
        Ads.ShowRewardedVideo("coin_bonus", () =>
        {
            Singleton<UI>.Instance.EventHandler("E_OnFinishVideoCoinBonus");
        });
    }

    public void ShowVideoADFreeCoin()
    {
        Ads.ShowRewardedVideo("free_coin", () =>
        {
            Singleton<UI>.Instance.EventHandler("E_OnFinishVideoFreeCoin");
        });
    }

    public void ShowInterstitialAD()
    {
        Ads.ShowInterstitial();
    }

    public void ADExposureBonus()
    {
        Analytics.LogEvent("ad_exposure_bonus");
    }

    public void ADExposureFreeCoin()
    {
        Analytics.LogEvent("ad_exposure_free_coin");
    }
    #endregion

    #region analytics
    public void LogStart()
    {
        Analytics.LogEvent("start");
    }

    public void LogWin()
    {
        Analytics.LogEvent("win", DataManager.Level);
    }

    public void LogUnlock(int id)
    {
        Analytics.LogEvent("unlock", id);
    }

    public void LogCollectCoins(int multiple)
    {
        Analytics.LogEvent("collect_coins", multiple);
    }

    public void LogConsumeCoin(int amount)
    {
        Analytics.LogEvent("consume_coin", amount);
    }

    public void LogHouseUseCoin(int amount)
    {
        Analytics.LogEvent("house_use_coin", amount);
    }

    public void LogADBonus(int multiple)
    {
        Analytics.LogEvent("ad_bonus", multiple);
    }

    public void LogADFreeCoins(int amount)
    {
        Analytics.LogEvent("ad_free_coins", amount);
    }

    // The day's opens are counted in Saver; Timer clears them each day.
    public void LogOpenHouse()
    {
        int count = Saver.GetHouseOpenCount() + 1;
        Saver.SaveHouseOpenCount(count);
        Analytics.LogEvent("open_house", count);
    }

    public void LogOpenGarden()
    {
        int count = Saver.GetGardenOpenCount() + 1;
        Saver.SaveGardenOpenCount(count);
        Analytics.LogEvent("open_garden", count);
    }

    public void UmengStartLevel(int level)
    {
        Analytics.LogEvent("start_level", level);
    }

    public void UmengFinishLevel(int level)
    {
        Analytics.LogEvent("finish_level", level);
    }
    #endregion
}
