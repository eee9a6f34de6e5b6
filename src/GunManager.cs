using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The guns of the catalogue (Resources/ItemData.json), built on first use: for each one a prefab,
/// the inactive asset "Prefabs/Gun2/&lt;name&gt;" holding a BaseGun2, and a ScriptableGunData that
/// LobbyManager.ParseGunData fills with the server's values.
/// </summary>
public class GunManager
{
    private static GunManager mInstance;

    public static GunManager getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GunManager();
        }
        return mInstance;
    }

    private List<string> mAllGun = new List<string>();
    private Dictionary<string, BaseGun2> mGunDic = new Dictionary<string, BaseGun2>();
    private Dictionary<string, ScriptableGunData> mScriptableDic = new Dictionary<string, ScriptableGunData>();

    private GunManager()
    {
        JObject data = JObject.Parse(Resources.Load<TextAsset>("ItemData").text);
        int rayhitMask = (1 << data["wall_layer"].Value<int>()) | (1 << 9);

        foreach (JToken item in data["guns"])
        {
            string uuid = item["uuid"].Value<string>();
            string name = item["name"].Value<string>();

            BaseGun2 gun = Resources.Load<BaseGun2>("Prefabs/Gun2/" + name);
            gun.uuid = uuid;
            gun.mGunName = name;
            gun.mShopDescription = item["description"].Value<string>();
            gun.mShopImage = Resources.Load<Sprite>(item["shop_image"].Value<string>());
            gun.mKillLogIcon = Resources.Load<Sprite>(item["killlog_icon"].Value<string>());
            gun.mWeaponType = WEAPONTYPE.GUN;
            gun.mGunType = (GUNTYPE)Enum.Parse(typeof(GUNTYPE), item["gun_type"].Value<string>());
            gun.mReloadType = (RELOADTYPE)Enum.Parse(typeof(RELOADTYPE), item["reload_type"].Value<string>());
            gun.mEffectPos = new Vector3(item["effect_pos"][0].Value<float>(), item["effect_pos"][1].Value<float>(), 0f);
            gun.mRayhitMask = rayhitMask;
            gun.mAudio = gun.gameObject.AddComponent<AudioSource>();
            gun.mAudio.spatialBlend = 1f;
            gun.mShootSound = Resources.Load<AudioClip>(item["shoot_sound"].Value<string>());
            gun.mSupressorSound = Resources.Load<AudioClip>(item["suppressor_sound"].Value<string>());

            ScriptableGunData scriptable = ScriptableObject.CreateInstance<ScriptableGunData>();
            scriptable.name = name;
            scriptable.uuid = uuid;
            scriptable.gunname = name;
            // Until the server's list replaces them, the prefab holds the catalogue's own values.
            if (item["stats"] != null)
            {
                JsonConvert.PopulateObject(item["stats"].ToString(), scriptable);
            }

            mAllGun.Add(uuid);
            mGunDic.Add(uuid, gun);
            mScriptableDic.Add(uuid, scriptable);
        }

        // Sub guns refer to other items of the catalogue, so they are linked once all exist.
        foreach (JToken item in data["guns"])
        {
            string subGun = item["sub_gun"].Value<string>();
            if (subGun.Length > 0)
            {
                mGunDic[item["uuid"].Value<string>()].mSubGun = mGunDic[subGun];
            }
        }

        SynchronizationGunData();
    }

    /// <summary>
    /// The uuids of all guns, in catalogue order.
    /// </summary>
    public List<string> GetAllGun()
    {
        return new List<string>(mAllGun);
    }

    /// <summary>
    /// The prefab of the gun, or null for an unknown uuid.
    /// </summary>
    public BaseGun2 GetGun(string uuid)
    {
        BaseGun2 gun;
        if (uuid != null && mGunDic.TryGetValue(uuid, out gun))
        {
            return gun;
        }
        return null;
    }

    /// <summary>
    /// The server data of the gun, or null for an unknown uuid.
    /// </summary>
    public ScriptableGunData GetGunScriptable(string uuid)
    {
        ScriptableGunData scriptable;
        if (uuid != null && mScriptableDic.TryGetValue(uuid, out scriptable))
        {
            return scriptable;
        }
        return null;
    }

    /// <summary>
    /// Copies the server's values from the scriptables onto the prefabs, and fills each prefab's
    /// magazine and reserve (one magazine per spare magazine), which new copies start with.
    /// </summary>
    public void SynchronizationGunData()
    {
        foreach (string uuid in mAllGun)
        {
            BaseGun2 gun = mGunDic[uuid];
            ScriptableGunData scriptable = mScriptableDic[uuid];

            gun.mGunName = scriptable.gunname;
            gun.mAtk = scriptable.atk;
            gun.mShootRange = scriptable.range;
            gun.mShootAngle = scriptable.angle;
            gun.mOneShootDelay = scriptable.shootdelay;
            gun.mArmorPierce = scriptable.pierce;
            gun.mFirstReloadTime = scriptable.first_reload;
            gun.mReloadTime = scriptable.reload;
            gun.mOneShootLineCount = scriptable.one_shoot_line_count;
            gun.mOneShootUseBullet = scriptable.one_shoot_use_bullet;
            gun.mOneMagazineCapacity = scriptable.one_magazine_capacity;
            gun.mTotalMagazineCount = scriptable.total_magazine_count;
            gun.mMaxSightLength = scriptable.sight_length;

            gun.mCurrentMagazineCount = gun.mOneMagazineCapacity;
            gun.mCurrentTotalMagazineCount = gun.mOneMagazineCapacity * gun.mTotalMagazineCount;
        }
    }
}
