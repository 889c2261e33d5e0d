/*
 * Tests the config sync against the server's data folder without running the game. Each test
 * starts from a reset engine and a fresh temporary save folder. It builds a server over that data,
 * whose Answer method is called directly, lists the table names from the folder's JSON files and
 * initialises the ConfigFileManager singleton. Sync replays the load flow: the 20017 reply fills
 * the manager's request queue, each dequeued request is wrapped under "root" and sent as 20000,
 * and every returned config is stored. Dispose removes the save folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using MiniJson;
using UnityEngine.StandIn;
using Xunit;

public class ConfigTests : IDisposable
{
    private readonly string saveDir_ = Path.Combine(Path.GetTempPath(), "configtests-" + Guid.NewGuid().ToString("N"));
    private readonly GameServer.Server server_;
    private readonly string[] tables_;

    /// <summary>
    /// CallerFilePath gives this source file's path at compile time. Two folders up from its folder
    /// is the repository root, so the data is found wherever the tests are checked out.
    /// </summary>
    private static string DataDir([CallerFilePath] string here = "") =>
        Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "stubs", "GameServer", "data"));

    public ConfigTests()
    {
        Engine.Reset();
        Engine.SaveDirectory = saveDir_;
        server_ = new GameServer.Server(DataDir(), 0);
        // The table names are the config folder's JSON file names without extension, and the tests
        // expect every one of them to be synced.
        tables_ = Array.ConvertAll(Directory.GetFiles(Path.Combine(DataDir(), "config"), "*.json"), Path.GetFileNameWithoutExtension);
        ConfigFileManager.GetInstance().Init();
    }

    public void Dispose()
    {
        Engine.SaveDirectory = null;
        if (Directory.Exists(saveDir_)) Directory.Delete(saveDir_, true);
    }

    // What GameModuleLoadController does with the 20017 reply and the 20000 replies.
    private int Sync()
    {
        ConfigFileManager manager = ConfigFileManager.GetInstance();
        manager.HanldServerConfig(JsonUtility.ToObject(server_.Answer(20017, "")));
        // Counts the 20000 requests sent; zero would mean the 20017 reply queued nothing.
        int requests = 0;
        Queue<JsonValue> queue = manager.GetServerConfig();
        while (queue.Count > 0)
        {
            JsonValue request = new JsonValue();
            request.Add("root", queue.Dequeue());
            JsonValue configs = JsonUtility.ToObject(server_.Answer(20000, JsonUtility.ToString(request))).Get("configs");
            for (int i = 0; i < configs.GetLength(); i++) manager.UpdateConfig(configs.Get(i));
            requests++;
        }
        return requests;
    }

    [Fact]
    public void SyncLeavesEveryTableLoadableAndIndexed()
    {
        Assert.True(Sync() > 0);
        foreach (string name in tables_)
        {
            Assert.True(HTUtility.LoadJsonConfig(name).Get("root").GetLength() > 0, name);
        }
        JsonValue index = HTUtility.LoadJsonConfig(LanguageManager.CONFIG_FILE_NAME).Get("root");
        // The table named by LanguageManager.CONFIG_FILE_NAME is expected to hold one root entry
        // per table file.
        Assert.Equal(tables_.Length, index.GetLength());
    }

    [Fact]
    public void SecondSyncFetchesOnlyMissingTables()
    {
        Sync();
        // Init again, then a fresh 20017 reply: with every table stored and unchanged, nothing
        // should be queued.
        ConfigFileManager.GetInstance().Init();
        ConfigFileManager.GetInstance().HanldServerConfig(JsonUtility.ToObject(server_.Answer(20017, "")));
        Assert.Equal(0, ConfigFileManager.GetInstance().GetServerConfigConut());

        // Removing one table and refreshing the MD5 records should queue exactly one request,
        // whose configId is that table.
        HTUtility.RemoveConfig(tables_[0]);
        ConfigFileManager.GetInstance().UpdateConfigMD5();
        ConfigFileManager.GetInstance().HanldServerConfig(JsonUtility.ToObject(server_.Answer(20017, "")));
        JsonValue entry = Assert.Single(ConfigFileManager.GetInstance().GetServerConfig());
        Assert.Equal(tables_[0], entry.Get("configs").Get(0).Get("configId").GetString());
    }

    [Fact]
    public void Md5RecordDetectsChangedSaveFile()
    {
        JsonValue log = new JsonValue();
        log.Add("score", 10);
        HTUtility.WriteJsonToFile(log, "fish_test_1");
        ConfigFileManager.GetInstance().AddMd5File("fish_test_1");
        Assert.True(ConfigFileManager.GetInstance().IsEqualMd5("fish_test_1"));

        // Rewriting the file after its MD5 was recorded makes the comparison fail, and a file that
        // was never recorded never compares equal.
        log.Add("score", 99999);
        HTUtility.WriteJsonToFile(log, "fish_test_1");
        Assert.False(ConfigFileManager.GetInstance().IsEqualMd5("fish_test_1"));
        Assert.False(ConfigFileManager.GetInstance().IsEqualMd5("fish_test_2"));
    }
}
