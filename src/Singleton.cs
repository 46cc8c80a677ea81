using UnityEngine;

/// <summary>
/// The scene's one component of type T, reached through Instance once it has woken.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
