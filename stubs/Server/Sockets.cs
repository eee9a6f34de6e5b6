// Stand-in for the game's servers: the socket. One text frame per message, {"event":"<name>","data":"<string>"}.
// On connect the server sends {"event":"connect","data":"<socketId>"} first.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class Sockets
{
    public class Client
    {
        public string Id;
        public string UserGuid; // the signed-in user, from the address's "guid"
        public WebSocket Socket;
        public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
    }

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static readonly ConcurrentDictionary<string, Client> Clients = new ConcurrentDictionary<string, Client>();

    // Incoming events by name; unknown events are ignored. "disconnect" is called when a socket closes.
    public static readonly Dictionary<string, Action<Client, string>> Handlers = new Dictionary<string, Action<Client, string>>();

    public static async Task Send(Client client, string ev, string data)
    {
        byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, string> { ["event"] = ev, ["data"] = data ?? "" }, json);
        await client.SendLock.WaitAsync();
        try
        {
            if (client.Socket.State == WebSocketState.Open)
                await client.Socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
        }
        catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException) { }
        finally
        {
            client.SendLock.Release();
        }
    }

    public static async Task Run(WebSocket ws, string userGuid, CancellationToken stopping)
    {
        var client = new Client { Socket = ws, UserGuid = userGuid };
        do client.Id = Guid.NewGuid().ToString("N").Substring(0, 8);
        while (!Clients.TryAdd(client.Id, client));

        try
        {
            await Send(client, "connect", client.Id);
            var buffer = new byte[8192];
            var message = new MemoryStream();
            while (ws.State == WebSocketState.Open)
            {
                var r = await ws.ReceiveAsync(buffer, stopping);
                if (r.MessageType == WebSocketMessageType.Close)
                    break;
                message.Write(buffer, 0, r.Count);
                if (!r.EndOfMessage)
                    continue;
                if (r.MessageType == WebSocketMessageType.Text)
                    Dispatch(client, Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length));
                message.SetLength(0);
            }
        }
        catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
        finally
        {
            Clients.TryRemove(client.Id, out _);
            Call(client, "disconnect", "");
            await client.SendLock.WaitAsync();
            try
            {
                if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived)
                    await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException) { }
            finally
            {
                client.SendLock.Release();
            }
        }
    }

    static void Dispatch(Client client, string text)
    {
        string ev, data = "";
        try
        {
            using var doc = JsonDocument.Parse(text);
            ev = doc.RootElement.GetProperty("event").GetString();
            if (doc.RootElement.TryGetProperty("data", out var d))
                data = d.ValueKind == JsonValueKind.String ? d.GetString() : d.GetRawText();
        }
        catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
        {
            Console.WriteLine($"socket {client.Id}: bad message: {text}");
            return;
        }
        Call(client, ev, data);
    }

    static void Call(Client client, string ev, string data)
    {
        if (ev == null || !Handlers.TryGetValue(ev, out var handler))
            return;
        try
        {
            handler(client, data);
        }
        catch (Exception e)
        {
            Console.WriteLine($"socket {client.Id}: {ev} failed: {e}");
        }
    }
}
