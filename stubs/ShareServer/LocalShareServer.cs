// Stand-in for the SDK maker's share server (https://share.example/): an HTTP server on loopback that answers the
// redeem protocol at /r/ and the user-puzzle protocol at /p/, as AY_Redeem and AY_Puzzle read them. Each request is
// a form post whose one field (fetchredeem, createpuzzle, fetchpuzzle or passpuzzle) holds a JSON body.
//   fetchredeem {"redeem_id":..}  -> {"result":1,"redeem_data":{"complete_msg":..,"actions":"<JSON array as text>"}}
//                                    or {"result":0,"error_msg":..}
//   createpuzzle {"puzzle":"<level JSON as text>"} -> {"result":1,"puzzle_id":"<id>"}
//   fetchpuzzle {"puzzle_id":..}  -> {"result":1,"puzzle":"<level JSON as text>"} or {"result":0,"error_msg":..}
//   passpuzzle {"puzzle_id":..}   -> {"result":1} or {"result":0,"error_msg":..}
// Redeem codes (case-insensitive) come from a data file, by default ShareServer/redeem_codes.json beside the
// program: {"<CODE>":{"complete_msg":..,"actions":[..]}}. Puzzles are kept in memory while the server runs.
// Start: LocalShareServer.Start() listens on a free port (or the port given); point the game at it with
// UNITY_WWW_URL_MAP=https://share.example/=<server.Url>. Stop() or Dispose() ends it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace ShareServer
{
    public sealed class LocalShareServer : IDisposable
    {
        public const string DefaultRedeemFile = "ShareServer/redeem_codes.json";

        readonly HttpListener m_Listener = new HttpListener();
        readonly Dictionary<string, JsonObject> m_RedeemCodes = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> m_Puzzles = new Dictionary<string, string>();
        readonly object m_Lock = new object();
        int m_LastPuzzleId = 100000;

        public int Port { get; private set; }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        LocalShareServer(int port, string redeemFile)
        {
            Port = port;
            if (File.Exists(redeemFile))
            {
                JsonObject codes = JsonNode.Parse(File.ReadAllText(redeemFile)).AsObject();
                foreach (KeyValuePair<string, JsonNode> code in codes)
                {
                    m_RedeemCodes[code.Key] = code.Value.AsObject();
                }
            }
            else
            {
                Console.WriteLine("LocalShareServer: no redeem code file at " + redeemFile);
            }
            m_Listener.Prefixes.Add(Url);
        }

        // Starts the server on loopback. Port 0 takes a free port; redeemFile null takes the default file.
        public static LocalShareServer Start(int port = 0, string redeemFile = null)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            LocalShareServer server = new LocalShareServer(port, redeemFile ?? Path.Combine(AppContext.BaseDirectory, DefaultRedeemFile));
            server.m_Listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        public void Stop()
        {
            if (m_Listener.IsListening)
            {
                m_Listener.Stop();
            }
            m_Listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        async Task Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await m_Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("LocalShareServer: " + e.Message);
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            int status = 200;
            JsonObject reply;
            string path = context.Request.Url.AbsolutePath;
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            try
            {
                if (context.Request.HttpMethod != "POST")
                {
                    status = 405;
                    reply = Error("POST only");
                }
                else if (path == "/r/" && form["fetchredeem"] != null)
                {
                    reply = FetchRedeem(ParseBody(form["fetchredeem"]));
                }
                else if (path == "/p/" && form["createpuzzle"] != null)
                {
                    reply = CreatePuzzle(ParseBody(form["createpuzzle"]));
                }
                else if (path == "/p/" && form["fetchpuzzle"] != null)
                {
                    reply = FetchPuzzle(ParseBody(form["fetchpuzzle"]));
                }
                else if (path == "/p/" && form["passpuzzle"] != null)
                {
                    reply = PassPuzzle(ParseBody(form["passpuzzle"]));
                }
                else
                {
                    status = 404;
                    reply = Error("unknown request");
                }
            }
            catch (JsonException)
            {
                status = 400;
                reply = Error("bad request body");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JsonObject ParseBody(string text)
        {
            JsonObject body = JsonNode.Parse(text) as JsonObject;
            if (body == null)
            {
                throw new JsonException("not an object");
            }
            return body;
        }

        static string Text(JsonObject body, string key)
        {
            JsonNode node = body[key];
            return node == null ? null : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        JsonObject FetchRedeem(JsonObject body)
        {
            string redeemId = Text(body, "redeem_id");
            JsonObject code;
            if (string.IsNullOrEmpty(redeemId) || !m_RedeemCodes.TryGetValue(redeemId.Trim(), out code))
            {
                return Error("This code is not valid.");
            }
            JsonObject redeemData = new JsonObject();
            redeemData["complete_msg"] = code["complete_msg"] == null ? string.Empty : code["complete_msg"].GetValue<string>();
            redeemData["actions"] = code["actions"] == null ? "[]" : code["actions"].ToJsonString();
            return new JsonObject { ["result"] = 1, ["redeem_data"] = redeemData };
        }

        JsonObject CreatePuzzle(JsonObject body)
        {
            string puzzle = Text(body, "puzzle");
            if (string.IsNullOrEmpty(puzzle))
            {
                return Error("no puzzle");
            }
            string puzzleId;
            lock (m_Lock)
            {
                m_LastPuzzleId++;
                puzzleId = m_LastPuzzleId.ToString();
                m_Puzzles[puzzleId] = puzzle;
            }
            return new JsonObject { ["result"] = 1, ["puzzle_id"] = puzzleId };
        }

        JsonObject FetchPuzzle(JsonObject body)
        {
            string puzzle;
            lock (m_Lock)
            {
                if (!m_Puzzles.TryGetValue(Text(body, "puzzle_id") ?? string.Empty, out puzzle))
                {
                    return Error("This puzzle does not exist.");
                }
            }
            return new JsonObject { ["result"] = 1, ["puzzle"] = puzzle };
        }

        JsonObject PassPuzzle(JsonObject body)
        {
            lock (m_Lock)
            {
                if (!m_Puzzles.ContainsKey(Text(body, "puzzle_id") ?? string.Empty))
                {
                    return Error("This puzzle does not exist.");
                }
            }
            return new JsonObject { ["result"] = 1 };
        }

        static JsonObject Error(string message)
        {
            return new JsonObject { ["result"] = 0, ["error_msg"] = message };
        }
    }
}
