using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The grenades of the catalogue (Resources/ItemData.json), built on first use: for each one a
/// prefab, the inactive asset "Prefabs/Grenade/&lt;name&gt;" holding the grenade's script (BaseGrenade2
/// or the subclass the file names), and a ScriptableGrenadeData that LobbyManager.ParseGunData
/// fills with the server's values.
/// </summary>
public class GrenadeManager
{
    private static GrenadeManager mInstance;

    public static GrenadeManager getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GrenadeManager();
        }
        return mInstance;
    }

    private List<string> mAllGrenade = new List<string>();
    private Dictionary<string, BaseGrenade2> mGrenadeDic = new Dictionary<string, BaseGrenade2>();
    private Dictionary<string, ScriptableGrenadeData> mScriptableDic = new Dictionary<string, ScriptableGrenadeData>();

    private GrenadeManager()
    {
        JObject data = JObject.Parse(Resources.Load<TextAsset>("ItemData").text);
        int wallMask = 1 << data["wall_layer"].Value<int>();

        foreach (JToken item in data["grenades"])
        {
            string uuid = item["uuid"].Value<string>();
            string name = item["name"].Value<string>();

            // A script the build does not hold yet leaves the plain BaseGrenade2.
            Type script = Type.GetType(item["script"].Value<string>());
            if (script == null || !typeof(BaseGrenade2).IsAssignableFrom(script))
            {
                script = typeof(BaseGrenade2);
            }

            BaseGrenade2 grenade = (BaseGrenade2)Resources.Load("Prefabs/Grenade/" + name, script);
            grenade.uuid = uuid;
            grenade.mGrenadeName = name;
            grenade.mShopDescription = item["description"].Value<string>();
            grenade.mShopImage = Resources.Load<Sprite>(item["shop_image"].Value<string>());
            grenade.mKillLogIcon = Resources.Load<Sprite>(item["killlog_icon"].Value<string>());
            grenade.mWeaponType = WEAPONTYPE.GRENADE;
            grenade.mType = (GRENADETYPE)Enum.Parse(typeof(GRENADETYPE), item["grenade_type"].Value<string>());
            grenade.mMask = wallMask;

            List<Keyframe> keys = new List<Keyframe>();
            foreach (JToken key in item["speed_curve"])
            {
                keys.Add(new Keyframe(key[0].Value<float>(), key[1].Value<float>()));
            }
            grenade.mSpeedCurve = new AnimationCurve(keys.ToArray());
            grenade.mMaxCurveTime = item["max_curve_time"].Value<float>();
            grenade.CurveRate = item["curve_rate"].Value<float>();

            grenade.mAudio = grenade.gameObject.AddComponent<AudioSource>();
            grenade.mPinSound = Resources.Load<AudioClip>(item["pin_sound"].Value<string>());
            grenade.mDropSound = Resources.Load<AudioClip>(item["drop_sound"].Value<string>());
            grenade.mStopSound = Resources.Load<AudioClip>(item["stop_sound"].Value<string>());

            grenade.mEffect = LoadEffect(item["effect"].Value<string>(), wallMask);

            ScriptableGrenadeData scriptable = ScriptableObject.CreateInstance<ScriptableGrenadeData>();
            scriptable.name = name;
            scriptable.uuid = uuid;
            scriptable.grenadename = name;
            // Until the server's list replaces them, the prefab holds the catalogue's own values.
            if (item["stats"] != null)
            {
                JsonConvert.PopulateObject(item["stats"].ToString(), scriptable);
            }

            mAllGrenade.Add(uuid);
            mGrenadeDic.Add(uuid, grenade);
            mScriptableDic.Add(uuid, scriptable);
        }

        SynchronizationGrenadeData();
    }

    /// <summary>
    /// The explosion prefab "Prefabs/Effect/&lt;script&gt;", holding that script when the build has it;
    /// a blast's walls are the grenade's.
    /// </summary>
    private GameObject LoadEffect(string scriptName, int wallMask)
    {
        Type script = Type.GetType(scriptName);
        if (script == null || !typeof(MonoBehaviour).IsAssignableFrom(script))
        {
            return Resources.Load<GameObject>("Prefabs/Effect/" + scriptName);
        }

        Component effect = (Component)Resources.Load("Prefabs/Effect/" + scriptName, script);
        BombRayCast blast = effect as BombRayCast;
        if (blast != null)
        {
            blast.mMask = wallMask;
        }
        return effect.gameObject;
    }

    /// <summary>
    /// The uuids of all grenades, in catalogue order.
    /// </summary>
    public List<string> GetAllGrenade()
    {
        return new List<string>(mAllGrenade);
    }

    /// <summary>
    /// The prefab of the grenade, or null for an unknown uuid.
    /// </summary>
    public BaseGrenade2 GetGrenade(string uuid)
    {
        BaseGrenade2 grenade;
        if (uuid != null && mGrenadeDic.TryGetValue(uuid, out grenade))
        {
            return grenade;
        }
        return null;
    }

    /// <summary>
    /// The server data of the grenade, or null for an unknown uuid.
    /// </summary>
    public ScriptableGrenadeData GetGrenadeScriptable(string uuid)
    {
        ScriptableGrenadeData scriptable;
        if (uuid != null && mScriptableDic.TryGetValue(uuid, out scriptable))
        {
            return scriptable;
        }
        return null;
    }

    /// <summary>
    /// Copies the server's values from the scriptables onto the prefabs.
    /// </summary>
    public void SynchronizationGrenadeData()
    {
        foreach (string uuid in mAllGrenade)
        {
            BaseGrenade2 grenade = mGrenadeDic[uuid];
            ScriptableGrenadeData scriptable = mScriptableDic[uuid];

            grenade.mGrenadeName = scriptable.grenadename;
            grenade.mShootRange = scriptable.range;
            grenade.mUsableCount = scriptable.usablecount;
            grenade.mDelay = scriptable.delay;
        }
    }
}
