using UnityEngine;

public static class Constants
{
    // Sound is on unless the saved "Sound" setting is 0.
    public static bool isSoundOn()
    {
        return PlayerPrefs.GetInt("Sound", 1) != 0;
    }
}
