// Stand-in for Easy Save (ES3): keys kept as JSON in SaveFile.es3 under Application.persistentDataPath.
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    const string File = "SaveFile.es3";

    public static bool KeyExists(string key) => PlayerPrefs.Read(File).ContainsKey(key);

    public static T Load<T>(string key) => PlayerPrefs.Read(File)[key].ToObject<T>();

    public static void Save<T>(string key, T value)
    {
        JObject data = PlayerPrefs.Read(File);
        data[key] = JToken.FromObject(value);
        PlayerPrefs.Write(File, data);
    }
}
