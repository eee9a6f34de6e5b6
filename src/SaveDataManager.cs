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

    /// <summary>
    /// The uuid of the equipped item of each kind; ShopManager's default item until one is chosen.
    /// </summary>
    public string GetWeaponEquipment()
    {
        return PlayerPrefs.GetString("WeaponEquipment", ShopManager.instance.Default_Gun);
    }

    public void SetWeaponEquipment(string uuid)
    {
        PlayerPrefs.SetString("WeaponEquipment", uuid);
    }

    public string GetGrenadeEquipment()
    {
        return PlayerPrefs.GetString("GrenadeEquipment", ShopManager.instance.Default_Grenade);
    }

    public void SetGrenadeEquipment(string uuid)
    {
        PlayerPrefs.SetString("GrenadeEquipment", uuid);
    }

    public string GetMeleeEquipment()
    {
        return PlayerPrefs.GetString("MeleeEquipment", ShopManager.instance.Default_Melee);
    }

    public void SetMeleeEquipment(string uuid)
    {
        PlayerPrefs.SetString("MeleeEquipment", uuid);
    }

    public string GetSkinEquipment()
    {
        return PlayerPrefs.GetString("SkinEquipment", ShopManager.instance.Default_CharacterSkin);
    }

    public void SetSkinEquipment(string uuid)
    {
        PlayerPrefs.SetString("SkinEquipment", uuid);
    }

    /// <summary>
    /// Forgets the equipped items.
    /// </summary>
    public void ResetSaveData()
    {
        PlayerPrefs.DeleteKey("WeaponEquipment");
        PlayerPrefs.DeleteKey("GrenadeEquipment");
        PlayerPrefs.DeleteKey("MeleeEquipment");
        PlayerPrefs.DeleteKey("SkinEquipment");
    }

    /// <summary>
    /// The control layout the player saved, and the scene's own layout kept as the default; JSON,
    /// empty until saved.
    /// </summary>
    public string GetDynamicUI()
    {
        return PlayerPrefs.GetString("DynamicUI", "");
    }

    public void SetDynamicUI(string json)
    {
        PlayerPrefs.SetString("DynamicUI", json);
    }

    public string GetFirstDynamicUI()
    {
        return PlayerPrefs.GetString("FirstDynamicUI", "");
    }

    public void SetFirstDynamicUI(string json)
    {
        PlayerPrefs.SetString("FirstDynamicUI", json);
    }

    /// <summary>
    /// 0 fires when the aim stick reaches its rim; any other value fires while it is touched.
    /// </summary>
    public int GetAimStyle()
    {
        return PlayerPrefs.GetInt("AimStyle", 0);
    }

    /// <summary>
    /// 1 shows the name tags under the players, 0 hides them.
    /// </summary>
    public int GetNicknameMark()
    {
        return PlayerPrefs.GetInt("NicknameMark", 1);
    }
}
