/*
 * Sets the UI text for the selected language. English only fills the three strings that other code
 * reads. Any other language swaps the listed TextMeshPro labels to Chinese text in the CH font,
 * changes the logo sprite and hides the policy object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Localization : Singleton<Localization>
{

    public TMP_FontAsset CH;
    public Sprite logoCH;

    public Language language;

    /// <summary>
    /// These strings are hidden from the Inspector and are only filled by Init, so Init must run
    /// before they are read.
    /// </summary>
    [HideInInspector]
    public string LUnlockNeed;
    [HideInInspector]
    public string Llevel;
    [HideInInspector]
    public string LGet;
    public TextMeshProUGUI levelComplete;
    public TextMeshProUGUI setting;
    public TextMeshProUGUI garden;
    public TextMeshProUGUI claim;
    public TextMeshProUGUI claimBonus;
    public TextMeshProUGUI unlock;
    public TextMeshProUGUI level;
    public TextMeshProUGUI swipe;
    public Image logo;
    public GameObject policy;
    public TextMeshProUGUI bonuseLevel;

    public void Init()
    {
        // English returns early and leaves the labels as they are in the scene.
        if (language == Language.English)
        {
            Llevel = "LEVEL";
            LUnlockNeed = "NEED";
            LGet = "UNLOCK";
            return;
        }

        level.font = CH;
        logo.sprite = logoCH;
        policy.gameObject.SetActive(false);

        Llevel = "关卡";
        LUnlockNeed = "还需要";
        LGet = "解锁";

        levelComplete.text = "完成关卡";
        levelComplete.font = CH;

        setting.text = "设置";
        setting.font = CH;

        garden.text = "花园";
        garden.font = CH;

        claim.text = "获取";
        claim.font = CH;

        claimBonus.text = "获取";
        claimBonus.font = CH;

        unlock.text = "解锁";
        unlock.font = CH;

        swipe.text = "滑动屏幕开始";
        swipe.font = CH;

        bonuseLevel.text = "奖励关";
        bonuseLevel.font = CH;
    }

}
