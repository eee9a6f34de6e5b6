using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A gun's entry in the server's shop list, written by LobbyManager.ParseGunData; GunManager copies
/// the stats onto the gun prefab.
/// </summary>
public class ScriptableGunData : ScriptableObject
{
    public string uuid;
    public string category;
    public int type;
    public string gunname;
    /// <summary>
    /// {"price":[..],"original_price":[..],"diamond_price":[..],"original_diamond_price":[..]}
    /// </summary>
    public string price_json;

    public float atk;
    public float range;
    public float angle;
    public float shootdelay;
    public float pierce;
    public float first_reload;
    public float reload;
    public int one_shoot_line_count;
    public int one_shoot_use_bullet;
    public int one_magazine_capacity;
    public int total_magazine_count;
    public float sight_length;
    /// <summary>
    /// The Spine gun asset under character_resource/asset/.
    /// </summary>
    public string skin_path;

    /// <summary>
    /// The values a shop or inventory card shows (ItemShowcase), with the prices under "price".
    /// </summary>
    public JObject GetInventoryDataToJson()
    {
        JObject json = new JObject();
        json.Add("uuid", uuid);
        json.Add("gunname", gunname);
        json.Add("atk", atk);
        json.Add("shootdelay", shootdelay);
        json.Add("one_magazine_capacity", one_magazine_capacity);
        json.Add("angle", angle);
        json.Add("price", price_json);
        return json;
    }
}
