/// <summary>
/// Request with a command code and JSON fields; SetField replaces all fields added so far.
/// </summary>
public class NetCommand {
    protected short code_;
    protected MiniJson.JsonValue fieldMap_ = new MiniJson.JsonValue();

    public void SetField(MiniJson.JsonValue fields) {
        fieldMap_ = fields;
    }

    public void AddField(string key, int value) {
        fieldMap_.Add(key, value);
    }

    public void AddField(string key, long value) {
        fieldMap_.Add(key, value);
    }

    public void AddField(string key, string value) {
        fieldMap_.Add(key, value);
    }

    public void AddField(string key, MiniJson.JsonValue value) {
        fieldMap_.Add(key, value);
    }

    public short GetCommandCode() {
        return code_;
    }
}
