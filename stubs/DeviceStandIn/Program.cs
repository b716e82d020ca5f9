// Stand-in for the karaoke DSP device (a host these machines lack): command line.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceStandIn
{
    public static class Program
    {
        private const string Usage = "usage: DeviceStandIn tcp <port> [-v]\n       DeviceStandIn serial <device path> [-v]";

        /// <summary>
        /// <c>tcp &lt;port&gt;</c> or <c>serial &lt;path&gt;</c>; <c>-v</c> prints one line per frame.
        /// Runs until Ctrl+C or SIGTERM.
        /// </summary>
        public static int Main(string[] args)
        {
            bool verbose = args.Contains("-v");
            string[] rest = args.Where(a => a != "-v").ToArray();
            if (rest.Length != 2 || (rest[0] != "tcp" && rest[0] != "serial"))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var device = new Device { Log = verbose ? Console.Out : null };
            var stop = new CancellationTokenSource();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Cancel();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Cancel();
            try
            {
                Task serving;
                if (rest[0] == "tcp")
                {
                    if (!int.TryParse(rest[1], out int port) || port < 0 || port > 65535)
                    {
                        Console.Error.WriteLine(Usage);
                        return 2;
                    }
                    serving = device.ServeTcp(port, stop.Token);
                    Console.WriteLine($"DeviceStandIn listening on 127.0.0.1:{device.TcpPort}");
                }
                else
                {
                    serving = device.ServeSerial(rest[1], stop.Token);
                    Console.WriteLine($"DeviceStandIn serving {rest[1]}");
                }
                serving.GetAwaiter().GetResult();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SocketException)
            {
                // Port in use, no such serial device, or the serial device went away.
                Console.Error.WriteLine($"DeviceStandIn: {ex.Message}");
                return 1;
            }
            return 0;
        }
    }
}
