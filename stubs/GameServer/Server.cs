// Stand-in for the game server (login/balancer and area server in one): listens on 127.0.0.1 and answers
// each command code from data/<code>.json, with the request's fields put where the file names them;
// 20017/20000 are computed from data/config/*.json. It keeps the accounts that a player creates (20005)
// in its save folder, and gives a device that is already signed in a new guest login id on a quick game (450).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace GameServer;

/// <summary>
/// Frames (big-endian, as the client's NetCallable): request [int16 code][byte flags: 1 body gzipped,
/// 2 wants gzipped answer, 4 develop][int32 length][body]; answer [int16 code][byte flags: 1 gzipped][int32 length][body].
/// One request per connection.
/// </summary>
public class Server
{
    public const string Host = "127.0.0.1";
    // Commands whose answers are about accounts: a login (sign in to the balancer), a player's login, a player's creation.
    public const short AccountLogin = 450, PlayerLogin = 20004, PlayerCreate = 20005;
    private const string QuickGame = "1";
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static readonly Regex Placeholder = new Regex(@"\$\{([#@^]?)([\w.=]+)((?:[+*]-?\d+)*)\}");
    private readonly string dataDir_;
    private readonly string playersFile_;
    private readonly TcpListener listener_;
    private readonly object lock_ = new object();
    // How many times each command was asked with each value of a field ("${#field}").
    private readonly Dictionary<string, int> asked_ = new Dictionary<string, int>();
    // The values each command's fields were asked with, by "code.field" ("${@code.field}": what was claimed so far).
    private readonly Dictionary<string, JsonArray> values_ = new Dictionary<string, JsonArray>();
    // When each command was last asked, counted in requests ("${^a.b}": which of the commands a and b came last).
    private readonly Dictionary<string, long> lastAsked_ = new Dictionary<string, long>();
    private long requests_;
    // The login id each device uses; the players created through 20005 by login id (their 20005 answer).
    private readonly Dictionary<string, string> devices_ = new Dictionary<string, string>();
    private readonly JsonObject players_;

    /// <summary>saveDir keeps the created players between runs; without one they last as long as the server.</summary>
    public Server(string dataDir, int port, string saveDir = null)
    {
        dataDir_ = dataDir;
        listener_ = new TcpListener(IPAddress.Loopback, port);
        playersFile_ = saveDir == null ? null : Path.Combine(saveDir, "players.json");
        players_ = playersFile_ != null && File.Exists(playersFile_) ? (JsonObject)JsonNode.Parse(File.ReadAllText(playersFile_)) : new JsonObject();
    }

    public int Port => ((IPEndPoint)listener_.LocalEndpoint).Port;

    public void Start()
    {
        listener_.Start();
        _ = AcceptLoop();
    }

    public void Stop() => listener_.Stop();

