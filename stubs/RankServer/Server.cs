// Stands in for the game's rank server: RPC 100 registers a device under a nickname, RPC 101 uploads a player's coin and score,
// RPC 102 answers a rank slice.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace RankServer
{
    public class Server
    {
        private readonly Dictionary<string, (string coin, long score)> players = new Dictionary<string, (string coin, long score)>();
        private readonly Dictionary<string, (string nickName, string avatarUrl)> devices = new Dictionary<string, (string nickName, string avatarUrl)>();
        private HttpListener listener;

        public static void Main(string[] args)
        {
            Console.WriteLine(new Server().Start(args.Length > 0 ? int.Parse(args[0]) : 5005));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1 (port 0: a free one) and returns the url for Net.HTTP.</summary>
        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
            return url;
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>Stores a player, as RPC 101 does.</summary>
        public void Upload(string deviceID, string coin, long score)
        {
            lock (players)
            {
                players[deviceID] = (coin, score);
            }
        }

        private List<string> Sorted(int type)
        {
            lock (players)
            {
                return players.OrderByDescending(p => type == 0 ? double.Parse(p.Value.coin, CultureInfo.InvariantCulture) : p.Value.score)
                    .Select(p => p.Key).ToList();
            }
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    byte[] answer = Encoding.UTF8.GetBytes(Answer(new StreamReader(ctx.Request.InputStream).ReadToEnd()));
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                }
                catch (Exception)
                {
                    ctx.Response.StatusCode = 400;
                }
                ctx.Response.Close();
            }
        }

        /// <summary>A known device keeps its nickname; a new one is given the next free "PlayerN".</summary>
        private (string nickName, string avatarUrl) Login(string deviceID, string avatarUrl)
        {
            lock (players)
            {
                if (!devices.TryGetValue(deviceID, out var device))
                {
                    device = devices[deviceID] = ("Player" + (devices.Count + 1), avatarUrl);
                }
                return device;
            }
        }

        // Body: {"rpc":100|101|102,"msgs":{...}}; answer: {"msgs":{...}}.
        private string Answer(string body)
        {
            JsonElement root = JsonDocument.Parse(body).RootElement, msgs = root.GetProperty("msgs");
            string id = msgs.GetProperty("deviceID").GetString();
            int rpc = root.GetProperty("rpc").GetInt32();
            object answer;
            if (rpc == 100)
            {
                var (nickName, avatarUrl) = Login(id, msgs.GetProperty("avatarUrl").GetString());
                answer = new { deviceID = id, nickName, avatarUrl };
            }
            else if (rpc == 101)
            {
                Upload(id, msgs.GetProperty("coin").GetString(), msgs.GetProperty("score").GetInt64());
                answer = new { rankIndex = Sorted(msgs.GetProperty("type").GetInt32()).IndexOf(id) };
            }
            else
            {
                List<string> ids = Sorted(msgs.GetProperty("type").GetInt32());
                int start = msgs.GetProperty("rankStart").GetInt32();
                var list = new List<object>();
                lock (players)
                {
                    for (int i = Math.Max(start, 0); i < Math.Min(start + msgs.GetProperty("rankCount").GetInt32(), ids.Count); i++)
                    {
                        devices.TryGetValue(ids[i], out var device);
                        list.Add(new { nickName = device.nickName ?? ids[i], device.avatarUrl, score = players[ids[i]].score, coin = players[ids[i]].coin, rankIndex = i });
                    }
                }
                answer = new { rankLists = list, selfIndex = ids.IndexOf(id) };
            }
            return JsonSerializer.Serialize(new { msgs = answer });
        }
    }
}
