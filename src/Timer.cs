/*
 * Keeps a game clock that a coroutine advances by 1 each second and that OnApplicationPause
 * resets, or requests again, when the app comes back. Each time the clock reaches the stored daily
 * boundary, the boundary moves forward and the per-day save counters are cleared. The pause
 * callbacks also time the stay in the background to decide whether a share counts.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Threading;
using System;

/// <summary>
/// 时间管理类,包含游戏时间   暂时计算时间戳 为了解决和服务器的联动   保留时间戳
/// </summary>
public class Timer : Singleton<Timer>
{
    //游戏当前时间
    private long m_GameTime;

    private long updateTime;

    private bool m_IsBackstage = false; //是否在后台

    private long exitAppTime;
    private long enterAppTime;

    /// <summary>
    /// 开始时间
    /// </summary>
    /// <value>The game time.</value>
    public long GameTime
    {
        get { return m_GameTime; }
        set { m_GameTime = value; }
    }

    /// <summary>
    /// 是否是在后台计数
    /// </summary>
    /// <value></value>
    public bool IsBackstage
    {
        get
        {   
            // Compares the two Saver.GetNowTime readings: exit 100 and enter 104 give false, while
            // enter 105 gives true.
            if(enterAppTime - exitAppTime >= 5)
            {
                return true;
            }
            else
                return false;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // long.Parse throws if the saved value is not numeric.
        updateTime = long.Parse(Saver.GetUpdateTime());
        StartCoroutine(RegisterTime());
    }

    /// <summary>
    /// 每隔1秒 游戏时间增加1s
    /// </summary>
    /// <returns>The task delay.</returns>
    IEnumerator RegisterTime()
    {
        while (true)
        {   
            m_GameTime++;
            if(m_GameTime >= updateTime) 
            {
                // Moves the boundary to the next one after the current time. With updateTime 1000
                // and game time 91000, day = 90000 / 86400 = 1, so updateTime = 1000 + 86400 × 2 =
                // 173800.
                var day = (m_GameTime - updateTime) / 24 / 3600;
                updateTime += 3600 * 24 * (day + 1);
                Saver.SetUpdateTime(updateTime.ToString());
                Saver.SetFirstShare(0);
                Saver.SaveGardenOpenCount(0);
                Saver.SaveHouseOpenCount(0);
                if(Saver.IsFirstTimeLogin())
                {
                    PlayerPrefs.SetString("IsFirstTimeLogin",m_GameTime.ToString());
                    PlayerPrefs.SetString("GiftCanGetTime",updateTime.ToString());

                }
            }

            
            // WaitForSeconds uses scaled time, so the clock stops advancing while timeScale is 0.
            yield return new WaitForSeconds(1);
        }

    }

    void OnApplicationPause(bool pause)
    {  
        if(pause)
        { 
            Debug.Log("-------离开游戏   :");
            //记录日志
            AliyunLog.Instance.UserdataLog(EMLoginState.exitgame);
            exitAppTime = Saver.GetNowTime();
        }
        //进入游戏
        else
        {            
            Debug.Log("----进入游戏   :");
            if(Localization.Instance.language == Language.English)
            {
                // The English path returns here, so it skips setting enterAppTime and the share
                // check below.
                m_GameTime = Saver.GetNowTime();
                //记录日志
                AliyunLog.Instance.UserdataLog(EMLoginState.opengame);
                return;
            }

            if(Application.internetReachability == NetworkReachability.NotReachable)   //是否连接网络
            {
                Debug.Log("没有网络  :");
                m_GameTime = Saver.GetNowTime();
            }
            else
            {
                Debug.Log("有网络  :");
                //获取服务器时间
                if(Application.platform == RuntimePlatform.Android)
                {
                    // On Android the time is only requested here; m_GameTime keeps its old value
                    // until something writes GameTime.
                    Saver.CallJavaScripts("GetTime");
                }
                else
                {
                    m_GameTime = Saver.GetNowTime();
                }
            }

            enterAppTime = Saver.GetNowTime();
            if (Saver.GetIsClickShare())
            {
                if(IsBackstage)      //必须是超过一段时间在后台停留返回 才算分享
                {
                    if(Saver.GetFirstShare())
                    {
                        UI.Instance.EventHandler("ES_ShareBack", null);
                        Saver.SetFirstShare(1);
                    }
                }

                // The click flag is cleared whether or not the share counted, so a single return
                // from the background decides it.
                Saver.SetIsClickShare(0);
            }
        }

    }

}
