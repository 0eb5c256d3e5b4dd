using UnityEngine;

/// <summary>
/// The first Awake claims the static instance; any later copy destroys its own GameObject.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            return instance;
        }
        protected set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Raised once each time an instance is claimed, after Instance has been set.
    /// </summary>
    public static event System.Action InstanceSet;

    protected virtual void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = (T)this;

        if (InstanceSet != null)
        {
            InstanceSet();
        }
    }

    protected virtual void OnDestroy()
    {
        // Free up the static instance var so the same instance of the subclass
        // can be assigned again later.
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
