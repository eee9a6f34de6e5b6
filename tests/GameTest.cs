// Shared ground for the tests: one server stand-in for the run, a fresh engine, user and saved
// data for each test, and the scenes registered as the host registers them.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ServerFixture : IDisposable
{
    public readonly WebApplication Server;

    public ServerFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + port));
        Server = GameServer.Start(port);
    }

    public void Dispose() => Server.StopAsync().GetAwaiter().GetResult();
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

[Collection("game")]
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        Debug.unityLogger.logEnabled = true;
        foreach (Type t in new[] { typeof(SaveDataManager), typeof(AssetsBundleManager), typeof(GunManager), typeof(GrenadeManager), typeof(MeleeManager), typeof(CharacterSkinManager) })
            t.GetField("mInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        GameServer.MinimumVersion = GameServer.CurrentVersion = "1.0";
        GameServer.MaintenanceMessage = "";
        Environment.SetEnvironmentVariable("GAME_USER_ID", "user-" + Guid.NewGuid().ToString("N"));
        Scenes.RegisterAll();
    }

    /// <summary>Runs frames (a 60th of a second of game time each) until the condition holds.</summary>
    protected static void Until(Func<bool> condition, string what) => Assert.True(Engine.RunUntil(condition, 20f), "timed out waiting for " + what);

    protected static GameObject Find(string path) => Commands.Find(path);

    protected static T Find<T>(string path) => Commands.Find(path).GetComponent<T>();

    protected static bool Shown(string path)
    {
        try { return Find(path).activeInHierarchy; }
        catch (ArgumentException) { return false; }
    }
}
