/*
 * Acts as the single UI hub: it holds every page, runs page changes for start, next level, shop
 * and home, and routes string-keyed events from EventHandler to the pages. Outside English, Start
 * shows a logo for 2 s and then starts two once-per-second timers with InvokeRepeating. One is a
 * rewarded-video cooldown kept in CountDown. The other is a banner cycle in which StarBanner and
 * WithBanner each cancel themselves and start the other. Ads and banners are driven through
 * Saver.CallJavaScripts and Game.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UI : Singleton<UI>
{
    #region 界面
    public Image mask;

    public Image progressBar;

    public TMP_Text progressText;

    public TMP_Text currentLevelText;
    public TMP_Text nextLevelText;

    public WinPage winPage;
    public InGamePage inGamePage;
    public StartPage startPage;
    public GlobalPage globalPage;
    public ShopPage shopPage;
    public PreparePage preparePage;
    public HomePage homePage;
    #endregion
    
    /// <summary>
    /// Read when a free video finishes (ES_VideoAdBack with "free") to pick which page gets the
    /// reward callback; any other value only restarts the cooldown.
    /// </summary>
    public FreeAdName freeAdName;

    /// <summary>
    /// Set true or false by ES_HasVideoAd and ES_NoFreeAds events whose data is "free".
    /// </summary>
    public bool IsShowFreeAd;

    /// <summary>
    /// Seconds left on the video cooldown. It starts at 0, so the first tick after the logo takes
    /// it to -1 and marks video available at once.
    /// </summary>
    private long m_CountDown;
    /// <summary>
    /// Set true by the CountDown setter once the count is zero or less, and set false again when
    /// StartCountDown begins a new cooldown.
    /// </summary>
    public bool IsVideoAvailable;
    bool IsShowBanner;

    #region 事件

    private void Start()
    {
        // In English the logo, the banner cycle and the first cooldown are never started from
        // here.
        if(Singleton<Localization>.Instance.language==Language.English) return;
        StartCoroutine(ShowLogo());
    }

    IEnumerator ShowLogo()
    {
        transform.Find("LOGO").gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        transform.Find("LOGO").gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        InvokeRepeating("StarVideoCountDown", 0f, 1f);
        Saver.CallJavaScripts("ShowBanner", "main");
        // showTime is reset before StarBanner starts. Its calls at 0 to 24 s take it from 25 to 0,
        // so the banner stays up about 24 s.
        showTime=25;
        InvokeRepeating("StarBanner", 0f, 1f);
    }
    
    public void Init()
    {
        globalPage.Init();
        shopPage.Init();
    }
    
    public void StartGame()
    {
        // Logs the start and builds the level before the prepare page is shown.
        Singleton<Game>.Instance.LogStart();
        Singleton<LevelManager>.Instance.InitLevel();
        startPage.Hide();
        preparePage.Show();
    }

    public void NextLevel()
    {
        Singleton<LevelManager>.Instance.NextLevel();
        preparePage.Show();
    }

    public void GameOver()
    {
        mask.DOFade(1, 0.5f);
    }
    
    public void OpenShop()
    {
        Singleton<Player>.Instance.Pause();
        shopPage.Show();
        Singleton<Game>.Instance.LogOpenGarden();
    }

    public void CloseShop()
    {
        shopPage.Hide();
        // The player stays paused for 0.5 s after the shop starts hiding; the DOTween delayed call
        // then resumes it.
        DOVirtual.DelayedCall(0.5f, DelayResumeGame);
    }

    public void OpenHome()
    {
        preparePage.Hide();
        homePage.Show();
        Singleton<Player>.Instance.Pause();
        inGamePage.Hide();
        
        Singleton<Game>.Instance.LogOpenHouse();
    }

    /// <summary>
    /// Undoes OpenHome. The home view is hidden through HomeManager, not homePage, and the prepare
    /// and in-game pages come back before the delayed resume.
    /// </summary>
    public void CloseHome()
    {
        Singleton<HomeManager>.Instance.Hide();
        
        preparePage.Show();
        inGamePage.Show();
        DOVirtual.DelayedCall(0.5f, DelayResumeGame);
    }

    private void DelayResumeGame()
    {
        Singleton<Player>.Instance.Resume();
    }

    /// <summary>
    /// Dispatches on the event ID; unknown IDs are ignored. Cases that read e need a non-null
    /// argument, since e defaults to null.
    /// </summary>
    public void EventHandler(string eventID, EvtArgs e = null)
    {
        switch (eventID)
        {
            case "E_UpdateProgress":
                // The float cast makes this a floating-point division, so 3 of 10 items fills 0.3
                // of the bar. A TotalItems of 0 gives an infinite or NaN fill rather than an
                // exception.
                progressBar.fillAmount = (float) e.CurrentItems / e.TotalItems;
                progressText.text = e.CurrentItems + "/" + e.TotalItems;
                break;
            case "E_UpdateLevel":
                currentLevelText.text = Singleton<Localization>.Instance.Llevel + " " + e.Level.ToString();
                // Disabling and re-enabling the layout group makes Unity rebuild the layout, so
                // siblings shift to fit the new width of the level text.
                currentLevelText.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                currentLevelText.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                nextLevelText.text = (e.Level + 1).ToString();
                break;
            case "E_LevelClear":
                inGamePage.Hide();
                break;
            case "E_OnWinPage":
                winPage.Show(e.TotalItems);
                inGamePage.Hide();
                break;
            case "E_RefreshHomePage":
                homePage.Refresh(e.CurrentAmount, e.MaxAmount);
                break;
            case "E_WinPageEndCollectCoin":
                // English builds show an interstitial through Game on levels above 5 that divide
                // by 3 (6, 9, 12). Other languages call ShowInterstitial on even levels, so level
                // 8 shows one only outside English.
                if (Singleton<Localization>.Instance.language == Language.English)
                {
                    if (DataManager.Level > 5 && DataManager.Level % 3 == 0)
                    {
                        Singleton<Game>.Instance.ShowInterstitialAD();
                    }
                }
                else
                {
                    if (DataManager.Level % 2 == 0)
                    {
                        Saver.CallJavaScripts("ShowInterstitial", "end");
                    }
                }
                break;
            case "E_OnInGamePage":
                inGamePage.Show();
                break;
            case "E_CollectCoin":
                globalPage.ShowFloatingCoin(e.CoinPosition, GetComponent<Canvas>(), e.CoinValue);
                break;
            case "E_OnFinishVideoCoinBonus":
                winPage.OnFinishVideoAD();
                break;
            case "E_OnFinishVideoFreeCoin":
                shopPage.OnFinishVideoAD();
                break;
            case "ES_GameLinkBack":
                winPage.SetGameLink(e.date);
                break;
            case "ES_ShowComment":
                winPage.ShowRate();
                break;
            case "ES_OpenShare":
                winPage.ShowShare();
                break;
            case "ES_OpenAboutUs":
                winPage.ShowBtn_AboutUs();
                break;
            case "ES_CommentBack":
                winPage.CommentCallBack();
                break;
            case "ES_ShareBack":
                winPage.ShareCallBack();
                break;
            case "ES_VersionName":
                winPage.SetVersion(e.date);
                break;
            // e.date names the ad slot. "gift" shows the win page's double-reward button and
            // "free" sets IsShowFreeAd; other values do nothing.
            case "ES_HasVideoAd":
                switch (e.date)
                {
                    case "gift":
                        winPage.ShowDoubleADBtn();
                        break;
                    case "free":
                        IsShowFreeAd = true;
                        break;
                }

                break;
            // Mirrors ES_HasVideoAd and turns the same slot off.
            case "ES_NoFreeAds":
                switch (e.date)
                {
                    case "gift":
                        winPage.CloseDoubleADBtn();
                        break;
                    case "free":
                        IsShowFreeAd = false;
                        break;
                }

                break;
            case "ES_VideoAdBack":
                switch (e.date)
                {
                    case "gift":
                    {
                        // A gift video only rewards the win page and leaves the cooldown
                        // untouched.
                        winPage.OnFinishVideoAD();
                        break;
                    }
                    case "free":
                    {
                        switch (freeAdName)
                        {
                            case FreeAdName.Win:
                            {
                                winPage.WinVideoCallBack();
                                break;
                            }
                            case FreeAdName.Shop:
                            {
                                shopPage.OnFinishVideoAD();
                                break;
                            }
                            case FreeAdName.Gameing:
                            {
                                inGamePage.ShopAdCallBack();
                                break;
                            }
                        }

                        // Every finished free video restarts the cooldown, whatever freeAdName
                        // holds.
                        StartCoroutine(StartCountDown());
                        break;
                    }
                }

                break;
        }
    }

    
    /// <summary>
    /// The setter, not the ticker, decides when the cooldown ends: any value of 0 or less marks
    /// video available and stops StarVideoCountDown.
    /// </summary>
    public long CountDown
    {
        get => m_CountDown;
        set
        {
            m_CountDown = value;
            if (m_CountDown <= 0)
            {
                IsVideoAvailable = true;
                CancelInvoke("StarVideoCountDown");
            }
        }
    }

    public void StarVideoCountDown ()
    {
        CountDown--;
    }

    /// <summary>
    /// Video stays available during the 2 s wait. Then CountDown is set to 58 and ticks start at
    /// once: calls at 0 to 57 s bring it to 0, so video returns about 59 s after the callback.
    /// </summary>
    IEnumerator StartCountDown()
    {
        yield return new WaitForSeconds(2f);
        CountDown = 58;
        IsVideoAvailable = false;
        InvokeRepeating("StarVideoCountDown", 0f, 1f);
    }

    /// <summary>
    /// Waits 1.3 s, shrinks t to zero with an InBack ease over 0.4 s, then deactivates it after the
    /// tween's length. Callers must run it with StartCoroutine.
    /// </summary>
    public IEnumerator CloseBtnEffect(Transform t)
    {
        yield return new WaitForSeconds(1.3f);
        t.DOScale(Vector3.zero, 0.4f)
            .SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.4f);
        t.gameObject.SetActive(false);
    }

    /// <summary>
    /// Banner timers in one-second ticks: showTime counts the visible period and withTime the
    /// hidden gap before the banner reopens.
    /// </summary>
    int showTime=25;
    int withTime=5; 
    /// <summary>
    /// Each call counts one visible second. At 0 it closes the banner, starts a 5-tick gap in
    /// WithBanner and cancels itself.
    /// </summary>
    void StarBanner()
    {
        showTime--;
        if (showTime <= 0)
        {
            Saver.CallJavaScripts("CloseBanner");
            withTime = 5;
            InvokeRepeating("WithBanner", 0f, 1f);
            CancelInvoke("StarBanner");
        }
    }

    /// <summary>
    /// Counts down the hidden gap set by StarBanner (5) or PlayerCloseBanner (60 or 120). It then
    /// reopens the banner and hands back to a fresh 25-tick StarBanner.
    /// </summary>
    void WithBanner()
    {
        withTime--;
        if (withTime <= 0)
        {
            Saver.CallJavaScripts("ShowBanner","main");
            showTime = 25;
            InvokeRepeating("StarBanner", 0f, 1f);
            CancelInvoke("WithBanner");
        }
    }

    int closeBannerCount = 0;
    /// <summary>
    /// closeBannerCount only grows: the first close hides the banner for 60 ticks and the second for
    /// 120. From the third on it closes the banner and stops both timers.
    /// </summary>
    public void PlayerCloseBanner()
    {
        closeBannerCount++;
        switch (closeBannerCount)
        {
            // The longer gap is set before WithBanner starts, so its first tick, which runs at
            // once, counts down from 60.
            case 1:
                withTime = 60;
                CancelInvoke("StarBanner");
                InvokeRepeating("WithBanner", 0f, 1f);
                break; 
            case 2:
                withTime = 120;
                CancelInvoke("StarBanner");
                InvokeRepeating("WithBanner", 0f, 1f);
                break;
            default:
                Saver.CallJavaScripts("CloseBanner");
                CancelInvoke("StarBanner");
                CancelInvoke("WithBanner");
                break;
        }
    }


    #endregion
}
