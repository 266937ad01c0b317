/*
 * Publishes the most recently awakened T as Instance and, unless _isDestory is set, keeps its
 * object across scene loads.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance;
    [SerializeField] private bool _isDestory;
    public virtual void Awake()
    {
        Instance = this as T;
        if (!_isDestory)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
