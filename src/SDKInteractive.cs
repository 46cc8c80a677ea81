/*
 * Turns callbacks, most of them carrying one string, into UI events. Most methods log and pass a
 * fixed ES_ key to UI.Instance.EventHandler, wrapping any string argument in EvtArgs.date.
 * TimeBack and CloseBannerEvent are the exceptions, writing Timer's clock and calling UI directly.
 */
using UnityEngine;


public class SDKInteractive : MonoBehaviour
{
    public void OpenAboutUs()
    {   
        Debug.Log("-------------Open About Us");
        UI.Instance.EventHandler("ES_OpenAboutUs", null);
    }

    /// <summary>
    /// 弹出评分页面
    /// </summary>
    public void ShowComment()
    {
        UI.Instance.EventHandler("ES_ShowComment", null);
        Debug.Log("-----------Show good Comment");
    }

    /// <summary>
    /// 评价返回
    /// </summary>
    public void CommentBack()
    {   
        Debug.Log("-----------Comment Back ,good Comment Award  :");
        UI.Instance.EventHandler("ES_CommentBack", null);
    }
	
    /// <summary>
    /// 打开分享
    /// </summary>
    public void OpenShare()
    {   
        Debug.Log("-------------ES_Open  Share");
        UI.Instance.EventHandler("ES_OpenShare", null);

    }

    /// <summary>
    /// 游戏链接返回
    /// </summary>
    /// <param name="customParams"></param>
    public void GameLinkBack(string customParams)
    {   
        Debug.Log("-------------GameLinkBack  :" + customParams);
        // The string is passed on unparsed; reading it is up to whatever handles the ES_ key.
        UI.Instance.EventHandler("ES_GameLinkBack",new EvtArgs(){date = customParams});
    }

    /// <summary>
    /// 有视频对象
    /// </summary>
    /// <param name="sAresAdEventStr"></param>
    public void HasVideo(string sAresAdEventStr)
    {
        Debug.Log("----------------------------Has Video" + sAresAdEventStr);
        UI.Instance.EventHandler("ES_HasVideoAd",new EvtArgs(){date = sAresAdEventStr});
    }

    /// <summary>
    /// 没有视频对象
    /// </summary>
    /// <param name="sAresAdEventStr"></param>
    public void NoAwardAds(string sAresAdEventStr)
    {   
        UI.Instance.EventHandler("ES_NoFreeAds",new EvtArgs(){date = sAresAdEventStr});
        Debug.Log("----------------------------No AwardAds" + sAresAdEventStr);
    }


    /// <summary>
    /// 广告视频播放返回
    /// </summary>
    /// <param name="sAresAdEventStr">ads返回结果  true / false</param>
    public void VideoBack(string sAresAdEventStr)
    {
        Debug.Log("----------------------------Video  Back   :" + sAresAdEventStr);
        // Per the parameter note the string is "true" or "false", but it is forwarded as text, not
        // parsed to a bool.
        UI.Instance.EventHandler("ES_VideoAdBack",new EvtArgs(){date = sAresAdEventStr});
    }


    /// <summary>
    ///   接受游戏时间
    /// </summary>
    /// <param name="time">time.</param>
    public void TimeBack(string time){
        Debug.Log("-----TimeBack  :" + time);
        // long.Parse throws FormatException on a non-numeric string, after the log above has run.
        // Otherwise the value replaces Timer's game time, which Timer's coroutine then keeps
        // adding 1 to each second.
        Timer.Instance.GameTime = long.Parse(time);
    }

    //返回版本号
    public void VersionName(string version){
        Debug.Log("-----VersionName  :" + version);
        UI.Instance.EventHandler("ES_VersionName",new EvtArgs(){date = version});
    }

    public void CloseBannerEvent()
    {   
        // Calls UI directly rather than through EventHandler, and logs nothing.
        UI.Instance.PlayerCloseBanner();
    }
}
