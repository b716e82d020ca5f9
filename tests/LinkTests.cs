/*
 * Runs the program's serial and USB links against a Device. socat creates two linked
 * pseudo-terminals in a temporary folder. The Device serves one end and SerialPortCommunication
 * opens the other. Packets and time-outs that the link raises as events go into blocking
 * collections, and each test waits on those for up to ten seconds. xUnit builds a new instance for
 * each test, so every test gets its own socat pair. Dispose stops the device, kills socat and
 * deletes the folder.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using DeviceStandIn;

namespace BlankApp.Tests;

/// <summary>
/// The program's device links against the device stand-in: the serial link over a socat
/// pseudo-terminal pair, and the USB link with no device present.
/// </summary>
public sealed class LinkTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory("link").FullName;
    private readonly Process socat;
    private readonly CancellationTokenSource deviceStop = new();
    private readonly Device device = new();
    private readonly string devicePath;
    private Task serving;
    private readonly SerialPortCommunication link;
    private readonly BlockingCollection<byte[]> packets = new();
    private readonly BlockingCollection<TimeOutEventArgs> timeOuts = new();

    public LinkTests()
    {
        // Makes code-page encodings available to Encoding.GetEncoding, since .NET does not include
        // them by default.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        devicePath = Path.Combine(folder, "device");
        string programPath = Path.Combine(folder, "program");
        socat = Process.Start("socat", $"pty,raw,echo=0,link={devicePath} pty,raw,echo=0,link={programPath}");
        // Waits up to 100 × 50 ms, which is 5 s, for socat to create both links. If they never
        // appear the loop just ends, and the link is then built on a missing path.
        for (int i = 0; i < 100 && !(File.Exists(devicePath) && File.Exists(programPath)); i++)
        {
            Thread.Sleep(50);
        }
        link = new SerialPortCommunication(programPath);
        // The events can fire on other threads. Queuing them lets the test thread block until one
        // arrives.
        link.DataHandleEventHandler += (sender, e) => packets.Add(e.Packet);
        link.TimeOutEventHandler += (sender, e) => timeOuts.Add(e);
    }

    public void Dispose()
    {
        // Cancels the device loop before socat is killed and the pseudo-terminals disappear.
        deviceStop.Cancel();
        socat.Kill();
        socat.WaitForExit();
        Directory.Delete(folder, true);
    }

    private byte[] NextPacket()
    {
        Assert.True(packets.TryTake(out var packet, TimeSpan.FromSeconds(10)), "no reply from the device");
        return packet;
    }

    private byte[] ReadBlock(AudioChannels channel, ushort wordOffset)
    {
        // A read request sent to DeviceSettings, carrying the channel as a byte and the word
        // offset to start from.
        link.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, new ushort[] { (byte)channel, wordOffset }, ReadWriteEnums.ReadCtl);
        return NextPacket();
    }

    [Fact]
    public void SerialLinkConnectsReadsAndWritesBack()
    {
        serving = device.ServeSerial(devicePath, deviceStop.Token);
        link.Connect();

        // Handshake, status write and the first read of MusicLeft, as the link sends them on connect.
        byte[] first = NextPacket();
        Assert.True(link.IsOnline);
        // Three header bytes come first, then 50 data bytes that must equal the start of the
        // device's channel 0.
        Assert.Equal(new byte[] { 0xB0, 0x00, 0x00 }, first.Take(3));
        Assert.Equal(device.GetChannel(0x00).Take(50), first.Skip(3));

        // Pitch shift (MusicLeft register 3) written, then read back in the first block.
        link.SendCommand(AudioChannels.MusicLeft, MusicLeftParameterId.PitchShift, new ushort[] { 9 }, ReadWriteEnums.WriteCtl);
        byte[] again = ReadBlock(AudioChannels.MusicLeft, 0);
        // Register 3 sits after the 3 header bytes and three 2-byte words, at packet index 9. The
        // value 9 is stored low byte first, so it reads back as 9, 0.
        Assert.Equal(new byte[] { 9, 0 }, again.Skip(3 + 6).Take(2));
        Assert.True(timeOuts.Count == 0);
        link.Close();
    }

    [Fact]
    public async Task SerialLinkReportsTimeOutWhenTheDeviceStopsAnswering()
    {
        serving = device.ServeSerial(devicePath, deviceStop.Token);
        link.Connect();
        // Waits for the connect packet so the link is online before the device goes silent.
        NextPacket();
        deviceStop.Cancel();
        // Awaiting makes sure the device has stopped serving before the read is sent.
        await serving;

        link.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, new ushort[] { 0, 0 }, ReadWriteEnums.ReadCtl);

        Assert.True(timeOuts.TryTake(out var timeOut, TimeSpan.FromSeconds(10)), "no time-out");
        Assert.Equal(CommunicationType.SerialPort, timeOut.Type);
        // The time-out reports online, because the link had connected before the device stopped
        // answering.
        Assert.True(timeOut.IsOnline);
    }

    [Fact]
    public void DeviceFailingTheHandshakeIsNotTakenAndTheSearchMovesOn()
    {
        // Opens the device end directly instead of through Device, so the test controls the exact
        // handshake reply.
        using var port = new System.IO.Ports.SerialPort(devicePath, 115200);
        port.Open();
        // Answers the handshake with the right key but none of the runs the link checks for.
        var reply = new List<byte> { 0xF5, 0xC0, 0, 0xB0, 0x54, 0x00 };
        reply.AddRange(new byte[48]);
        // The length byte counts from index 3 up to and including the checksum added next. Here
        // that is 54 + 1 − 3 = 52.
        reply[2] = (byte)(reply.Count + 1 - 3);
        // The checksum is the byte sum from index 3 onward plus 0xF5, truncated to one byte by the
        // cast.
        reply.Add((byte)(reply.Skip(3).Sum(b => b) + 0xF5));
        // Every chunk that arrives gets the same reply, so every handshake attempt fails the same
        // way.
        port.DataReceived += (sender, e) =>
        {
            port.ReadExisting();
            port.Write(reply.ToArray(), 0, reply.Count);
        };

        link.Connect();

        Assert.True(timeOuts.TryTake(out var timeOut, TimeSpan.FromSeconds(10)), "no time-out");
        Assert.Equal(CommunicationType.SerialPort, timeOut.Type);
        // The link never went online and raised no packet, because the reply failed its checks.
        Assert.False(timeOut.IsOnline);
        Assert.Empty(packets);
    }

    [Fact]
    public void UsbLinkWithNoDeviceReportsTimeOutSoTheSearchMovesOn()
    {
        var usb = new UsbHidCommunication();
        var usbTimeOuts = new List<TimeOutEventArgs>();
        usb.TimeOutEventHandler += (sender, e) => usbTimeOuts.Add(e);

        usb.Connect();

        // The list is read straight after Connect with no wait, so exactly one time-out must have
        // been raised by the time Connect returned.
        var timeOut = Assert.Single(usbTimeOuts);
        Assert.Equal(CommunicationType.Usb, timeOut.Type);
        Assert.False(timeOut.IsOnline);
        // A link that never opened closes without error.
        usb.Close();
    }
}
