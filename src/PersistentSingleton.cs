/*
 * A Singleton whose surviving instance is kept across scene loads.
 */
using UnityEngine;

public class PersistentSingleton<T> : Singleton<T> where T : Singleton<T> 
{
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
    }
}
