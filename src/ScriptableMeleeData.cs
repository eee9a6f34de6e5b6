using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A melee weapon's entry in the server's shop list, written by LobbyManager.ParseGunData;
/// MeleeManager copies the stats onto the melee prefab.
/// </summary>
public class ScriptableMeleeData : ScriptableObject
{
    public string uuid;
    public string category;
    public int type;
    public string meleename;
    /// <summary>
    /// {"price":[..],"original_price":[..],"diamond_price":[..],"original_diamond_price":[..]}
    /// </summary>
    public string price_json;

    public float delay;
    public float hidehitbox;
    public float damage;
    public float range;
    public string skin_path;

    /// <summary>
    /// The values a shop or inventory card shows (ItemShowcase), with the prices under "price".
    /// </summary>
    public JObject GetInventoryDataToJson()
    {
        JObject json = new JObject();
        json.Add("uuid", uuid);
        json.Add("meleename", meleename);
        json.Add("damage", damage);
        json.Add("delay", delay);
        json.Add("price", price_json);
        return json;
    }
}
