/*
 * Runs the level-complete page. Show fades it in, pops the banner, fills the coin labels and plays
 * the coin effect, then picks either the Guonei panel when the language is Chinese or the ads
 * object for any other language. In the Chinese branch, the rate, share, gift and free-video
 * popups all reuse one Guonei/Popup/Mainboard layout: each rewrites its title, text and countdown
 * and replaces the single btn_ok listener. These popups call out through Saver.CallJavaScripts,
 * and the public callbacks bring the results back. Update polls each frame for the gift countdown,
 * the free-coin button and an idle timer.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WinPage : BaseUI
{
    /// <summary>
    /// These are found by child path in Start and stay null until Start runs, so renaming children
    /// in the hierarchy breaks these lookups.
    /// </summary>
    private Transform btn_next_level;
    private Transform btn_collect;
    private Transform btn_collect_ad;
    private Transform banner;
    private TMP_Text text_level_completed;
    private GameObject btn_freeCion;
    private TMP_Text text_coin;

    /// <summary>
    /// Set in the inspector; active only when the language is not Chinese.
    /// </summary>
    public GameObject ads;

    /// <summary>
    /// Stays empty until SetGameLink is called; GoToShare checks for empty to choose its share
    /// text.
    /// </summary>
    private string m_gameLink = "";

    /// <summary>
    /// Holds the base reward from Show; OnFinishVideoAD multiplies it by 5.
    /// </summary>
    private int coins;

    //用来计时发送插屏广告
    private float touchTime;
    //------------------------国内国外区分参数
    //是否触发过新手礼包
    private bool IsShowGift = false;
    //是否可以领取新手礼包
    private bool IsCanGet = false;
    //保存获取时间
    private long giftCanGetTime;

    private void Start()
    {
        btn_next_level = transform.Find("btn_next_level");
        text_coin = transform.Find("Coins/text").GetComponent<TextMeshProUGUI>();

        btn_collect = transform.Find("btn_collect");
        btn_collect_ad = transform.Find("btn_collect_ad");
        banner = transform.Find("banner");
        text_level_completed = banner.Find("text").GetComponent<TextMeshProUGUI>();

        // The page hides itself once its references are cached; the method still runs to the end,
        // so btn_freeCion is still found below.
        gameObject.SetActive(false);

        btn_freeCion = transform.Find("Guonei/Container/btn_freeCion").gameObject;
    }

    #region AdButton 被用来做广告出现的animation
    /// <summary>
    /// For example, Show(10) labels the coins "+ 10", btn_collect "x11" and btn_collect_ad "x50",
    /// then plays a 10-coin effect.
    /// </summary>
    public void Show(int totalItems)
    {
        FadeInCanvasGroup(0.8f);

        coins = totalItems;

        btn_collect.gameObject.SetActive(true);
        btn_collect_ad.gameObject.SetActive(true);
        btn_next_level.gameObject.SetActive(true);

        // The banner starts at zero and grows to full size over 0.6 seconds, with an OutBack
        // overshoot.
        banner.localScale = Vector2.zero;
        banner.DOScale(Vector2.one, 0.6f).SetEase(Ease.OutBack).OnComplete(() =>
        {

        });

        Debug.Log(totalItems);
        UpdateCoinAmount(totalItems);
        CollectCoins(totalItems);
        Singleton<Game>.Instance.LogCollectCoins(1);

        // This runs last because it may hide btn_collect_ad, which was just enabled above, on
        // WebGL in the Chinese branch.
        IsShowGuoNeiPage();
    }

    public void ShowNextLevelButton()
    {
        // Coins are saved before the button appears. Scale is set to zero before activation so the
        // button does not flash at full size, then it pops in after a 0.4-second delay.
        Saver.SaveCoin(DataManager.Coin);

        btn_next_level.localScale = Vector2.zero;
        btn_next_level.DOScale(Vector2.one, 0.3f).SetDelay(0.4f).SetEase(Ease.OutBack);
        btn_next_level.gameObject.SetActive(true);
    }
    #endregion

    public void Hide()
    {
        FadeOutCanvasGroup(0.3f);
    }

    private void UpdateCoinAmount(int totalItems)
    {
        text_coin.text = "+ " + totalItems.ToString();
        // The plain collect shows one more than the total, and the ad collect shows five times it.
        btn_collect.Find("Container/text").GetComponent<TextMeshProUGUI>().text = "x" + (totalItems + 1).ToString();
        btn_collect_ad.Find("Container/text").GetComponent<TextMeshProUGUI>().text = "x" + (totalItems * 5).ToString();
    }

    private void CollectCoins(int totalItems)
    {
        var target = transform.Find("Coins/image");
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, target, totalItems);
    }

    #region 底部按钮
    public void OnCollect()
    {
        Singleton<Game>.Instance.LogCollectCoins(1);

    }

    /// <summary>
    /// With the Chinese language the video is requested from the JavaScript side tagged "gift";
    /// otherwise Game plays its coin-bonus video.
    /// </summary>
    public void OnCollectAD()
    {
        Debug.Log("OnVideoAd");

        if (Singleton<Localization>.Instance.language == Language.Chinese)
        {
            Saver.CallJavaScripts("ShowVideo", "gift");
        }
        else
        {
            Singleton<Game>.Instance.ShowVideoADCoinBonus();
        }
    }

    public void OnFinishVideoAD()
    {
        // Both collect buttons are hidden once the video reward is given.
        btn_collect.gameObject.SetActive(false); // disable collect
        btn_collect_ad.gameObject.SetActive(false);
        CollectCoins(coins * 5);
        // With coins at 10 this shows "50" and plays a 50-coin effect; unlike UpdateCoinAmount, it
        // has no "+ " prefix.
        text_coin.text = (coins * 5).ToString();

        Singleton<Game>.Instance.LogADBonus(5);
    }

    public void NextLevel()
    {
        Singleton<UI>.Instance.NextLevel();
        Hide();
    }
    #endregion

    #region Guonei Page
    private void IsShowGuoNeiPage()
    {
        if (Singleton<Localization>.Instance.language == Language.Chinese)
        {
            transform.Find("Guonei").gameObject.SetActive(true);
            ads.SetActive(false);

            // The gift button shows only while Saver reports the gift not yet taken.
            if (Saver.GetIsGetGift() == false)
            {
                transform.Find("Guonei/Container/btn_gift").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Guonei/Container/btn_gift").gameObject.SetActive(false);
            }

            // On level 1 the gift popup opens by itself, which also starts the countdown polling
            // in Update.
            if (Saver.GetLevel() == 1)
            {
                OnGift();
            }

            // On WebGL the rate, share, double-coin and free-coin buttons start hidden. ShowRate,
            // ShowShare, ShowDoubleADBtn and Update can re-enable them after the JavaScript checks
            // sent here.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                transform.Find("Guonei/Container/btn_rate").gameObject.SetActive(false);
                transform.Find("Guonei/Container/btn_share").gameObject.SetActive(false);

                btn_collect_ad.gameObject.SetActive(false);
                btn_freeCion.SetActive(false);

                Saver.CallJavaScripts("SwitchShare");
                // The comment prompt is requested only until CommentCallBack saves the comment
                // flag.
                if (Saver.GetIsComment() == false)
                {
                    Saver.CallJavaScripts("IsShowComment");
                }
                Saver.CallJavaScripts("CheckHasAwardAds", "gift");
                Saver.CallJavaScripts("CheckHasAwardAds", "free");
            }

        }
        else
        {
            ads.SetActive(true);

            // Only the non-Chinese branch logs the win and the ad exposure bonus.
            Singleton<Game>.Instance.LogWin();
            Singleton<Game>.Instance.ADExposureBonus();
            btn_collect_ad.gameObject.SetActive(true);

            transform.Find("Guonei").gameObject.SetActive(false);
        }
    }


    private void Update()
    {
        // Only English returns early, so any other language, not just Chinese, runs the gift,
        // free-coin and idle checks below.
        if (Singleton<Localization>.Instance.language == Language.English)
        {
            return;
        }

        // This runs only while the gift popup is open and the gift cannot yet be claimed. Once
        // GameTime reaches giftCanGetTime, IsCanGet stays true and btn_ok is rewired to GetGift.
        if (IsShowGift == true && IsCanGet == false)
        {
            if (Singleton<Timer>.Instance.GameTime >= giftCanGetTime)
            {
                IsCanGet = true;
                transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().interactable = true;
                transform.Find("Guonei/Popup/Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
                transform.Find("Guonei/Popup/Mainboard/text").GetComponent<TextMeshProUGUI>().text = "获得500金币！";
                transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
                transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => GetGift());
            }
            else
            {
                // Until then the countdown redraws each frame from the remaining time, for example
                // Saver.TimeCycle(60) when giftCanGetTime is 1000 and GameTime is 940, and btn_ok
                // stays disabled.
                transform.Find("Guonei/Popup/Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "领取倒计时:" + Saver.TimeCycle(giftCanGetTime - Singleton<Timer>.Instance.GameTime);
                transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().interactable = false;
            }
        }

        // The free-coin button tracks video availability only while IsShowFreeAd is set; otherwise
        // its state is left as it is.
        if (Singleton<UI>.Instance.IsShowFreeAd)
        {
            if (Singleton<UI>.Instance.IsVideoAvailable)
            {
                btn_freeCion.SetActive(true);
            }
            else
            {
                btn_freeCion.SetActive(false);
            }
        }

        // The timer counts only frames with no touch and no key. At 45 idle seconds it requests an
        // interstitial and starts again from zero; any input resets it.
        if (Input.touchCount <= 0 && !Input.anyKey)
        {
            touchTime += Time.deltaTime;

            if (touchTime >= 45)
            {
                Saver.CallJavaScripts("ShowInterstitial", "noaction");
                touchTime = 0;
            }
        }
        else
        {
            touchTime = 0;
        }

    }


    /// <summary>
    /// Listeners are cleared before one is added, so btn_ok only runs the action of the popup last
    /// opened.
    /// </summary>
    public void OnRate()
    {
        var popup = transform.Find("Guonei/Popup");
        popup.gameObject.SetActive(true);

        popup.transform.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "五星好评有礼";
        popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "五星好评即可免费领取500金币哦！";
        popup.transform.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "马上评论";
        popup.transform.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().interactable = true;
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => GoToRate());
    }

    private void GoToRate()
    {
        // No reward is given here; coins come later through CommentCallBack.
        Saver.CallJavaScripts("GotoMarket");
        Debug.Log("-----------rate");
        OnClosePopup();
    }


    public void OnShare()
    {
        Transform popup = transform.Find("Guonei/Popup");
        popup.gameObject.SetActive(true);

        popup.transform.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "每日分享礼包";
        // The text depends on whether today's first share is still unclaimed, but the share button
        // stays enabled either way.
        if (Saver.GetFirstShare() == true)
        {
            popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "每日首次分享可免费领取100金币！";
        }
        else
        {
            popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "每日首次分享奖励已领取！";
        }
        popup.transform.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "分享给好友";
        popup.transform.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().interactable = true;
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => GoToShare());

    }

    private void GoToShare()
    {
        string shareInfo = "";
        // The link is added only after SetGameLink has filled it, usually after ShowShare asks for
        // it.
        if (m_gameLink == "")
        {
            shareInfo = "《小鸡切水果》";
        }
        else
        {
            shareInfo = "《小鸡切水果》!点击链接调转至详情页就可以下载啦~" + m_gameLink;
        }

        Saver.CallJavaScripts("Share", shareInfo);

        Debug.Log("-----------share  " + shareInfo);

        // Only the click is saved here; the share reward arrives through ShareCallBack.
        Saver.SetIsClickShare(1);

        OnClosePopup();
    }

    public void OnGift()
    {
        Transform popup = transform.Find("Guonei/Popup");
        popup.gameObject.SetActive(true);

        // With no stored key the default string is used; long.Parse throws if the stored text is
        // not a whole number.
        giftCanGetTime = long.Parse(UnityEngine.PlayerPrefs.GetString("GiftCanGetTime", "1514736000"));

        popup.transform.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "新手礼包";
        popup.transform.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "领取";

        // IsCanGet keeps its value from earlier Update calls. When it is false, btn_ok keeps its
        // previous state until the next Update, which disables it and shows the countdown.
        if (IsCanGet == true)
        {
            popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "获得500金币！";
            popup.transform.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
            popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().interactable = true;
            popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
            popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => GetGift());
        }
        else
        {
            popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "第二天可免费领取500金币！";
        }

        IsShowGift = true;
    }

    private void GetGift()
    {
        // This plays a 500-coin effect from the gift button, saves the flag so the button stays
        // hidden on later wins, then closes the button through a coroutine on this component.
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, transform.Find("Guonei/Container/btn_gift").transform, 500);
        Saver.SetIsGetGift(1);
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(this.transform.Find("Guonei/Container/btn_gift").gameObject.transform));

        OnClosePopup();
    }


    /// <summary>
    /// Closing stops the gift polling in Update; IsCanGet stays true, so a later OnGift goes
    /// straight to the claim state.
    /// </summary>
    public void OnClosePopup()
    {
        transform.Find("Guonei/Popup").gameObject.SetActive(false);
        IsShowGift = false;
    }

    public void OnClickPause()
    {
        transform.Find("Guonei/PanelPause").gameObject.SetActive(true);

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // On WebGL the About Us button starts hidden; ShowBtn_AboutUs can show it again. The
            // JavaScript call below runs on every platform.
            transform.Find("Guonei/PanelPause/Mainboard/btn_aboutUs").gameObject.SetActive(false);
        }
        //tt没关于我们
        Saver.CallJavaScripts("SwitchAboutUs");
    }
    //点击音效按钮
    public void OnClickSound(Transform t)
    {
        // An EffectVolume of exactly 1 counts as on, and any other value turns sound on. Effect
        // and background volume always switch together, and the sprite atlas is loaded on each
        // click.
        var atlasAudio = UnityEngine.Resources.Load<UnityEngine.U2D.SpriteAtlas>(Consts.Path_Atlas + "BaseUI");

        if (Singleton<Sound>.Instance.EffectVolume == 1)
        {
            t.GetComponent<Image>().sprite = atlasAudio.GetSprite("button_grey");
            t.Find("image").GetComponent<Image>().sprite = atlasAudio.GetSprite("sound_off");
            Singleton<Sound>.Instance.EffectVolume = 0;
            Singleton<Sound>.Instance.BgVolume = 0;

            Saver.SaveSoundState(false);
        }
        else
        {
            t.GetComponent<Image>().sprite = atlasAudio.GetSprite("button_blue");
            t.Find("image").GetComponent<Image>().sprite = atlasAudio.GetSprite("sound_on");
            Singleton<Sound>.Instance.EffectVolume = 1;
            Singleton<Sound>.Instance.BgVolume = 1;

            Saver.SaveSoundState(true);
        }
    }

    public void OnClickSettingClose()
    {
        transform.Find("Guonei/PanelPause").gameObject.SetActive(false);
    }

    public void OnClickAboutUs()
    {
        // The panel opens at once; the version text is filled when SetVersion is called.
        Saver.CallJavaScripts("GetVersionName");
        transform.Find("Guonei/PanelAboutUs").gameObject.SetActive(true);
    }

    public void OnClickAboutUsClose()
    {
        transform.Find("Guonei/PanelAboutUs").gameObject.SetActive(false);
    }

    public void SkipQQChat()
    {
        Debug.Log("------------SkipQQChat");
        Saver.CallJavaScripts("SkipQQChat");
    }

    public void OnClickFreeVideo()
    {
        var popup = transform.Find("Guonei/Popup");
        popup.gameObject.SetActive(true);

        popup.transform.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "免费金币";
        popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "观看一段视频免费领取100金币！";
        popup.transform.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "立即观看";
        popup.transform.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().interactable = true;
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
        popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => ShowVideo());
    }


    public void ShowVideo()
    {
        // This records the win page as the source of the free video before requesting it from the
        // JavaScript side.
        Singleton<UI>.Instance.freeAdName = FreeAdName.Win;

        Saver.CallJavaScripts("ShowVideo", "free");

        OnClosePopup();
    }

    public void ShowRate()
    {
        transform.Find("Guonei/Container/btn_rate").gameObject.SetActive(true);
    }

    public void ShowShare()
    {
        // Asking for the game link here lets GoToShare add it to the share text later.
        Saver.CallJavaScripts("GetGameLink");
        transform.Find("Guonei/Container/btn_share").gameObject.SetActive(true);
    }

    public void SetGameLink(string s)
    {
        m_gameLink = s;
    }

    public void ShowBtn_AboutUs()
    {
        transform.Find("Guonei/PanelPause/Mainboard/btn_aboutUs").gameObject.SetActive(true);
    }

    public void SetVersion(string version)
    {
        transform.Find("Guonei/PanelAboutUs/Mainboard/txt_version").GetComponent<TextMeshProUGUI>().text = "版本号:" + version;
    }

    public void CommentCallBack()
    {
        // This plays 500 coins from the rate button and saves the comment flag, so
        // IsShowGuoNeiPage stops asking JavaScript to show the comment prompt, then closes the
        // rate button.
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, transform.Find("Guonei/Container/btn_rate").transform, 500);
        Saver.SetIsComment(1);
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(this.transform.Find("Guonei/Container/btn_rate").gameObject.transform));
    }

    public void ShareCallBack()
    {
        // This plays 100 coins from the share button; no flag is saved and the button stays
        // visible.
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, transform.Find("Guonei/Container/btn_share").transform, 100);
    }

    public void ShowDoubleADBtn()
    {
        Debug.Log("--------------------ShowDoubleADBtn");
        btn_collect_ad.gameObject.SetActive(true);
    }

    public void CloseDoubleADBtn()
    {
        btn_collect_ad.gameObject.SetActive(false);
    }

    public void WinVideoCallBack()
    {
        // This plays 100 coins from the free-coin button, then closes that button through a
        // coroutine.
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, btn_freeCion.transform, 100);
    
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(btn_freeCion.transform));
    }

    #endregion






}
