// Stand-in for the game's servers: the shop's purchases. An item of the catalogue bought for gold
// (1, 3, 7 or 30 days) or diamonds (for good); the receipts the client sends before a purchase; and
// the in-app products of the game's Resources/InappProduct.json: a DIAMOND (or GOLD) product costs
// its price and grants its gold, a CASH product grants its diamonds once for each receipt sent for it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static partial class GameServer
{
    // PURCHASETYPE
    const int Cash = 1, Diamond = 2;

    /// <summary>Takes the cost from the diamonds or the gold; false when that balance is short.</summary>
    static bool Pay(Users.Profile p, bool diamond, int cost)
    {
        if ((diamond ? p.userCash : p.userCoin) < cost)
            return false;
        if (diamond) p.userCash -= cost; else p.userCoin -= cost;
        return true;
    }

    static void MapPurchases(WebApplication app)
    {
        JsonArray products = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "InappProduct.json")))["products"].AsArray();
        var receipts = new List<(string guid, int type, string pid)>();

        // Shop_PurchasePopup.PurchaseItem_Http: 20100 with the new balances and the item's times,
        // 30000 when the balance is short. Gold pays price[select] for day days, diamonds diamond_price[0].
        app.MapPost("/shop/item/purchase/supply", async (HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            string guid = f["userid"], itemId = f["itemid"];
            JsonNode item = shopItems.AsArray().FirstOrDefault(i => (string)i["item_id"] == itemId);
            if (item == null)
                return (object)new { result_code = 40400 };
            bool diamond = int.Parse(f["purchasetype"]) == Diamond;
            int cost = (int)(diamond ? item["diamond_price"][0] : item["price"][int.Parse(f["select"])]);
            Users.Item bought = null;
            var profile = Users.Update(guid, p => { if (Pay(p, diamond, cost)) bought = Users.Supply(guid, itemId, diamond ? 0 : int.Parse(f["day"])); });
            if (bought == null)
                return new { result_code = profile == null ? 40400 : 30000 };
            return new
            {
                result_code = 20100,
                currentTime = Now(),
                result = new
                {
                    itemId,
                    userDiamond = profile.userCash,
                    userGold = profile.userCoin,
                    itemSuppliedAt = bought.SuppliedAt.ToString(DateFormat, CultureInfo.InvariantCulture),
                    itemExpir = bought.Expir?.ToString(DateFormat, CultureInfo.InvariantCulture)
                }
            };
        });

        // InappPurchaseManager.SendRecpt: kept until a CASH product is granted against it.
        app.MapPost("/user/{guid}/receipt", async (string guid, HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            lock (receipts)
                receipts.Add((guid, int.Parse(f["purchasetype"]), f["pid"]));
            return new { result_code = 20000 };
        });

        // InappPurchaseManager.SendRequestProduct: the profile with the new balances; 30000 when the
        // balance is short, 40300 for a CASH product with no receipt.
        app.MapPost("/user/{guid}/product", async (string guid, HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            string pid = f["pid"];
            JsonNode product = products.FirstOrDefault(p => (string)p["productID"] == pid);
            if (product == null)
                return (object)new { result_code = 40400 };
            int type = (int)product["mType"], cost = (int)product["mCost"], value = (int)product["mValue"];
            if (type == Cash)
            {
                lock (receipts)
                    if (!receipts.Remove((guid, Cash, pid)))
                        return new { result_code = 40300 };
                return Answer(Users.Update(guid, p => p.userCash += value));
            }
            bool paid = false;
            var profile = Users.Update(guid, p => { if (paid = Pay(p, type == Diamond, cost)) p.userCoin += value; });
            return profile != null && !paid ? new { result_code = 30000 } : Answer(profile);
        });
    }
}
