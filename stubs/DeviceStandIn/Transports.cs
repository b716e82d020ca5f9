// Stand-in for the karaoke DSP device (a host these machines lack): its TCP and serial links.
using System;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceStandIn
{
    public partial class Device
    {
        /// <summary>
        /// The TCP port ServeTcp listens on (useful when it was given port 0).
        /// </summary>
        public int TcpPort { get; private set; }

        /// <summary>
        /// Listens on 127.0.0.1:<paramref name="port"/> (0 picks a free port, see TcpPort) before
        /// returning, then serves one client at a time until it disconnects and accepts the next,
        /// until <paramref name="token"/> is cancelled.
        /// </summary>
        public Task ServeTcp(int port, CancellationToken token)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            return Task.Run(async () =>
            {
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        using (System.Net.Sockets.TcpClient client = await listener.AcceptTcpClientAsync(token))
                        {
                            client.NoDelay = true;
                            Log?.WriteLine($"client {client.Client.RemoteEndPoint} connected");
                            await ServeStream(client.GetStream(), token);
                            Log?.WriteLine("client disconnected");
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
                finally
                {
                    listener.Stop();
                }
            });
        }

        /// <summary>
        /// Opens the serial device at <paramref name="path"/> (115200 8N1, e.g. one end of a socat
        /// pseudo-terminal pair) before returning, then answers what arrives on it until
        /// <paramref name="token"/> is cancelled. The task fails with IOException if the device
        /// goes away.
        /// </summary>
        public Task ServeSerial(string path, CancellationToken token)
        {
            var port = new SerialPort(path, 115200, Parity.None, 8, StopBits.One) { ReadTimeout = 200 };
            port.Open();
            ClearInput();
            return Task.Run(() =>
            {
                try
                {
                    var buffer = new byte[4096];
                    while (!token.IsCancellationRequested)
                    {
                        int count;
                        try
                        {
                            count = port.Read(buffer, 0, buffer.Length);
                        }
                        catch (TimeoutException)
                        {
                            continue;
                        }
                        catch (Exception ex) when (ex is ObjectDisposedException || ex is InvalidOperationException)
                        {
                            // The port closed itself after an error, e.g. the pty pair went away.
                            throw new IOException($"The serial device {path} closed.", ex);
                        }
                        byte[] reply = Receive(buffer, count);
                        if (reply.Length > 0)
                        {
                            port.Write(reply, 0, reply.Length);
                        }
                    }
                }
                finally
                {
                    port.Close();
                }
            });
        }

        private async Task ServeStream(Stream stream, CancellationToken token)
        {
            ClearInput();
            var buffer = new byte[4096];
            try
            {
                int count;
                while ((count = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                {
                    byte[] reply = Receive(buffer, count);
                    if (reply.Length > 0)
                    {
                        await stream.WriteAsync(reply, 0, reply.Length, token);
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
        }
    }
}
