using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The character skins of the catalogue (Resources/ItemData.json), built on first use: for each
/// one a prefab, the inactive asset "Prefabs/CharacterSkin/&lt;name&gt;" holding a CharacterSkin, and a
/// ScriptableCharacterSkinData that LobbyManager.ParseGunData fills with the server's values.
/// </summary>
public class CharacterSkinManager
{
    private static CharacterSkinManager mInstance;

    public static CharacterSkinManager getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new CharacterSkinManager();
        }
        return mInstance;
    }

    private List<string> mAllCharacterSkin = new List<string>();
    private Dictionary<string, CharacterSkin> mCharacterSkinDic = new Dictionary<string, CharacterSkin>();
    private Dictionary<string, ScriptableCharacterSkinData> mScriptableDic = new Dictionary<string, ScriptableCharacterSkinData>();

    private CharacterSkinManager()
    {
        JObject data = JObject.Parse(Resources.Load<TextAsset>("ItemData").text);

        foreach (JToken item in data["skins"])
        {
            string uuid = item["uuid"].Value<string>();
            string name = item["name"].Value<string>();

            CharacterSkin skin = Resources.Load<CharacterSkin>("Prefabs/CharacterSkin/" + name);
            skin.uuid = uuid;
            skin.mName = name;
            skin.mShopDescription = item["description"].Value<string>();
            skin.mWeaponType = WEAPONTYPE.CHARACTER;

            ScriptableCharacterSkinData scriptable = ScriptableObject.CreateInstance<ScriptableCharacterSkinData>();
            scriptable.name = name;
            scriptable.uuid = uuid;
            scriptable.skinname = name;

            mAllCharacterSkin.Add(uuid);
            mCharacterSkinDic.Add(uuid, skin);
            mScriptableDic.Add(uuid, scriptable);
        }
    }

    /// <summary>
    /// The uuids of all skins, in catalogue order.
    /// </summary>
    public List<string> GetAllCharacterSkin()
    {
        return new List<string>(mAllCharacterSkin);
    }

    /// <summary>
    /// The prefab of the skin, or null for an unknown uuid.
    /// </summary>
    public CharacterSkin GetCharacterSkin(string uuid)
    {
        CharacterSkin skin;
        if (uuid != null && mCharacterSkinDic.TryGetValue(uuid, out skin))
        {
            return skin;
        }
        return null;
    }

    /// <summary>
    /// The server data of the skin, or null for an unknown uuid.
    /// </summary>
    public ScriptableCharacterSkinData GetCharacterSkinScriptable(string uuid)
    {
        ScriptableCharacterSkinData scriptable;
        if (uuid != null && mScriptableDic.TryGetValue(uuid, out scriptable))
        {
            return scriptable;
        }
        return null;
    }

    /// <summary>
    /// Copies the server's name and pictures from the scriptables onto the prefabs; a skin the
    /// server did not list keeps what it had.
    /// </summary>
    public void SynchronizationCharacterSkinData()
    {
        foreach (string uuid in mAllCharacterSkin)
        {
            CharacterSkin skin = mCharacterSkinDic[uuid];
            ScriptableCharacterSkinData scriptable = mScriptableDic[uuid];

            skin.mName = scriptable.skinname;
            if (!string.IsNullOrEmpty(scriptable.shopimagepath))
            {
                skin.mShopImage = Resources.Load<Sprite>(scriptable.shopimagepath);
            }
            if (!string.IsNullOrEmpty(scriptable.invenimagepath))
            {
                skin.mInvenImage = Resources.Load<Sprite>(scriptable.invenimagepath);
            }
        }
    }
}
