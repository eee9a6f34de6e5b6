using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The melee weapons of the catalogue (Resources/ItemData.json), built on first use: for each one
/// a prefab, the inactive asset "Prefabs/Melee/&lt;name&gt;" holding a BaseMelee, and a
/// ScriptableMeleeData that LobbyManager.ParseGunData fills with the server's values.
/// </summary>
public class MeleeManager
{
    private static MeleeManager mInstance;

    public static MeleeManager getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new MeleeManager();
        }
        return mInstance;
    }

    private List<string> mAllMelee = new List<string>();
    private Dictionary<string, BaseMelee> mMeleeDic = new Dictionary<string, BaseMelee>();
    private Dictionary<string, ScriptableMeleeData> mScriptableDic = new Dictionary<string, ScriptableMeleeData>();

    private MeleeManager()
    {
        JObject data = JObject.Parse(Resources.Load<TextAsset>("ItemData").text);

        foreach (JToken item in data["melees"])
        {
            string uuid = item["uuid"].Value<string>();
            string name = item["name"].Value<string>();

            BaseMelee melee = Resources.Load<BaseMelee>("Prefabs/Melee/" + name);
            melee.uuid = uuid;
            melee.mName = name;
            melee.mShopDescription = item["description"].Value<string>();
            melee.mShopImage = Resources.Load<Sprite>(item["shop_image"].Value<string>());
            melee.mKillLogIcon = Resources.Load<Sprite>(item["killlog_icon"].Value<string>());
            melee.mWeaponType = WEAPONTYPE.MELEE;

            ScriptableMeleeData scriptable = ScriptableObject.CreateInstance<ScriptableMeleeData>();
            scriptable.name = name;
            scriptable.uuid = uuid;
            scriptable.meleename = name;

            mAllMelee.Add(uuid);
            mMeleeDic.Add(uuid, melee);
            mScriptableDic.Add(uuid, scriptable);
        }
    }

    /// <summary>
    /// The uuids of all melee weapons, in catalogue order.
    /// </summary>
    public List<string> GetAllMelee()
    {
        return new List<string>(mAllMelee);
    }

    /// <summary>
    /// The prefab of the melee weapon, or null for an unknown uuid.
    /// </summary>
    public BaseMelee GetMelee(string uuid)
    {
        BaseMelee melee;
        if (uuid != null && mMeleeDic.TryGetValue(uuid, out melee))
        {
            return melee;
        }
        return null;
    }

    /// <summary>
    /// The server data of the melee weapon, or null for an unknown uuid.
    /// </summary>
    public ScriptableMeleeData GetMeleeScriptable(string uuid)
    {
        ScriptableMeleeData scriptable;
        if (uuid != null && mScriptableDic.TryGetValue(uuid, out scriptable))
        {
            return scriptable;
        }
        return null;
    }

    /// <summary>
    /// Copies the server's values from the scriptables onto the prefabs.
    /// </summary>
    public void SynchronizationMeleeData()
    {
        foreach (string uuid in mAllMelee)
        {
            BaseMelee melee = mMeleeDic[uuid];
            ScriptableMeleeData scriptable = mScriptableDic[uuid];

            melee.mName = scriptable.meleename;
            melee.mDamage = scriptable.damage;
            melee.mDelay = scriptable.delay;
            melee.mRange = scriptable.range;
            melee.mHideHitbox = scriptable.hidehitbox;
        }
    }
}
