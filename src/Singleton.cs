/*
 * Base for a script that lives once. Instance gives the one live T, made on first use on a new
 * GameObject that is kept across scene loads, so every level reaches the same one.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{

    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject owner = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(owner);
                instance = owner.AddComponent<T>();
            }
            return instance;
        }
    }
}
