// Stand-in for the game's servers: in-memory profiles and owned items, keyed by the user's guid.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Users
{
    public class Profile
    {
        public string userNickname { get; set; }
        public int userLevel { get; set; } = 1;
        public int userCoin { get; set; } = 10000;
        public int userCash { get; set; } = 100;
        public int userKill { get; set; }
        public int userDeath { get; set; }
        public int userScore { get; set; }
        public int userWin { get; set; }
        public int userLose { get; set; }
    }

    public class Item
    {
        public string ItemId;
        public DateTime SuppliedAt;
        public DateTime? Expir; // null = permanent
    }

    // ShopManager.Default_*: gun, grenade, melee, character skin.
    public static readonly string[] DefaultItems =
    {
        "AB349509-E054-4CAB-B042-B0AFF452E040",
        "CCC569F7-E37B-477B-8AF8-D1E27E013683",
        "100C3A11-EC33-4D49-959C-0EEB524E910A",
        "C5C9F22E-5263-441B-9D73-19EADB856DE1",
    };

    static readonly object gate = new object();
    static readonly Dictionary<string, Profile> profiles = new Dictionary<string, Profile>();
    static readonly Dictionary<string, List<Item>> items = new Dictionary<string, List<Item>>();

    public static Profile GetProfile(string guid)
    {
        lock (gate)
            return profiles.TryGetValue(guid, out var p) ? p : null;
    }

    /// <summary>Creates the profile, or renames it; null when another user has the nickname.</summary>
    public static Profile Register(string guid, string nickname)
    {
        lock (gate)
        {
            if (profiles.Any(kv => kv.Key != guid && kv.Value.userNickname == nickname))
                return null;
            if (!profiles.TryGetValue(guid, out var p))
                profiles[guid] = p = new Profile();
            p.userNickname = nickname;
            return p;
        }
    }

    public static void GrantDefaults(string guid)
    {
        lock (gate)
        {
            if (!items.TryGetValue(guid, out var list))
                items[guid] = list = new List<Item>();
            foreach (string id in DefaultItems)
                if (!list.Any(i => i.ItemId == id))
                    list.Add(new Item { ItemId = id, SuppliedAt = DateTime.Now });
        }
    }

    /// <summary>Gives an item: for good with days 0, else for that many days beyond the time it has left (a new
    /// one has none); one held for good stays so.</summary>
    public static Item Supply(string guid, string itemId, int days)
    {
        lock (gate)
        {
            if (!items.TryGetValue(guid, out var list))
                items[guid] = list = new List<Item>();
            Item item = list.FirstOrDefault(i => i.ItemId == itemId);
            if (item == null)
                list.Add(item = new Item { ItemId = itemId, Expir = DateTime.Now });
            if (item.Expir != null)
            {
                item.SuppliedAt = DateTime.Now;
                item.Expir = days == 0 ? null : (item.Expir > DateTime.Now ? item.Expir.Value : DateTime.Now).AddDays(days);
            }
            return item;
        }
    }

    public static List<Item> GetItems(string guid)
    {
        lock (gate)
            return items.TryGetValue(guid, out var list) ? list.ToList() : new List<Item>();
    }

    /// <summary>Changes a profile under the lock; null for an unknown user.</summary>
    public static Profile Update(string guid, Action<Profile> change)
    {
        lock (gate)
        {
            if (!profiles.TryGetValue(guid, out var p))
                return null;
            change(p);
            return p;
        }
    }
}
