// Stand-in for the game's servers: the HTTP provider/API the client calls (version, bundles, maintenance,
// notice, time, profiles, items, shop) and the websocket at /socket. In-memory state only.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static partial class GameServer
{
    public const string DateFormat = "MM/dd/yyyy HH:mm:ss";

    // Settings, read from the environment at Start; tests may change them while the server runs.
    public static string MinimumVersion = "1.0";
    public static string CurrentVersion = "1.0";
    public static string MaintenanceMessage = "";

    static JsonNode shopItems;

    public static string Now() => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);

    static string Env(string name, string fallback)
    {
        string v = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(v) ? fallback : v;
    }

    public static WebApplication Start(int port)
    {
        MinimumVersion = Env("SERVER_MINIMUM_VERSION", "1.0");
        CurrentVersion = Env("SERVER_CURRENT_VERSION", "1.0");
        MaintenanceMessage = Env("SERVER_MAINTENANCE_MESSAGE", "");

        string dir = AppContext.BaseDirectory;
        shopItems = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "shop.json")))["items"];

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = dir });
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(2));
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
        });

        var app = builder.Build();
        app.UseWebSockets();
        Rooms.Register();
        Match.Register();
        Map(app, Path.Combine(dir, "bundles"));
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    static object Ok(object result) => new { result_code = 20000, result };

    static object Answer(Users.Profile profile) => profile == null ? new { result_code = 40400 } : Ok(profile);

    static int Int(IFormCollection form, string key) => int.TryParse(form[key], out int v) ? v : 0;

    static void Map(WebApplication app, string bundleDir)
    {
        app.MapGet("/", () => "ok");

        // Logo.GetClientVersion: versions are compared as floats.
        app.MapGet("/version", () => Ok(new { minimum_version = MinimumVersion, current_version = CurrentVersion }));

        // DownloadAssetBundle: bundles are fetched from {base_url}/{detail_url}, then {base_url}/{name}.
        app.MapGet("/assetbundle", (HttpRequest req) => Ok(new
        {
            assetbundle_version_code = 1,
            base_url = $"{req.Scheme}://{req.Host}/bundles",
            detail_url = "manifest"
        }));

        app.MapGet("/bundles/{name}", (string name) =>
        {
            string file = Path.Combine(bundleDir, Path.GetFileName(name));
            return File.Exists(file) ? Results.File(file, "application/octet-stream") : Results.NotFound();
        });

        app.MapGet("/maintenance", () => string.IsNullOrEmpty(MaintenanceMessage)
            ? Ok(new { maintenance = 0, message = "" })
            : Ok(new { maintenance = 1, message = MaintenanceMessage }));

        // WebViewScript opens this page as the lobby notice.
        app.MapGet("/notification", () => Results.Content(
            "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Notice</title></head>" +
            "<body><h1>Notice</h1><p>Welcome. There is no news today.</p></body></html>", "text/html; charset=utf-8"));

        app.MapGet("/time", () => new { result_code = 20000, currentTime = Now() });

        // Profile lookup: 40400 (HTTP 200) when the user has not registered a nickname yet.
        app.MapGet("/user/{guid}", (string guid) => Answer(Users.GetProfile(guid)));

        // Nickname registration: 40900 when another user has that nickname.
        app.MapPost("/user/{guid}", async (string guid, HttpRequest req) =>
        {
            var form = await req.ReadFormAsync();
            string nickname = form["nickname"].ToString().Trim();
            if (nickname.Length == 0)
                return (object)new { result_code = 40000 };
            var profile = Users.Register(guid, nickname);
            return profile == null ? new { result_code = 40900 } : Ok(profile);
        });

        // LobbyManager.FirstUserDataUpload: the four default items, permanent.
        app.MapPost("/user/{guid}/item/firstsupply", (string guid) =>
        {
            Users.GrantDefaults(guid);
            return new { result_code = 20000 };
        });

        // ShopManager.GetPurchasedItems_Http: itemExpir null means permanent.
        app.MapGet("/user/{guid}/item", (string guid) => new
        {
            result_code = 20000,
            currentTime = Now(),
            result = Users.GetItems(guid).Select(i => new
            {
                itemId = i.ItemId,
                itemSuppliedAt = i.SuppliedAt.ToString(DateFormat, CultureInfo.InvariantCulture),
                itemExpir = i.Expir?.ToString(DateFormat, CultureInfo.InvariantCulture)
            }).ToList()
        });

        // TorusNetworkManager.SendBicreditData and SendGrantData: what a match earned.
        app.MapPost("/user/{guid}/credit", async (string guid, HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            return Answer(Users.Update(guid, p => { p.userCoin += Int(f, "gold"); p.userCash += Int(f, "cash"); }));
        });
        app.MapPost("/user/{guid}/grant", async (string guid, HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            return Answer(Users.Update(guid, p =>
            {
                p.userKill += Int(f, "kill"); p.userDeath += Int(f, "death"); p.userScore += Int(f, "score");
                p.userWin += Int(f, "win"); p.userLose += Int(f, "lose");
            }));
        });

        // LobbyManager.GetWeaponData_Http / ParseGunData: the catalogue from shop.json.
        app.MapGet("/shop/item", () => Ok(shopItems));
        MapPurchases(app);

        app.Map("/socket", async (HttpContext ctx) =>
        {
            if (!ctx.WebSockets.IsWebSocketRequest)
            {
                ctx.Response.StatusCode = 400;
                return;
            }
            var ws = await ctx.WebSockets.AcceptWebSocketAsync();
            await Sockets.Run(ws, ctx.Request.Query["guid"], app.Lifetime.ApplicationStopping);
        });
    }
}
