/*
 * In-game overlay that fades in and out, toggles and saves sound, and opens a pause panel while
 * pausing and resuming Game. It shows a vfx object on the "OnBonusLevel" event and hides it on
 * "OffBonusLevel". Outside English, it asks the host page through Saver.CallJavaScripts for ad
 * checks, interstitials and reward videos, and shows the free-coin button each frame while UI
 * reports a video available.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class InGamePage : BaseUI
{   

    private GameObject btn_freeCion;
    public void Show()
    {
        FadeInCanvasGroup(0.3f);
		
		// In English, the Android free-coin check below is skipped.
		if(Singleton<Localization>.Instance.language == Language.English)
        {
			return;
		}
        if (Application.platform == RuntimePlatform.Android)
        {
            // The button starts hidden here, and Update turns it on only while UI's IsShowFreeAd
            // and IsVideoAvailable are both true.
            btn_freeCion.SetActive(false);
            Saver.CallJavaScripts("CheckHasAwardAds", "free");
        }
        
    }

    public void Hide()
    {
        FadeOutCanvasGroup(0.3f);
    }

    void Start()
    {
        // The volume is set opposite to the saved state because OnSound flips it straight back: a
        // saved true gives 0 here, then OnSound raises it to 1, shows sound_on and saves true.
        if (Saver.GetSoundState())
        {
            Singleton<Sound>.Instance.EffectVolume = 0;
        }
        else
        {
            Singleton<Sound>.Instance.EffectVolume = 1;
        }

        OnSound(this.transform.Find("PanelPause/Mainboard/btn_sound"));
        this.gameObject.SetActive(false);
        btn_freeCion = this.transform.Find("btn_freeCion").gameObject;

        EventManager.StartListening("OnBonusLevel", OnBonusLevel);
        EventManager.StartListening("OffBonusLevel", OffBonusLevel);
    }


    private void OnBonusLevel()
    {
        this.transform.Find("vfx").gameObject.SetActive(true);
    }

    private void OffBonusLevel()
    {
        this.transform.Find("vfx").gameObject.SetActive(false);
    }


    public void Restart()
    {
        Transform panelPause = this.transform.Find("PanelPause");
        FadeOutCanvasGroup(panelPause, 0.3f);
        Singleton<Game>.Instance.RestartGame();
        Hide();
    }
    



    public void OnSound(Transform t)
    {
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>(Consts.Path_Atlas + "BaseUI");
        // The toggle keys on EffectVolume alone: 1 mutes both effects and music and saves false,
        // and any other value restores both to 1 and saves true.
        if (Singleton<Sound>.Instance.EffectVolume == 1)
        {
            t.Find("image").GetComponent<Image>().sprite = atlas.GetSprite("sound_off");
            
            Singleton<Sound>.Instance.EffectVolume = 0;
            Singleton<Sound>.Instance.BgVolume = 0;

            Saver.SaveSoundState(false);
        }
        else
        {
            t.Find("image").GetComponent<Image>().sprite = atlas.GetSprite("sound_on");
            Singleton<Sound>.Instance.EffectVolume = 1;
            Singleton<Sound>.Instance.BgVolume = 1;
            Saver.SaveSoundState(true);
        }

    }

    public void PauseGame()
    {
        // Music drops to 0.4 while paused, but a muted track stays at 0, so pausing never unmutes
        // it.
        if (Singleton<Sound>.Instance.BgVolume != 0)
        {
            Singleton<Sound>.Instance.BgVolume = 0.4f;
        }

        Transform panelPause = this.transform.Find("PanelPause");
        Singleton<Game>.Instance.PauseGame();
        FadeInCanvasGroup(panelPause, 0.3f);
		
		if(Singleton<Localization>.Instance.language == Language.English)
        {
			return;
		}
        // The interstitial request is skipped in English.
        Saver.CallJavaScripts("ShowInterstitial", "setting");
    }

    public void ResumeGame()
    {
        // Any nonzero music volume, such as the paused 0.4, returns to full, and muted music stays
        // at 0.
        if (Singleton<Sound>.Instance.BgVolume != 0)
        {
            Singleton<Sound>.Instance.BgVolume = 1f;
        }
        Transform panelPause = this.transform.Find("PanelPause");
        Singleton<Game>.Instance.ResumeGame();
        FadeOutCanvasGroup(panelPause, 0.3f);
    }

    private void Update() {
        if(Singleton<Localization>.Instance.language == Language.English)
        {
            return;
        }

        // While IsShowFreeAd is false the button keeps whatever state it last had.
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


    }


    public void OnClickFreeAD()
    {
		Singleton<UI>.Instance.freeAdName = FreeAdName.Gameing;
		Saver.CallJavaScripts("ShowVideo", "free");
    }

    public void ShopAdCallBack()
    {
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, btn_freeCion.transform, 100);
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(btn_freeCion.transform));
    }

}
