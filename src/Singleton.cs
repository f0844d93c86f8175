/*
 * A generic one-per-type MonoBehaviour holder. Instance returns the cached component, otherwise
 * one found in the scene, otherwise one on a newly created GameObject, and marks it to survive
 * scene loads. Awake keeps the first instance and destroys the whole GameObject of any later
 * duplicate.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{

    static object _lock = new object();
    static T _instance;

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        // Created objects are named after the full type name, for example
                        // "(singleton) SolveTec.ObjectManager".
                        var singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(singleton);
                        Debug.Log("[Singleton] An instance of " + typeof(T) + " is needed in the scene, so '" + singleton +
                            "' was created with DontDestroyOnLoad.");
                    }
                    else
                    {
                        Debug.Log(typeof(T) + " is loaded");
                        DontDestroyOnLoad(_instance);
                    }
                }

                return _instance;
            }
        }
    }

    public virtual void Awake()
    {
        // The destroyed duplicate takes every other component on its GameObject with it.
        if (_instance != null && _instance != this)
        {
            Debug.Log(this.gameObject.name + " is destroyed");
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this as T;
            DontDestroyOnLoad(_instance);
        }
    }
}
