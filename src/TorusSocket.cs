using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace TorusNetworkLibrary
{
    /// <summary>
    /// The game's socket: named events with a string payload over a WebSocket, one text frame
    /// {"event":name,"data":payload} a message. The server's first message is "connect" with this
    /// socket's id; a lost connection gives "disconnect". Messages are queued as they arrive and
    /// handed to the listeners by DispatchMessages, which the owner calls every frame.
    /// </summary>
    public class TorusSocket
    {
        private ClientWebSocket mSocket;

        private readonly Dictionary<string, Action<string>> mListeners = new Dictionary<string, Action<string>>();

        private readonly ConcurrentQueue<KeyValuePair<string, string>> mReceived = new ConcurrentQueue<KeyValuePair<string, string>>();

        private Task mSending = Task.CompletedTask;

        public bool IsOpen
        {
            get { return mSocket != null && (mSocket.State == WebSocketState.Open || mSocket.State == WebSocketState.Connecting); }
        }

        public void Connect(string url)
        {
            mSocket = new ClientWebSocket();
            ClientWebSocket socket = mSocket;
            Task.Run(async () =>
            {
                try
                {
                    await socket.ConnectAsync(new Uri(url), CancellationToken.None);
                    byte[] buffer = new byte[8192];
                    var message = new List<byte>();
                    while (socket.State == WebSocketState.Open)
                    {
                        WebSocketReceiveResult receiveResult = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        if (receiveResult.MessageType == WebSocketMessageType.Close)
                            break;
                        message.AddRange(new ArraySegment<byte>(buffer, 0, receiveResult.Count));
                        if (!receiveResult.EndOfMessage)
                            continue;
                        JObject frame = JObject.Parse(Encoding.UTF8.GetString(message.ToArray()));
                        message.Clear();
                        mReceived.Enqueue(new KeyValuePair<string, string>(frame["event"].Value<string>(), frame["data"].Value<string>()));
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("socket : " + e.Message);
                }
                mReceived.Enqueue(new KeyValuePair<string, string>("disconnect", ""));
            });
        }

        public void On(string eventName, Action<string> listener)
        {
            mListeners[eventName] = listener;
        }

        public void Off(string eventName)
        {
            mListeners.Remove(eventName);
        }

        public void Emit(string eventName)
        {
            EmitJson(eventName, "");
        }

        public void EmitJson(string eventName, string json)
        {
            ClientWebSocket socket = mSocket;
            if (socket == null)
                return;
            byte[] bytes = Encoding.UTF8.GetBytes(new JObject { { "event", eventName }, { "data", json } }.ToString(Newtonsoft.Json.Formatting.None));
            // One send at a time: each waits for the one before.
            mSending = mSending.ContinueWith(_ => socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).Wait());
        }

        /// <summary>
        /// Hands every message received so far to its listener, on the caller's thread.
        /// </summary>
        public void DispatchMessages()
        {
            KeyValuePair<string, string> message;
            while (mReceived.TryDequeue(out message))
            {
                Action<string> listener;
                if (mListeners.TryGetValue(message.Key, out listener))
                    listener(message.Value);
            }
        }
    }
}
