/*
 * Tests the JSON values and the event center on their own, with no engine. The first test builds a
 * nested object holding an escaped string, an int, a float, a bool, a long and a mixed array. It
 * writes the object, reads it back and expects the same text, key order and values, and it expects
 * a truncated text to read as null. The second test covers missing keys and numbers held in
 * strings, and the third covers adding, broadcasting and removing listeners by event name and
 * argument type.
 */
using MiniJson;
using Xunit;

public class InfraTests
{
    [Fact]
    public void JsonWrittenIsReadBackWithNestedValuesInOrder()
    {
        JsonValue ship = new JsonValue();
        ship.Add("name", "Dawn \"Star\"\n");
        ship.Add("level", 12);
        ship.Add("speed", 1.25f);
        ship.Add("sunk", false);
        JsonValue cabins = JsonValue.Array();
        JsonValue cabin = new JsonValue();
        // 3000000000 is above int.MaxValue, so this checks that a long survives the round trip.
        cabin.Add("id", 3000000000L);
        cabins.Add(cabin);
        cabins.Add("spare");
        ship.Add("cabins", cabins);

        string text = JsonUtility.ToString(ship);
        JsonValue back = JsonUtility.ToObject(text);

        Assert.Equal(text, JsonUtility.ToString(back));
        Assert.Equal(new[] { "name", "level", "speed", "sunk", "cabins" }, back.GetKeys());
        Assert.Equal("Dawn \"Star\"\n", back.Get("name").GetString());
        Assert.Equal(1.25f, back.Get("speed").GetFloat());
        Assert.Equal(3000000000L, back.Get("cabins").Get(0).Get("id").GetLong());
        Assert.Equal("spare", back["cabins"][1].GetString());
        Assert.Null(JsonUtility.ToObject("{\"a\":"));
    }

    [Fact]
    public void MissingKeysReadAsNullAndNumbersInStringsAsNumbers()
    {
        JsonValue json = JsonUtility.ToObject("{\"sc\":\"-2000\",\"rate\":\"0.5\",\"open\":\"true\",\"tc\":null}");

        // Get on a missing key, even when chained, returns a value that reports null rather than a
        // null reference, and each getter on it gives its zero value.
        JsonValue missing = json.Get("profile").Get("coin");
        Assert.NotNull(missing);
        Assert.True(missing.IsNull());
        Assert.Equal(0, missing.GetInt());
        Assert.Equal(string.Empty, missing.GetString());
        Assert.False(missing.GetBoolean());
        Assert.Equal(0, missing.GetLength());
        Assert.True(json.Get("tc").IsNull());
        Assert.Equal(-2000, json.Get("sc").GetInt());
        Assert.Equal(0.5, json.Get("rate").GetDouble());
        Assert.True(json.Get("open").GetBoolean());
        // tc is present but null, so the default 7 comes back; sc is the string -2000, read as a
        // number.
        Assert.Equal(7, JsonUtility.GetInt(json, "tc", 7));
        Assert.Equal(-2000L, JsonUtility.GetLong(json, "sc", 7));
    }

    [Fact]
    public void ListenersAreCalledByEventNameUntilRemoved()
    {
        EventNotificationCenter center = EventNotificationCenter.GetInstance();
        int sum = 0, plain = 0;
        EventNotificationCenter.Callback<int> add = n => sum += n;
        EventNotificationCenter.Callback bump = () => plain++;
        center.AddListener<int>("infra_test_event", add);
        center.AddListener("infra_test_event", bump);

        center.Broadcast<int>("infra_test_event", 5);
        center.Broadcast("infra_test_event");
        center.Broadcast<int>("infra_other_event", 100);
        center.RemoveListener<int>("infra_test_event", add);
        center.Broadcast<int>("infra_test_event", 5);
        center.RemoveListener("infra_test_event", bump);
        center.Broadcast("infra_test_event");

        // Only the first int broadcast reaches add, giving 5. The other event's 100 and the
        // broadcast after removal do not, and bump counts only the one plain broadcast, so typed
        // and plain listeners of one name are kept apart.
        Assert.Equal(5, sum);
        Assert.Equal(1, plain);
    }
}
