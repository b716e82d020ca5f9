// Stand-in for TouchSocket 1.x (not served here): TcpClient and its event types, written from the program's calls, over System.Net.Sockets.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Sockets
{
    /// <summary>Any TCP client, as seen by the Disconnected event.</summary>
    public interface ITcpClientBase
    {
    }

    /// <summary>A TCP client that connects itself; what ConnectAsync hands back.</summary>
    public interface ITcpClient : ITcpClientBase
    {
    }

    /// <summary>Parsed request data; this stand-in passes null, as no adapter parses the stream.</summary>
    public interface IRequestInfo
    {
    }

    public delegate void DisconnectEventHandler<TClient>(TClient client, DisconnectEventArgs e);

    public delegate void ReceivedEventHandler<TClient>(TClient client, ByteBlock byteBlock, IRequestInfo requestInfo);

    /// <summary>
    /// Why a connection ended.
    /// </summary>
    public class DisconnectEventArgs : EventArgs
    {
        public DisconnectEventArgs(bool manual, string message)
        {
            Manual = manual;
            Message = message;
        }

        /// <summary>True when this side closed the connection.</summary>
        public bool Manual { get; }

        public string Message { get; }
    }

    /// <summary>
    /// A TCP client: Setup, then ConnectAsync. A background task reads the socket and raises
    /// Received for each chunk; when the peer closes or the socket fails it raises Disconnected
    /// and, if the reconnection plugin is on, connects again. Close() ends everything without
    /// raising Disconnected.
    /// </summary>
    public class TcpClient : ITcpClient
    {
        private readonly object sync = new object();
        private readonly object sendSync = new object();
        private TouchSocketConfig config;
        private Socket socket;
        private int connectTimeout = 5000;
        private volatile bool closed;
        private CancellationTokenSource lifetime;

        /// <summary>Raised once per connection the peer or the network ended.</summary>
        public DisconnectEventHandler<ITcpClientBase> Disconnected { get; set; }

        /// <summary>Raised on the receive task for each chunk read.</summary>
        public ReceivedEventHandler<TcpClient> Received { get; set; }

        /// <summary>
        /// Keeps <paramref name="config"/> for the next ConnectAsync.
        /// </summary>
        public TcpClient Setup(TouchSocketConfig config)
        {
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            return this;
        }

        /// <summary>
        /// Connects to the config's remote host. Throws SocketException when the connection is
        /// refused or not made within <paramref name="timeout"/> ms.
        /// </summary>
        public async Task<ITcpClient> ConnectAsync(int timeout = 5000)
        {
            if (config == null || string.IsNullOrEmpty(config.RemoteIPHost))
            {
                throw new InvalidOperationException("Call Setup with a remote IP host first.");
            }
            CancellationTokenSource cts;
            lock (sync)
            {
                lifetime?.Cancel();
                lifetime = new CancellationTokenSource();
                cts = lifetime;
                closed = false;
                connectTimeout = timeout;
            }
            await ConnectSocketAsync(cts.Token);
            return this;
        }

        /// <summary>
        /// Sends all of <paramref name="buffer"/>. Throws InvalidOperationException when not
        /// connected, SocketException when the socket fails.
        /// </summary>
        public void Send(byte[] buffer)
        {
            Socket s = socket;
            if (s == null)
            {
                throw new InvalidOperationException("The client is not connected.");
            }
            try
            {
                lock (sendSync)
                {
                    int sent = 0;
                    while (sent < buffer.Length)
                    {
                        sent += s.Send(buffer, sent, buffer.Length - sent, SocketFlags.None);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                throw new InvalidOperationException("The client is not connected.");
            }
        }

        /// <summary>
        /// Closes the connection and stops any reconnection. Disconnected is not raised.
        /// </summary>
        public void Close()
        {
            Socket s;
            lock (sync)
            {
                closed = true;
                lifetime?.Cancel();
                s = socket;
                socket = null;
            }
            if (s != null)
            {
                Log("closed");
                Shut(s);
            }
        }

        private async Task ConnectSocketAsync(CancellationToken token)
        {
            EndPoint endPoint = ParseHost(config.RemoteIPHost);
            var s = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            using (var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                timeoutCts.CancelAfter(connectTimeout);
                try
                {
                    await s.ConnectAsync(endPoint, timeoutCts.Token);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    s.Dispose();
                    throw new SocketException((int)SocketError.TimedOut);
                }
                catch
                {
                    s.Dispose();
                    throw;
                }
            }
            lock (sync)
            {
                if (token.IsCancellationRequested)
                {
                    // Close() ran while connecting.
                    Shut(s);
                    return;
                }
                socket = s;
            }
            Log($"connected to {config.RemoteIPHost}");
            _ = Task.Run(() => ReceiveLoop(s));
        }

        private async Task ReceiveLoop(Socket s)
        {
            byte[] buffer = new byte[4096];
            string reason;
            try
            {
                while (true)
                {
                    int n = await s.ReceiveAsync(new ArraySegment<byte>(buffer), SocketFlags.None);
                    if (n == 0)
                    {
                        reason = "the peer closed the connection";
                        break;
                    }
                    try
                    {
                        Received?.Invoke(this, new ByteBlock(buffer, n), null);
                    }
                    catch (Exception ex)
                    {
                        Log($"a Received handler threw: {ex.Message}");
                    }
                }
            }
            catch (SocketException ex)
            {
                reason = ex.Message;
            }
            catch (ObjectDisposedException)
            {
                reason = "the socket was closed";
            }
            OnBroken(s, reason);
        }

        /// <summary>
        /// Ends a connection this side did not close: raises Disconnected, then reconnects if the
        /// plugin asks for it.
        /// </summary>
        private void OnBroken(Socket s, string reason)
        {
            CancellationToken token;
            lock (sync)
            {
                if (socket != s)
                {
                    // Closed by Close(), or already replaced.
                    return;
                }
                socket = null;
                token = lifetime.Token;
            }
            Shut(s);
            Log($"disconnected: {reason}");
            try
            {
                Disconnected?.Invoke(this, new DisconnectEventArgs(false, reason));
            }
            catch (Exception ex)
            {
                Log($"a Disconnected handler threw: {ex.Message}");
            }
            if (config.PluginsEnabled && config.Plugins.Reconnect && !closed)
            {
                _ = Task.Run(() => ReconnectLoop(token));
            }
        }

        private async Task ReconnectLoop(CancellationToken token)
        {
            PluginsManager plugins = config.Plugins;
            for (int attempt = 1; plugins.TryCount < 0 || attempt <= plugins.TryCount; attempt++)
            {
                try
                {
                    await Task.Delay(Math.Max(0, plugins.SleepTime), token);
                    await ConnectSocketAsync(token);
                    return;
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    if (plugins.PrintLog)
                    {
                        Log($"reconnection attempt {attempt} failed: {ex.Message}");
                    }
                }
            }
        }

        private static EndPoint ParseHost(string host)
        {
            int colon = host.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(host.Substring(colon + 1), out int port))
            {
                throw new FormatException($"Expected \"ip:port\", got \"{host}\".");
            }
            string address = host.Substring(0, colon).Trim('[', ']');
            if (IPAddress.TryParse(address, out IPAddress ip))
            {
                return new IPEndPoint(ip, port);
            }
            return new DnsEndPoint(address, port);
        }

        private static void Shut(Socket s)
        {
            try
            {
                s.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            s.Dispose();
        }

        private void Log(string line)
        {
            config?.Container.Logger?.Invoke(line);
        }
    }

    public static class TouchSocketConfigExtensions
    {
        /// <summary>
        /// Sets the server to connect to, as "ip:port".
        /// </summary>
        public static TouchSocketConfig SetRemoteIPHost(this TouchSocketConfig config, string host)
        {
            config.RemoteIPHost = host;
            return config;
        }

        /// <summary>
        /// After a connection the peer or the network ended, connects again: up to
        /// <paramref name="tryCount"/> attempts (-1: until it succeeds or Close() is called),
        /// <paramref name="sleepTime"/> ms before each, logging failures if
        /// <paramref name="printLog"/>. Not used after Close().
        /// </summary>
        public static IPluginsManager UseReconnection(this IPluginsManager manager, int tryCount = -1, bool printLog = true, int sleepTime = 1000)
        {
            var plugins = (PluginsManager)manager;
            plugins.Reconnect = true;
            plugins.TryCount = tryCount;
            plugins.PrintLog = printLog;
            plugins.SleepTime = sleepTime;
            return manager;
        }
    }
}
