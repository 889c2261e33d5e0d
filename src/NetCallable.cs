/*
 * Sends one request over a new TCP connection and returns the decoded answer. CallAsync connects
 * and encodes the body as UTF-8, gzipping it when the request asks. It writes one frame through
 * WriteFrame, reads the 7-byte answer header, then reads exactly the body length that header
 * gives. It unzips the answer when the answer's own flag 1 is set. One ten-second token covers the
 * connect, the write and both reads together, and the client is disposed when the call ends, so
 * every call opens its own connection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Sends one request over its own TCP connection and reads the answer. Frames are big-endian:
/// request [int16 code][byte flags: 1 body zipped, 2 answer zipped, 4 develop][int32 length][body],
/// answer [int16 code][byte flags: 1 body zipped][int32 length][body]; zip is gzip.
/// </summary>
public class NetCallable
{
    public const int TIMEOUT_MS = 10000;
    private NetRequest request_;

    public NetCallable(NetRequest request) {
        request_ = request;
    }

    public NetRequest GetRequest() {
        return request_;
    }

    /// <summary>
    /// Throws on a refused connection, a timeout or a broken frame.
    /// </summary>
    public async System.Threading.Tasks.Task<NetResponse> CallAsync() {
        Stopwatch watch = Stopwatch.StartNew();
        // The timer starts here, so the 10000 ms budget is shared by every step rather than given
        // to each; on expiry the pending await throws OperationCanceledException.
        using(CancellationTokenSource cts = new CancellationTokenSource(TIMEOUT_MS))
        using(TcpClient client = new TcpClient()) {
            await client.ConnectAsync(request_.IP, request_.Port, cts.Token);
            NetworkStream stream = client.GetStream();
            // A null body is sent as an empty one, giving a frame of only the 7 header bytes when
            // it is not zipped.
            byte[] content = Encoding.UTF8.GetBytes(request_.Body ?? string.Empty);
            if(request_.IsRequestZip()) {
                content = Zip(content);
            }
            await WriteFrame(stream, request_.Code, request_.GetFlags(), content, cts.Token);
            NetResponse response = new NetResponse();
            byte[] header = new byte[7];
            await stream.ReadExactlyAsync(header, cts.Token);
            // Example: header bytes 0x52 0x6C give 21100, and 0xFF 0xFF cast to short give -1.
            response.Code = (short)((header[0] << 8) | header[1]);
            int length = (header[3] << 24) | (header[4] << 16) | (header[5] << 8) | header[6];
            // Only a first length byte of 0x80 or more makes the value negative; for example 0x80
            // 00 00 00 gives int.MinValue.
            if(length < 0) {
                throw new IOException("bad frame length " + length);
            }
            byte[] body = new byte[length];
            await stream.ReadExactlyAsync(body, cts.Token);
            if((header[2] & NetRequest.FLAG_ZIP) != 0) {
                body = Unzip(body);
            }
            response.Body = Encoding.UTF8.GetString(body);
            // The span includes connecting and writing, so it measures the whole call and not just
            // the server's time.
            response.SpanTime = (int)watch.ElapsedMilliseconds;
            return response;
        }
    }

    private static async System.Threading.Tasks.Task WriteFrame(Stream stream, short code, byte flags, byte[] body, CancellationToken token) {
        // Header and body share one buffer so that one write sends the whole frame; a 300-byte
        // body gives length bytes 00 00 01 2C.
        byte[] frame = new byte[7 + body.Length];
        frame[0] = (byte)(code >> 8);
        frame[1] = (byte)code;
        frame[2] = flags;
        frame[3] = (byte)(body.Length >> 24);
        frame[4] = (byte)(body.Length >> 16);
        frame[5] = (byte)(body.Length >> 8);
        frame[6] = (byte)body.Length;
        Buffer.BlockCopy(body, 0, frame, 7, body.Length);
        await stream.WriteAsync(frame, token);
        await stream.FlushAsync(token);
    }

    private static byte[] Zip(byte[] data) {
        MemoryStream output = new MemoryStream();
        // The gzip stream must be disposed before ToArray so that its trailer is written; ToArray
        // still works after the gzip stream has closed the MemoryStream.
        using(GZipStream gzip = new GZipStream(output, CompressionMode.Compress)) {
            gzip.Write(data, 0, data.Length);
        }
        return output.ToArray();
    }

    private static byte[] Unzip(byte[] data) {
        MemoryStream output = new MemoryStream();
        using(GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress)) {
            gzip.CopyTo(output);
        }
        return output.ToArray();
    }
}
