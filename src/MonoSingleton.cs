using UnityEngine;

/// <summary>
/// Base of the scene's managers. Instance is the scene's one object of type T, found on first use
/// or set in Awake, and Initialize runs once on it when it is first taken, with Instance already
/// set.
/// </summary>
public class MonoSingleton<T> : ShadowBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    private bool _initialized;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            if (_instance != null && !_instance._initialized)
            {
                _instance._initialized = true;
                _instance.Initialize();
            }

            return _instance;
        }
    }

    public virtual void Initialize()
    {
    }

    protected virtual void UpdateManager()
    {
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = (T)this;
        }
    }

    private void Update()
    {
        UpdateManager();
    }
}
