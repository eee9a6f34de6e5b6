using System;
using UnityEngine;

/// <summary>
/// The values kept on the device (PlayerPrefs) and the server addresses. The address comes from
/// the setting GAME_SERVER_URL.
/// </summary>
public class SaveDataManager
{
    private static SaveDataManager mInstance;

    public static SaveDataManager getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SaveDataManager();
        }
        return mInstance;
    }

    public string BaseProviderUrl;

    public string BaseUrl2;

    private SaveDataManager()
    {
        BaseProviderUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://localhost:5080";
        BaseUrl2 = BaseProviderUrl;
    }

    /// <summary>
    /// 0 until the first-run tutorial is finished.
    /// </summary>
    public int GetFirstRunCheck()
    {
        return PlayerPrefs.GetInt("FirstRunCheck", 0);
    }

    public void SetFirstRunCheck(int value)
    {
        PlayerPrefs.SetInt("FirstRunCheck", value);
        PlayerPrefs.Save();
    }

    public float GetBGMVolume()
    {
        return PlayerPrefs.GetFloat("BGMVolume", 1f);
    }

    public float GetFXVolume()
    {
        return PlayerPrefs.GetFloat("FXVolume", 1f);
    }
}
