// Stand-in for TouchSocket 1.x (not served here): TouchSocketConfig, ByteBlock, IPluginsManager, IContainer, written from the program's calls.
using System;

namespace TouchSocket.Core
{
    /// <summary>
    /// Settings of a client, filled by chained calls and read by TcpClient.Setup.
    /// </summary>
    public class TouchSocketConfig
    {
        /// <summary>"host:port" set by SetRemoteIPHost.</summary>
        internal string RemoteIPHost { get; set; }

        /// <summary>True once UsePlugin was called; plugins take effect only then.</summary>
        internal bool PluginsEnabled { get; private set; }

        internal PluginsManager Plugins { get; } = new PluginsManager();

        internal Container Container { get; } = new Container();

        /// <summary>
        /// Turns plugins on, so that the ones added with ConfigurePlugins are used.
        /// </summary>
        public TouchSocketConfig UsePlugin()
        {
            PluginsEnabled = true;
            return this;
        }

        /// <summary>
        /// Runs <paramref name="action"/> at once on this config's plugin manager.
        /// </summary>
        public TouchSocketConfig ConfigurePlugins(Action<IPluginsManager> action)
        {
            action?.Invoke(Plugins);
            return this;
        }

        /// <summary>
        /// Runs <paramref name="action"/> at once on this config's container.
        /// </summary>
        public TouchSocketConfig ConfigureContainer(Action<IContainer> action)
        {
            action?.Invoke(Container);
            return this;
        }
    }

    /// <summary>
    /// Holds the plugins of a client (here only the reconnection settings).
    /// </summary>
    public interface IPluginsManager
    {
    }

    /// <summary>
    /// Holds the services of a client (here only its logger).
    /// </summary>
    public interface IContainer
    {
    }

    internal sealed class PluginsManager : IPluginsManager
    {
        public bool Reconnect { get; set; }

        /// <summary>Number of attempts after a drop; negative means without end.</summary>
        public int TryCount { get; set; }

        public bool PrintLog { get; set; }

        /// <summary>Milliseconds to wait before each attempt.</summary>
        public int SleepTime { get; set; }
    }

    internal sealed class Container : IContainer
    {
        /// <summary>Where log lines go; null drops them.</summary>
        public Action<string> Logger { get; set; }
    }

    /// <summary>
    /// A chunk of received bytes: the valid data is Buffer[0 .. Len).
    /// </summary>
    public class ByteBlock
    {
        public ByteBlock(byte[] buffer, int len)
        {
            Buffer = buffer;
            Len = len;
        }

        /// <summary>The underlying array, which may be longer than the data.</summary>
        public byte[] Buffer { get; }

        /// <summary>Number of valid bytes at the start of Buffer.</summary>
        public int Len { get; }
    }

    public static class TouchSocketContainerExtensions
    {
        /// <summary>
        /// Writes the client's log lines (connects, drops, reconnection attempts) to the console.
        /// </summary>
        public static IContainer AddConsoleLogger(this IContainer container)
        {
            ((Container)container).Logger = line => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} TouchSocket: {line}");
            return container;
        }
    }
}
