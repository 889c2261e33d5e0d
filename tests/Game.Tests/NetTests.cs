/*
 * Runs network requests against a local GameServer started fresh for each test in a temporary data
 * folder, and checks how answers come back to the game. Requests go through ExecutionManager with
 * a recording Handler, or through SocketManager with callback lambdas. Results arrive only while
 * the test advances the engine with Engine.Step or Engine.Run, so every wait loops over frames
 * instead of blocking.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("Engine")]
public class NetTests : IDisposable
{
    /// <summary>
    /// Counts each kind of callback and keeps the last response, so a test can check that a result
    /// came exactly once.
    /// </summary>
    private class Handler : NetCallableHandler
    {
        public int successes, fails, finals, thread;
        public NetResponse response;
        public bool hadTaskDuringCallback;
        public void SuccessCallback(NetResponse r) { successes++; response = r; Note(); }
        public void FailCallback() { fails++; Note(); }
        public void FinalCallback() { finals++; }
        /// <summary>
        /// Records the calling thread and whether ExecutionManager still holds a task at the moment
        /// a success or fail callback runs.
        /// </summary>
        private void Note() {
            thread = Environment.CurrentManagedThreadId;
            hadTaskDuringCallback = ExecutionManager.GetInstance().HasTask();
        }
    }

    /// <summary>
    /// A unique folder per test instance, so parallel or repeated runs never share server files.
    /// </summary>
    private readonly string dataDir_ = Path.Combine(Path.GetTempPath(), "nettests-" + Guid.NewGuid().ToString("N"));
    private readonly GameServer.Server server_;

    public NetTests() {
        Engine.Reset();
        Directory.CreateDirectory(Path.Combine(dataDir_, "config"));
        File.WriteAllText(Path.Combine(dataDir_, "555.json"), "{\"greeting\":\"hello\",\"host\":\"${host}\"}");
        File.WriteAllText(Path.Combine(dataDir_, "config", "GameConfigTest.json"), "{\"root\":[{\"key\":\"k\",\"name\":\"n\"}]}");
        // Port 0 lets the server choose a free port, which tests then read from server_.Port.
        server_ = new GameServer.Server(dataDir_, 0);
        server_.Start();
    }

    public void Dispose() {
        server_.Stop();
        Directory.Delete(dataDir_, true);
    }

    private NetRequest Request(short code, string body, int port) {
        NetRequest request = new NetRequest();
        request.Code = code;
        request.Body = body;
        request.IP = "127.0.0.1";
        request.Port = port;
        return request;
    }

    /// <summary>
    /// Steps frames every 5 ms until the condition holds or 20 seconds pass; it returns quietly on
    /// timeout, leaving the following asserts to fail.
    /// </summary>
    private static void StepUntil(Func<bool> done) {
        DateTime end = DateTime.UtcNow.AddSeconds(20);
        while(!done() && DateTime.UtcNow < end) {
            Engine.Step();
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void AnswerReachesHandlerOnMainThreadFromFrameLoop() {
        Handler dropped = new Handler(), handler = new Handler();
        ExecutionManager.GetInstance().SubmitAndManage(new NetCallable(Request(555, "{}", server_.Port)), dropped);
        // Clearing here drops the first submission, so only handler may be answered; dropped must
        // stay at zero.
        ExecutionManager.GetInstance().Clear();
        ExecutionManager.GetInstance().SubmitAndManage(new NetCallable(Request(555, "{\"gpId\":\"1\"}", server_.Port)), handler);
        Assert.True(ExecutionManager.GetInstance().HasTask());
        // Without a frame step the handler stays untouched, showing delivery waits for the frame
        // loop.
        Thread.Sleep(300);
        Assert.Equal(0, handler.successes);
        StepUntil(() => handler.successes + handler.fails > 0);
        // The extra wait and step confirm that no second or late callback follows.
        Thread.Sleep(300);
        Engine.Step();
        Assert.Equal(1, handler.successes);
        Assert.Equal(0, handler.fails + handler.finals + dropped.successes + dropped.fails);
        Assert.Equal(Environment.CurrentManagedThreadId, handler.thread);
        Assert.False(handler.hadTaskDuringCallback);
        Assert.Equal(555, handler.response.Code);
        Assert.Contains("\"greeting\":\"hello\"", handler.response.Body);
        Assert.Contains("\"host\":\"127.0.0.1\"", handler.response.Body);
        Assert.Contains("\"sc\":0", handler.response.Body);
    }

    [Fact]
    public void BlockingRequestsRunInOrderAndZipBothWays() {
        Handler first = new Handler(), second = new Handler();
        NetRequest sync = Request(20000, "{\"sign\":\"x\",\"root\":{\"configs\":[{\"configId\":\"GameConfigTest\"}]}}", server_.Port);
        sync.SetRequestZip(true);
        sync.SetResponseZip(true);
        ExecutionManager.GetInstance().SubmitAndManage(new NetCallable(sync), first);
        ExecutionManager.GetInstance().SubmitAndManage(new NetCallable(Request(555, "{}", server_.Port)), second);
        StepUntil(() => first.successes > 0);
        Assert.Equal(0, second.successes);
        StepUntil(() => second.successes > 0);
        Assert.Equal(1, first.successes);
        // While the first blocking request is answered, the second is still queued, so HasTask is
        // true; for the last one it is false.
        Assert.True(first.hadTaskDuringCallback);
        Assert.False(second.hadTaskDuringCallback);
        Assert.Contains("\"content\":{\"root\":[{\"key\":\"k\",\"name\":\"n\"}]}", first.response.Body);
    }

    [Fact]
    public void RefusedConnectionReachesNetErrorHandlerOnce() {
        GameObject managers = (GameObject)GameObject.Instantiate(Resources.Load("NetTestManagers"));
        // Fetches each manager component from the instantiated prefab before sending.
        foreach(System.Type type in new[] { typeof(SocketManager), typeof(UIManager), typeof(MessageManager), typeof(ChatManager),
                typeof(MainTaskManager), typeof(DailyTaskManager), typeof(RedTipManager), typeof(LanguageManager) }) {
            managers.GetComponent(type);
        }
        // Binding to port 0 and stopping at once yields a port with nothing listening, so the
        // connection fails.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        int successes = 0, fails = 0, sc = 0;
        SocketNetCommand command = new SocketNetCommand(300, json => successes++, json => { fails++; sc = json.Get("sc").GetInt(); });
        command.SetIsBlock(false);
        command.SetHost("127.0.0.1");
        command.SetPort(port);
        SocketManager.GetInstance().SendWithoutFilter(command);
        StepUntil(() => fails > 0);
        // Waiting and running one more second shows the fail callback fires only once.
        Thread.Sleep(300);
        Engine.Run(1f);
        Assert.Equal(1, fails);
        Assert.Equal(0, successes);
        Assert.Equal(-2000, sc);
    }
}
