using UnityEngine;
using DG.Tweening;

/// <summary>
/// UI基类
/// </summary>
public class BaseUI : MonoBehaviour
{   

    #region fade

    /// <summary>
    /// 界面淡入
    /// </summary>
    public void FadeInCanvasGroup(float duration = 0.3f)
    {   
        gameObject.SetActive(true);
        var canvasGroup = GetComponent<CanvasGroup>();
        // Kills a running fade-out so its OnComplete cannot hide the panel after it fades back in.
        canvasGroup.DOKill();
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 0f;
        canvasGroup.DOFade(1, duration);
    }

    /// <summary>
    /// 界面淡出
    /// </summary>
    public void FadeOutCanvasGroup(float duration = 0.3f)
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.DOKill();
        // Input is cut off at the start of the fade-out, not at its end.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.DOFade(0, duration).OnComplete(()=>{
            gameObject.SetActive(false);
        });
    }

    public void FadeInCanvasGroup(Transform t,float duration = 0.3f)
    {
        t.gameObject.SetActive(true);       
        var canvasGroup = t.GetComponent<CanvasGroup>();
        // Kills a running fade-out, as the overload above does.
        canvasGroup.DOKill();
        canvasGroup.alpha = 0;
        // SetUpdate(true) runs on unscaled time, so these fades play while timeScale is 0. Unlike
        // the overloads above, they do not change input flags.
        canvasGroup.DOFade(1, duration).SetUpdate(true);
    }

    public void FadeOutCanvasGroup(Transform t,float duration = 0.3f)
    {
        var canvasGroup = t.GetComponent<CanvasGroup>();
        canvasGroup.DOFade(0, duration).SetUpdate(true).OnComplete(()=>{
            t.gameObject.SetActive(false);
        });     
    }
    #endregion

    public void OpenPolicyPage()
    {
        Application.OpenURL("https://info.example/page");
    }

}
