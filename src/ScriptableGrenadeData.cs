using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A grenade's entry in the server's shop list, written by LobbyManager.ParseGunData;
/// GrenadeManager copies the stats onto the grenade prefab.
/// </summary>
public class ScriptableGrenadeData : ScriptableObject
{
    public string uuid;
    public string category;
    public int type;
    public string grenadename;
    /// <summary>
    /// {"price":[..],"original_price":[..],"diamond_price":[..],"original_diamond_price":[..]}
    /// </summary>
    public string price_json;

    public float range;
    public int usablecount;
    public float delay;
    public string skin_path;

    /// <summary>
    /// The values a shop or inventory card shows (ItemShowcase), with the prices under "price".
    /// </summary>
    public JObject GetInventoryDataToJson()
    {
        JObject json = new JObject();
        json.Add("uuid", uuid);
        json.Add("grenadename", grenadename);
        json.Add("price", price_json);
        return json;
    }
}
