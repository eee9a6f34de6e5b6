using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A character skin's entry in the server's shop list, written by LobbyManager.ParseGunData;
/// CharacterSkinManager copies the name and pictures onto the skin prefab.
/// </summary>
public class ScriptableCharacterSkinData : ScriptableObject
{
    public string uuid;
    public string category;
    public int type;
    public string skinname;
    /// <summary>
    /// {"price":[..],"original_price":[..],"diamond_price":[..],"original_diamond_price":[..]}
    /// </summary>
    public string price_json;

    public string shopimagepath;
    public string invenimagepath;
    /// <summary>
    /// The Resources folder of the skin's Spine assets, with one sub-folder per team ("/0", "/1").
    /// </summary>
    public string skin_path;

    /// <summary>
    /// The values a shop or inventory card shows (ItemShowcase), with the prices under "price".
    /// </summary>
    public JObject GetInventoryDataToJson()
    {
        JObject json = new JObject();
        json.Add("uuid", uuid);
        json.Add("skinname", skinname);
        json.Add("price", price_json);
        return json;
    }
}
