/*
 * Tests for GameServer.Server: each test writes JSON answer files named by request code into a
 * fresh temporary directory, builds a server over that directory and checks the parsed answers.
 * The first test covers placeholder filling and counts of repeated asks. The second covers account
 * creation and whether it survives a server rebuilt on the same save path.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

// The stand-in server's rules that the jobs rest on: answers about the asked item, and new accounts.
public class ServerTests : IDisposable
{
    /// <summary>
    /// A new GUID per test class instance keeps each test's files apart.
    /// </summary>
    private readonly string dir_ = Path.Combine(Path.GetTempPath(), "servertests-" + Guid.NewGuid().ToString("N"));

    public ServerTests()
    {
        Directory.CreateDirectory(dir_);
        // The placeholders are filled from the request fields, so the assertions below check the
        // filled values.
        File.WriteAllText(Path.Combine(dir_, "555.json"),
            "{\"icon\":\"${icon}\",\"text\":\"icon ${icon}\",\"name\":{\"${id}\":{\"2\":\"second\",\"*\":\"other\"}}," +
            "\"level\":\"${#id+1}\",\"cost\":\"${#id+1*100}\",\"exp\":\"${count*100}\",\"map\":\"${battle.map}\",\"lastId\":\"${@555.id.last}\"}");
        File.WriteAllText(Path.Combine(dir_, "450.json"), "{\"uid\":\"10001\"}");
        File.WriteAllText(Path.Combine(dir_, "20004.json"), "{\"exist\":1,\"gameProfile\":{\"gpId\":\"10001\",\"name\":\"Flint\"}}");
        File.WriteAllText(Path.Combine(dir_, "20005.json"), "{\"exist\":1,\"gameProfile\":{\"gpId\":\"${loginId}\",\"name\":\"${name}\"}}");
    }

    /// <summary>
    /// Recursive delete also removes the save subdirectory the second test creates.
    /// </summary>
    public void Dispose() => Directory.Delete(dir_, true);

    /// <summary>
    /// For codes 20000 and up, the fields are sent wrapped under a root key; lower codes get them
    /// bare.
    /// </summary>
    private static JsonNode Ask(GameServer.Server server, short code, string fields) =>
        JsonNode.Parse(server.Answer(code, code >= 20000 ? "{\"root\":" + fields + "}" : fields));

    [Fact]
    public void AnswersTakeTheAskedItemAndCountItsAsks()
    {
        GameServer.Server server = new GameServer.Server(dir_, 0);
        JsonNode first = Ask(server, 555, "{\"icon\":5,\"id\":2,\"count\":3,\"battle\":{\"map\":1502}}");
        Assert.Equal(5, (int)first["icon"]);
        Assert.Equal("icon 5", (string)first["text"]);
        Assert.Equal("second", (string)first["name"]);
        // The first ask with id 2 gives level 2 and cost 200; the next ask with the same id gives
        // 3 and 300.
        Assert.Equal(2, (int)first["level"]);
        Assert.Equal(200, (int)first["cost"]);
        Assert.Equal(300, (int)first["exp"]);
        Assert.Equal(1502, (int)first["map"]);
        // The answer should carry a d field that no template holds.
        Assert.NotNull(first["d"]);
        JsonNode again = Ask(server, 555, "{\"id\":2}");
        Assert.Equal(3, (int)again["level"]);
        Assert.Equal(300, (int)again["cost"]);
        JsonNode other = Ask(server, 555, "{\"id\":1}");
        Assert.Equal("other", (string)other["name"]);
        // Id 1 has its own count, so its first ask gives level 2 again.
        Assert.Equal(2, (int)other["level"]);
        Assert.Equal(2, (int)Ask(server, 555, "{\"id\":2}")["lastId"]);
    }

    [Fact]
    public void QuickPlayOnASignedInDeviceIsANewAccountThatKeepsThePlayerItCreates()
    {
        string save = Path.Combine(dir_, "save");
        GameServer.Server server = new GameServer.Server(dir_, 0, save);
        const string quick = "{\"account\":\"quick_A\",\"accountType\":1,\"mac\":\"A\"}";
        // The first quick play on device A gets the file's uid; the second must get a different
        // one.
        Assert.Equal("10001", (string)Ask(server, 450, quick)["uid"]);
        string guest = (string)Ask(server, 450, quick)["uid"];
        Assert.NotEqual("10001", guest);
        // The new guest has no profile until 20005 creates one.
        Assert.Equal(0, (int)Ask(server, 20004, "{\"loginId\":\"" + guest + "\"}")["exist"]);
        Assert.Equal("Flint", (string)Ask(server, 20004, "{\"loginId\":\"10001\"}")["gameProfile"]["name"]);
        Ask(server, 20005, "{\"loginId\":\"" + guest + "\",\"name\":\"Bonny\"}");

        // A fresh server on the same save path must still know the guest's profile.
        server = new GameServer.Server(dir_, 0, save);
        Assert.Equal("Bonny", (string)Ask(server, 20004, "{\"loginId\":\"" + guest + "\"}")["gameProfile"]["name"]);
        Assert.Equal("Bonny", (string)Ask(server, 20004, "{\"gpId\":\"" + guest + "\"}")["gameProfile"]["name"]);
        Assert.Equal("Flint", (string)Ask(server, 20004, "{\"gpId\":\"10001\"}")["gameProfile"]["name"]);
        // A different account type on the same device maps back to the file's uid.
        Assert.Equal("10001", (string)Ask(server, 450, "{\"account\":\"fb\",\"accountType\":3,\"mac\":\"A\"}")["uid"]);
    }
}
