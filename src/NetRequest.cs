/// <summary>
/// One request for the game server: command code, JSON body, target address and the wire flags.
/// </summary>
public class NetRequest
{
    /// <summary>
    /// These are bit values, so several combine into the single flags byte of the frame;
    /// NetCallable unzips an answer by the answer's own flag 1, not by FLAG_WANT_ZIP.
    /// </summary>
    public const byte FLAG_ZIP = 1;
    public const byte FLAG_WANT_ZIP = 2;
    public const byte FLAG_DEVELOP = 4;

    public short Code;
    public string Body;
    public string IP;
    public int Port;
    private bool isRequestZip_;
    private bool isResponseZip_;
    private bool isDevelop_;

    public void SetRequestZip(bool val) {
        isRequestZip_ = val;
    }

    public void SetResponseZip(bool val) {
        isResponseZip_ = val;
    }

    public void SetDevelop(bool val) {
        isDevelop_ = val;
    }

    public bool IsRequestZip() {
        return isRequestZip_;
    }

    public bool IsResponseZip() {
        return isResponseZip_;
    }

    public bool IsDevelop() {
        return isDevelop_;
    }

    /// <summary>
    /// Example: with request zip and develop set, the result is 1 | 4 = 5; with nothing set it is
    /// 0.
    /// </summary>
    public byte GetFlags() {
        byte flags = 0;
        if(isRequestZip_) flags |= FLAG_ZIP;
        if(isResponseZip_) flags |= FLAG_WANT_ZIP;
        if(isDevelop_) flags |= FLAG_DEVELOP;
        return flags;
    }
}
