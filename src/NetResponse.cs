/// <summary>
/// The server's answer: the command code it answers (-1 = maintenance), the JSON body (already
/// unzipped) and the round trip in milliseconds.
/// </summary>
public class NetResponse
{
    public short Code;
    public string Body;
    public int SpanTime;
}
