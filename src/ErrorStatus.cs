/// <summary>
/// Holds the error status strings for server timeout and server maintenance.
/// </summary>
public class ErrorStatus
{
    public const string ON_TIMEOUT = "server_timeout";//网络超时
    public const string ON_SERVER_MAINTAIN = "server_maintain";//服务器维护中
    // 类静态创建者
    public ErrorStatus() {}
}