    private async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener_.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Serve(client));
        }
    }

    private async Task Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] header = new byte[7];
                await stream.ReadExactlyAsync(header);
                short code = BinaryPrimitives.ReadInt16BigEndian(header);
                byte flags = header[2];
                byte[] body = new byte[BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(3))];
                await stream.ReadExactlyAsync(body);
                if ((flags & 1) != 0) body = Gzip(body, CompressionMode.Decompress);
                string text = Encoding.UTF8.GetString(body);
                Console.WriteLine($"[GameServer] request {code} {text}");
                string answer;
                lock (lock_) answer = Answer(code, text);
                Console.WriteLine($"[GameServer] answer {code} {(answer.Length > 300 ? answer.Substring(0, 300) + "..." : answer)}");
                byte[] reply = Encoding.UTF8.GetBytes(answer);
                bool zip = (flags & 2) != 0;
                if (zip) reply = Gzip(reply, CompressionMode.Compress);
                byte[] frame = new byte[7 + reply.Length];
                BinaryPrimitives.WriteInt16BigEndian(frame, code);
                frame[2] = (byte)(zip ? 1 : 0);
                BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(3), reply.Length);
                reply.CopyTo(frame, 7);
                await stream.WriteAsync(frame);
            }
            catch (Exception e)
            {
                Console.WriteLine($"[GameServer] connection failed: {e.Message}");
            }
        }
    }

    /// <summary>The reply body for one request; codes from 20000 carry their fields under "root".</summary>
    public string Answer(short code, string body)
    {
        JsonObject request = (string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body) as JsonObject) ?? new JsonObject();
        JsonObject fields = code >= 20000 && request["root"] is JsonObject root ? root : request;
        string device = (fields["mac"] ?? request["mac"])?.ToString(), login = fields["loginId"]?.ToString();
        if (device != null && !string.IsNullOrEmpty(login)) devices_[device] = login;
        foreach (KeyValuePair<string, JsonNode> field in fields)
        {
            JsonArray seen = values_.TryGetValue(code + "." + field.Key, out JsonArray known) ? known : values_[code + "." + field.Key] = new JsonArray();
            if (field.Value is not JsonValue) continue;
            seen.Remove(seen.FirstOrDefault(v => JsonNode.DeepEquals(v, field.Value))); // the last asked stands last
            seen.Add(field.Value.DeepClone());
        }
        JsonObject reply;
        if (code == 20017) reply = ConfigList();
        else if (code == 20000) reply = ConfigSync(fields);
        else if (code == PlayerLogin && Player(login, fields["gpId"]?.ToString()) is JsonObject player) reply = player;
        else if (code == PlayerLogin && !string.IsNullOrEmpty(login) && login != FromFile(AccountLogin, fields)?["uid"]?.ToString()) reply = new JsonObject { ["exist"] = 0 };
        else reply = FromFile(code, fields) ?? new JsonObject();
        lastAsked_[code.ToString()] = ++requests_;
        if (code == AccountLogin && fields["accountType"]?.ToString() == QuickGame && device != null && devices_.ContainsKey(device))
            reply["uid"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        if (device != null && reply["uid"] != null) devices_[device] = reply["uid"].ToString();
        if (code == PlayerCreate && !string.IsNullOrEmpty(login)) Remember(login, reply);
        if (!reply.ContainsKey("sc")) reply["sc"] = 0;
        reply["tc"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        reply["d"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
        return reply.ToJsonString(Options);
    }

    // The player created for that login id, or the one whose profile id a resync names.
    private JsonObject Player(string login, string gpId)
    {
        JsonNode player = !string.IsNullOrEmpty(login) ? players_[login]
            : players_.Select(p => p.Value).FirstOrDefault(p => gpId != null && p?["gameProfile"]?["gpId"]?.ToString() == gpId);
        return (JsonObject)player?.DeepClone();
    }

    private void Remember(string login, JsonObject created)
    {
        players_[login] = created.DeepClone();
        if (playersFile_ == null) return;
        Directory.CreateDirectory(Path.GetDirectoryName(playersFile_));
        File.WriteAllText(playersFile_, players_.ToJsonString(Options));
    }

    private JsonObject FromFile(short code, JsonObject fields)
    {
        string path = Path.Combine(dataDir_, code + ".json");
        if (!File.Exists(path)) return null;
        Dictionary<string, JsonNode> seen = new Dictionary<string, JsonNode>();
        return (JsonObject)Fill(JsonNode.Parse(File.ReadAllText(path)), m =>
        {
            string name = m.Groups[1].Value + m.Groups[2].Value;
            if (!seen.TryGetValue(name, out JsonNode value)) seen[name] = value = Value(code, fields, name);
            return Steps(value?.DeepClone(), m.Groups[3].Value);
        });
    }

    // A data file names what the answer takes from the request: a string "${x}" becomes the value x (inside a longer
    // string, its text), and an object {"${x}": {"<a value of x>": ..., "*": ...}} becomes the entry for x's value (a list's
    // value written as compact JSON, "[1,0]").
    private static JsonNode Fill(JsonNode node, Func<Match, JsonNode> value)
    {
        if (node is JsonObject obj)
        {
            Match pick = obj.Count == 1 ? Placeholder.Match(obj.First().Key) : Match.Empty;
            if (pick.Success && pick.Length == obj.First().Key.Length && obj.First().Value is JsonObject choices)
            {
                JsonNode picked = value(pick);
                string key = picked is JsonValue ? picked.ToString() : picked?.ToJsonString() ?? "";
                return Fill((choices[key] ?? choices["*"])?.DeepClone(), value);
            }
            foreach (string name in obj.Select(p => p.Key).ToList()) obj[name] = Fill(obj[name]?.DeepClone(), value);
        }
        else if (node is JsonArray array)
        {
            for (int i = 0; i < array.Count; i++) array[i] = Fill(array[i]?.DeepClone(), value);
        }
        else if (node is JsonValue text && text.TryGetValue(out string s) && s.Contains("${"))
        {
            Match whole = Placeholder.Match(s);
            return whole.Length == s.Length ? value(whole) : JsonValue.Create(Placeholder.Replace(s, m => value(m)?.ToString() ?? ""));
        }
        return node;
    }

    // port, host, now (the server's time in seconds), a field of the request, "#field": how many times this command
    // has now been asked with that field's value ("#a.b": with those values of fields a and b; "#code.field=value": how many
    // times that command has counted its asks with that value, read without counting), or "@code.field": the
    // values that command's field was asked with ("@code.field.last": the last of them), "^a.b": of the commands a and
    // b, the one asked last before this request (none: nothing).
    // A plain "a.b" is field b of the request's object a.
    private JsonNode Value(short code, JsonObject fields, string name)
    {
        if (name.StartsWith("^"))
            return name.Substring(1).Split('.').Where(lastAsked_.ContainsKey).OrderBy(c => lastAsked_[c]).LastOrDefault();
        if (name.StartsWith("#"))
        {
            Match other = Regex.Match(name, @"^#(\d+)\.(\w+)=(.*)$");
            if (other.Success) return asked_.GetValueOrDefault(other.Groups[1] + "/#" + other.Groups[2] + "=" + other.Groups[3]);
            string key = code + "/" + name + "=" + string.Join(",", name.Substring(1).Split('.').Select(f => fields[f]));
            asked_[key] = asked_.GetValueOrDefault(key) + 1;
            return asked_[key];
        }
        if (name.StartsWith("@"))
        {
            bool last = name.EndsWith(".last");
            JsonArray seen = values_.TryGetValue(last ? name[1..^5] : name.Substring(1), out JsonArray known) ? known : new JsonArray();
            return last ? seen.LastOrDefault() : seen;
        }
        if (name == "port") return Port;
        if (name == "host") return Host;
        if (name == "now") return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return name.Split('.').Aggregate((JsonNode)fields, (node, key) => node is JsonObject obj ? obj[key] : null)?.DeepClone();
    }

    // "+N" and "*N" steps, taken left to right, on a number.
    private static JsonNode Steps(JsonNode value, string steps)
    {
        if (steps.Length == 0) return value;
        long.TryParse(value?.ToString(), out long number);
        foreach (Match step in Regex.Matches(steps, @"([+*])(-?\d+)"))
            number = step.Groups[1].Value == "+" ? number + long.Parse(step.Groups[2].Value) : number * long.Parse(step.Groups[2].Value);
        return number;
    }

    private string[] ConfigNames()
    {
        string dir = Path.Combine(dataDir_, "config");
        if (!Directory.Exists(dir)) return new string[0];
        return Directory.GetFiles(dir, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }

    private JsonObject ConfigEntry(string name, bool withContent)
    {
        byte[] bytes = File.ReadAllBytes(Path.Combine(dataDir_, "config", name + ".json"));
        JsonObject entry = new JsonObject
        {
            ["configId"] = name,
            ["version"] = 1,
            ["md5"] = Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant(),
        };
        if (withContent) entry["content"] = JsonNode.Parse(bytes);
        return entry;
    }

    private JsonObject ConfigList() => new JsonObject
    {
        ["downloadType"] = 0,
        ["configs"] = new JsonArray(ConfigNames().Select(n => (JsonNode)ConfigEntry(n, false)).ToArray()),
    };

    private JsonObject ConfigSync(JsonObject fields)
    {
        string[] known = ConfigNames();
        JsonArray configs = new JsonArray();
        if (fields["configs"] is JsonArray wanted)
            foreach (JsonNode item in wanted)
            {
                string name = item?["configId"]?.ToString();
                if (name != null && known.Contains(name)) configs.Add(ConfigEntry(name, true));
            }
        return new JsonObject { ["configs"] = configs };
    }

    private static byte[] Gzip(byte[] data, CompressionMode mode)
    {
        MemoryStream output = new MemoryStream();
        if (mode == CompressionMode.Compress)
            using (GZipStream gzip = new GZipStream(output, mode)) gzip.Write(data);
        else
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), mode)) gzip.CopyTo(output);
        return output.ToArray();
    }
}
