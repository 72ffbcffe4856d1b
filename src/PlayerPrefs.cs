/// <summary>
/// The game's saved settings: ints, and bools kept as 1 and 0, over the engine's PlayerPrefs.
/// </summary>
public static class PlayerPrefs
{
    public static int GetInt(string key, int defaultValue)
    {
        return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        UnityEngine.PlayerPrefs.SetInt(key, value);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        return GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public static void Flush()
    {
        UnityEngine.PlayerPrefs.Save();
    }
}
