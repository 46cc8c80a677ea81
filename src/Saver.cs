/*
 * Wraps persistence. Most values go through ES3 keys and return a default when the key is missing,
 * while the update time and the comment, gift and share flags use PlayerPrefs. Each getter loads
 * afresh rather than caching. It also formats seconds as a clock string and forwards calls to the
 * current Android activity.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Saver
{
    public static int GetLevel()
    {
        if (ES3.KeyExists("Level"))
        {
            return ES3.Load<int>("Level");
        }
        else
        {
            // With no saved level, play starts at level 1.
            return 1;
        }
    }

    public static void SaveLevel(int level)
    {
        ES3.Save<int>("Level", level);
    }

    public static void SaveCoin(int coin)
    {
        ES3.Save<int>("Coin", coin);
    }

    public static int GetCoin()
    {
        if (ES3.KeyExists("Coin"))
        {
            return ES3.Load<int>("Coin");
        }
        else
        {
            return 0;
        }
    }

    public static void UpdateCoin(int amount)
    {
        // Changes only the in-memory total; SaveCoin must be called to store it.
        DataManager.Coin += amount;
    }

    public static void SaveItem(Dictionary<int, string> dic)
    {
        ES3.Save<Dictionary<int, string>>("ItemList", dic);
    }

    public static Dictionary<int, string> GetItem()
    {
        // An empty dictionary is returned when nothing has been saved.
        Dictionary<int, string> dic = new Dictionary<int, string>();
        if (ES3.KeyExists("ItemList"))
        {
            dic = ES3.Load<Dictionary<int, string>>("ItemList");
        }
        return dic;
    }

    public static void SaveHouse(List<int> list)
    {
        ES3.Save<List<int>>("HouseList", list);
    }

    public static List<int> GetHouse()
    {
        // An empty list is returned when nothing has been saved.
        List<int> list = new List<int>();
        if (ES3.KeyExists("HouseList"))
        {
            list = ES3.Load<List<int>>("HouseList");
        }
        return list;
    }

    public static bool GetSoundState()
    {
        if (ES3.KeyExists("SoundState"))
        {
            return ES3.Load<bool>("SoundState");
        }
        else
        {
            // Sound defaults to on.
            return true;
        }
    }

    public static void SaveSoundState(bool on)
    {
        ES3.Save<bool>("SoundState", on);
    }

    //Determine whether it has been entered before
    public static bool IsFirstTimeLogin()
    {
        // Writes the marker on the first call, so it returns true once and false on every later
        // call.
        bool isFirst = false;
        if (!ES3.KeyExists("FirstTime"))
        {
            ES3.Save<bool>("FirstTime", false);
            isFirst = true;
        }
        return isFirst;
    }

    public static int GetHouseUpgradeCount()
    {
        // Load and save must use the same key string.
        if (ES3.KeyExists("HouseUpgrdeCount"))
        {
            return ES3.Load<int>("HouseUpgrdeCount");
        }
        else
        {
            return 0;
        }
    }

    public static void SaveHouseUpgradeCount(int count)
    {
        ES3.Save<int>("HouseUpgrdeCount", count);
    }

    public static int GetHouseOpenCount()
    {
        if (ES3.KeyExists("HouseOpenCount"))
        {
            return ES3.Load<int>("HouseOpenCount");
        }
        else
        {
            return 0;
        }
    }

    public static void SaveHouseOpenCount(int count)
    {
        ES3.Save<int>("HouseOpenCount", count);
    }

    public static int GetGardenOpenCount()
    {
        if (ES3.KeyExists("GardenOpenCount"))
        {
            return ES3.Load<int>("GardenOpenCount");
        }
        else
        {
            return 0;
        }
    }

    public static void SaveGardenOpenCount(int count)
    {
        ES3.Save<int>("GardenOpenCount", count);
    }

    public static int GetNowTime()
    {
        // Seconds since the Unix epoch in UTC, rounded by Convert.ToInt32 to a whole second.
        return System.Convert.ToInt32((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    public static string GetUpdateTime()
    {
        // Stored as a string; a fixed default is returned when unset.
        return PlayerPrefs.GetString("FixedUndateTime", "1514736000");
    }

    public static void SetUpdateTime(string time)
    {
        PlayerPrefs.SetString("FixedUndateTime", time);
    }

    public static string TimeCycle(long time)
    {
        //获取时间
        string shi = (time / 3600).ToString();
        //获取分钟
        string fen = ((time % 3600) / 60).ToString();
        //获取秒
        string miao = (time % 60).ToString();
        // Each part under 100 is padded to two digits, so 3725 seconds gives 1 hour, 2 minutes and
        // 5 seconds, shown as 01:02:05.
        return string.Format("{0}{1}:{2}{3}:{4}{5}", shi.Length == 2 ? int.Parse(shi.Substring(0, 1)) : 0, shi.Length == 2 ? int.Parse(shi.Substring(1, 1)) : int.Parse(shi.Substring(0, 1)), fen.Length == 2 ? int.Parse(fen.Substring(0, 1)) : 0, fen.Length == 2 ? int.Parse(fen.Substring(1, 1)) : int.Parse(fen.Substring(0, 1)), miao.Length == 2 ? int.Parse(miao.Substring(0, 1)) : 0, miao.Length == 2 ? int.Parse(miao.Substring(1, 1)) : int.Parse(miao.Substring(0, 1)));
    }

    //是否评论 0:未评论  1:评论
    public static bool GetIsComment()
    {
        // Any nonzero stored value counts as true.
        if (PlayerPrefs.GetInt("IsComment", 0) == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static void SetIsComment(int num)
    {
        PlayerPrefs.SetInt("IsComment", num);
    }
    //是否领取奖励
    public static bool GetIsGetGift()
    {
        if (PlayerPrefs.GetInt("IsGetGift", 0) == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static void SetIsGetGift(int num)
    {
        PlayerPrefs.SetInt("IsGetGift", num);
    }

    public static bool GetFirstShare()
    {
        // The reverse of the other flags: unset or 0 means true.
        if (PlayerPrefs.GetInt("FirstShare", 0) == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void SetFirstShare(int num)
    {
        PlayerPrefs.SetInt("FirstShare", num);
    }

    public static bool GetIsClickShare()
    {
        if (PlayerPrefs.GetInt("IsClickShare", 0) == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static void SetIsClickShare(int num)
    {
        PlayerPrefs.SetInt("IsClickShare", num);
    }

    public static void CallJavaScripts(string functionName, string data)
    {
        // Does nothing off Android; on Android it calls the named method with data on the current
        // Unity activity, and the using declarations release the Java references at the end of the
        // block.
        if (Application.platform == RuntimePlatform.Android)
        {
            using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call(functionName, data);
        }
    }

    public static void CallJavaScripts(string functionName)
    {
        // Same as the overload above, but the method is called with no argument.
        if (Application.platform == RuntimePlatform.Android)
        {
            using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call(functionName);
        }
    }
}
