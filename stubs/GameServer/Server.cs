// Stand-in for the game server (login/balancer and area server in one): listens on 127.0.0.1 and answers
// each command code from data/<code>.json; 20017/20000 are computed from data/config/*.json.
using System;
using System.Buffers.Binary;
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
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private readonly string dataDir_;
    private readonly TcpListener listener_;

    public Server(string dataDir, int port)
    {
        dataDir_ = dataDir;
        listener_ = new TcpListener(IPAddress.Loopback, port);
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
                Console.WriteLine($"[GameServer] request {code}");
                byte[] reply = Encoding.UTF8.GetBytes(Answer(code, Encoding.UTF8.GetString(body)));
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
        JsonObject reply;
        if (code == 20017) reply = ConfigList();
        else if (code == 20000) reply = ConfigSync(fields);
        else
        {
            string path = Path.Combine(dataDir_, code + ".json");
            reply = File.Exists(path) ? (JsonObject)JsonNode.Parse(Substitute(File.ReadAllText(path))) : new JsonObject();
        }
        if (!reply.ContainsKey("sc")) reply["sc"] = 0;
        reply["tc"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return reply.ToJsonString(Options);
    }

    // ${port}, ${host}, and "${now+N}": the server's time in seconds plus N (a build that ends N seconds from now).
    private string Substitute(string text) =>
        Regex.Replace(text.Replace("\"${port}\"", Port.ToString()).Replace("${port}", Port.ToString()).Replace("${host}", Host),
            "\"\\$\\{now\\+(\\d+)\\}\"", m => (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + long.Parse(m.Groups[1].Value)).ToString());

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
