// Stand-in for the karaoke DSP device (a host these machines lack): its frame protocol, written from the program's Link and DataHandler code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// The device's side of the link. Bytes go in through Receive, which cuts them into frames
    /// <c>F5 C0 LL RW MM RR data CS</c> (they may arrive split or joined) and returns the answers:
    /// the 0x54 handshake reply, <c>EE CC</c> for the status write, <c>EE BB</c> for other writes,
    /// and framed replies for reads, served from the device's own channel memory and register
    /// table, which writes update.
    /// </summary>
    public partial class Device
    {
        private const byte StartFlag = 0xF5;
        private const byte Identity = 0xC0;
        private const byte WriteCtl = 0xB7;
        private const byte ReadCtl = 0xB0;
        private const byte DeviceSettings = 0x1E;
        private const byte VolumeIndicator = 0x30;

        // Registers of module 0x1E (SystemEnums) that are more than a stored value.
        private const byte RegDeviceModeName = 0x00;
        private const byte RegSaveDeviceMode = 0x01;
        private const byte RegDownPCDataToDevice = 0x0F;
        private const byte RegLoadDeviceDataToPC = 0x10;
        private const byte RegHideDeviceModeName = 0x20;
        private const byte RegHideSaveDeviceMode = 0x21;
        private const byte RegDeviceStatus = 0x30;
        private const byte RegFactoryReset = 0x31;

        private const byte HandshakeMark = 0x54;
        private const int ModeCount = 16;
        private const int ModeNameLength = 20;
        private const int MaxReadPayload = 50;

        private static readonly byte[] AckCC = { 0xEE, 0xCC };
        private static readonly byte[] AckBB = { 0xEE, 0xBB };

        private readonly object sync = new object();
        private readonly List<byte> input = new List<byte>();
        private readonly Random random = new Random();
        private Dictionary<byte, byte[]> memory;
        private Dictionary<byte, byte[]> registers;
        private byte[][] modeNames;
        private byte[][] hiddenModeNames;

        public Device()
        {
            LoadDefaults();
        }

        /// <summary>
        /// When set, one line per frame received and its answer is written here.
        /// </summary>
        public TextWriter Log { get; set; }

        /// <summary>
        /// Feeds received bytes in and returns the answers to every frame they complete (empty
        /// when none is complete yet or a frame needs no answer).
        /// </summary>
        public byte[] Receive(byte[] data, int count)
        {
            lock (sync)
            {
                input.AddRange(data.Take(count));
                var replies = new List<byte>();
                byte[] frame;
                while ((frame = NextFrame()) != null)
                {
                    byte[] reply = Answer(frame);
                    Log?.WriteLine($"rx {Hex(frame)}  =>  {(reply == null ? "(no answer)" : Hex(reply))}");
                    if (reply != null)
                    {
                        replies.AddRange(reply);
                    }
                }
                return replies.ToArray();
            }
        }

        /// <summary>
        /// Feeds all of <paramref name="data"/> in; see Receive(byte[], int).
        /// </summary>
        public byte[] Receive(byte[] data)
        {
            return Receive(data, data.Length);
        }

        /// <summary>
        /// A copy of a channel's memory, or null if the device has no such channel.
        /// </summary>
        public byte[] GetChannel(byte channel)
        {
            lock (sync)
            {
                return memory.TryGetValue(channel, out byte[] bytes) ? (byte[])bytes.Clone() : null;
            }
        }

        /// <summary>
        /// Drops bytes of an unfinished frame, e.g. when a new client connects.
        /// </summary>
        private void ClearInput()
        {
            lock (sync)
            {
                input.Clear();
            }
        }

        /// <summary>
        /// Cuts the next whole frame with a good checksum out of the input, skipping noise and
        /// bad frames; null when none is complete.
        /// </summary>
        private byte[] NextFrame()
        {
            while (true)
            {
                int start = -1;
                for (int i = 0; i + 1 < input.Count; i++)
                {
                    if (input[i] == StartFlag && input[i + 1] == Identity)
                    {
                        start = i;
                        break;
                    }
                }
                if (start < 0)
                {
                    // Keep a trailing F5: its C0 may be on the way.
                    bool keepLast = input.Count > 0 && input[input.Count - 1] == StartFlag;
                    input.RemoveRange(0, keepLast ? input.Count - 1 : input.Count);
                    return null;
                }
                input.RemoveRange(0, start);
                if (input.Count < 3)
                {
                    return null;
                }
                int length = input[2] + 3;
                if (length < 7)
                {
                    input.RemoveAt(0);
                    continue;
                }
                if (input.Count < length)
                {
                    return null;
                }
                byte[] frame = input.Take(length).ToArray();
                if (Checksum(frame) != frame[length - 1])
                {
                    Log?.WriteLine($"rx bad checksum, resyncing: {Hex(frame)}");
                    input.RemoveAt(0);
                    continue;
                }
                input.RemoveRange(0, length);
                return frame;
            }
        }

        private byte[] Answer(byte[] frame)
        {
            byte command = frame[3];
            byte module = frame[4];
            byte register = frame[5];
            byte[] data = frame.Skip(6).Take(frame.Length - 7).ToArray();
            if (command == WriteCtl)
            {
                return module == DeviceSettings ? WriteSystem(register, data) : WriteChannel(module, register, data);
            }
            if (command == ReadCtl && module == DeviceSettings)
            {
                return ReadSystem(register, data);
            }
            return null;
        }

        /// <summary>
        /// A write to an audio channel: the data bytes (little-endian words as BuildPacket sends
        /// them) go into its memory from word <paramref name="register"/>.
        /// </summary>
        private byte[] WriteChannel(byte module, byte register, byte[] data)
        {
            Store(module, register * 2, data);
            return AckBB;
        }

        private byte[] WriteSystem(byte register, byte[] data)
        {
            switch (register)
            {
                case RegDownPCDataToDevice:
                    if (data.Length > 0 && data[0] == HandshakeMark)
                    {
                        return Handshake(data);
                    }
                    // [channel, word offset, bytes...]
                    if (data.Length >= 2)
                    {
                        Store(data[0], data[1] * 2, data.Skip(2).ToArray());
                    }
                    return AckBB;
                case RegDeviceStatus:
                    registers[register] = data;
                    return data.Length > 0 && data[0] == 0x11 ? AckCC : AckBB;
                case RegSaveDeviceMode:
                case RegHideSaveDeviceMode:
                    // [mode index, 0, 20 name bytes]
                    if (data.Length >= 2 && data[0] < ModeCount)
                    {
                        byte[][] names = register == RegSaveDeviceMode ? modeNames : hiddenModeNames;
                        names[data[0]] = PadName(data.Skip(2).ToArray());
                    }
                    return AckBB;
                case RegFactoryReset:
                    LoadDefaults();
                    return AckBB;
                default:
                    registers[register] = data;
                    return AckBB;
            }
        }

        private byte[] ReadSystem(byte register, byte[] data)
        {
            switch (register)
            {
                case RegLoadDeviceDataToPC:
                    // [channel, word offset]: the reply carries them where DataHandler reads
                    // them, as bytes 4 and 5 of the frame.
                    if (data.Length < 2)
                    {
                        return null;
                    }
                    byte channel = data[0];
                    byte offset = data[1];
                    byte[] payload = channel == VolumeIndicator ? Levels() : Slice(channel, offset * 2);
                    return Frame(ReadCtl, channel, offset, payload);
                case RegDeviceModeName:
                case RegHideDeviceModeName:
                    byte[][] names = register == RegDeviceModeName ? modeNames : hiddenModeNames;
                    int index = data.Length > 0 ? data[0] : 0;
                    byte[] name = index < ModeCount ? names[index] : PadName(new byte[0]);
                    return Frame(ReadCtl, DeviceSettings, register, name);
                default:
                    byte[] value = registers.TryGetValue(register, out byte[] stored) ? stored : new byte[0];
                    if (value.Length < 2)
                    {
                        // DataHandler reads at least two bytes of most registers.
                        value = value.Concat(new byte[2 - value.Length]).ToArray();
                    }
                    return Frame(ReadCtl, DeviceSettings, register, value);
            }
        }

        /// <summary>
        /// Answers the 0x54 handshake. <paramref name="data"/> is the 50 values sent; req[i] =
        /// data[i + 2]: req[0..7] and req[8..15] are operands, req[16..23] select each operation,
        /// req[32..39] hold the machine model and req[40..47] the company name in GB2312. The
        /// reply's data holds the 8 results, 16 more bytes, the 8 sums of its own bytes k, k+8
        /// and k+16, the company bytes and the model bytes.
        /// </summary>
        private byte[] Handshake(byte[] data)
        {
            if (data.Length < 50)
            {
                return null;
            }
            byte[] req = data.Skip(2).ToArray();
            var reply = new byte[48];
            for (int k = 0; k < 8; k++)
            {
                reply[k] = Operate(req[k + 16], req[k], req[k + 8]);
                reply[k + 8] = req[k];
                reply[k + 16] = req[k + 8];
            }
            for (int k = 0; k < 8; k++)
            {
                reply[k + 24] = (byte)((reply[k] + reply[k + 8] + reply[k + 16]) % 256);
            }
            Array.Copy(req, 40, reply, 32, 8);
            Array.Copy(req, 32, reply, 40, 8);
            return Frame(ReadCtl, HandshakeMark, 0x00, reply);
        }

        /// <summary>
        /// The operation picked by the top three bits of <paramref name="selector"/>.
        /// </summary>
        private static byte Operate(byte selector, byte a, byte b)
        {
            switch (selector >> 5)
            {
                case 0: return (byte)(a + b);
                case 1: return (byte)(a ^ b);
                case 2: return (byte)(a * b);
                case 3: return (byte)~a;
                case 4: return (byte)(a | b);
                case 5: return (byte)(a & b);
                case 6: return (byte)(a >> 1);
                default: return (byte)(a << 1);
            }
        }

        /// <summary>
        /// 13 level bytes for VolumeIndicator: music L/R, mic A/B, main out L/R, centre, sub,
        /// surround L/R, then the pitch shift (MusicLeft word 3, raw 7 = 0), then two more levels.
        /// </summary>
        private byte[] Levels()
        {
            var levels = new byte[13];
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = (byte)random.Next(120, 200);
            }
            levels[10] = memory[0x00][6];
            return levels;
        }

        /// <summary>
        /// Up to 50 bytes of a channel from <paramref name="start"/>; empty past its end or for a
        /// channel the device lacks.
        /// </summary>
        private byte[] Slice(byte channel, int start)
        {
            if (!memory.TryGetValue(channel, out byte[] bytes) || start >= bytes.Length)
            {
                return new byte[0];
            }
            return bytes.Skip(start).Take(Math.Min(MaxReadPayload, bytes.Length - start)).ToArray();
        }

        /// <summary>
        /// Writes <paramref name="bytes"/> into a channel from byte <paramref name="start"/>;
        /// bytes past the channel's end, or for a channel the device lacks, are dropped.
        /// </summary>
        private void Store(byte channel, int start, byte[] bytes)
        {
            if (!memory.TryGetValue(channel, out byte[] target) || start >= target.Length)
            {
                Log?.WriteLine($"   (no memory at channel 0x{channel:X2} byte {start}; ignored)");
                return;
            }
            Array.Copy(bytes, 0, target, start, Math.Min(bytes.Length, target.Length - start));
        }

        /// <summary>
        /// <c>F5 C0 LL a b c payload CS</c>.
        /// </summary>
        private static byte[] Frame(byte a, byte b, byte c, byte[] payload)
        {
            var frame = new byte[7 + payload.Length];
            frame[0] = StartFlag;
            frame[1] = Identity;
            frame[2] = (byte)(frame.Length - 3);
            frame[3] = a;
            frame[4] = b;
            frame[5] = c;
            Array.Copy(payload, 0, frame, 6, payload.Length);
            frame[frame.Length - 1] = Checksum(frame);
            return frame;
        }

        /// <summary>
        /// (sum of bytes 3 .. n-2 + 0xF5) &amp; 0xFF.
        /// </summary>
        private static byte Checksum(byte[] frame)
        {
            int sum = StartFlag;
            for (int i = 3; i < frame.Length - 1; i++)
            {
                sum += frame[i];
            }
            return (byte)(sum & 0xFF);
        }

        private static byte[] PadName(byte[] name)
        {
            byte[] padded = Enumerable.Repeat((byte)' ', ModeNameLength).ToArray();
            Array.Copy(name, padded, Math.Min(name.Length, ModeNameLength));
            return padded;
        }

        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", " ");
        }

        /// <summary>
        /// Factory state: every channel at plausible values, 16 modes and 16 hidden modes named
        /// "Mode1".."Mode16", mode 0 loaded, panel unlocked, password "1234".
        /// </summary>
        private void LoadDefaults()
        {
            memory = DefaultMemory.Create();
            modeNames = new byte[ModeCount][];
            hiddenModeNames = new byte[ModeCount][];
            for (int i = 0; i < ModeCount; i++)
            {
                modeNames[i] = PadName(Encoding.ASCII.GetBytes($"Mode{i + 1}"));
                hiddenModeNames[i] = PadName(Encoding.ASCII.GetBytes($"Mode{i + 1}"));
            }
            registers = new Dictionary<byte, byte[]>
            {
                [0x02] = new byte[] { 0, 0 },       // LoadDeviceMode: current mode
                [0x03] = new byte[] { 1, 0 },       // IsShowSync: 0 = left/right independent
                [0x04] = new byte[] { 0, 0 },       // PanelLock
                [0x05] = Encoding.ASCII.GetBytes("1234"), // PanelLockPassword
                [0x14] = new byte[] { 3, 0 },       // MusicSourceNumber
                [0x15] = new byte[] { 1, 0 },       // ShowHiddenView
                [0x16] = new byte[] { 1, 1 },       // ShowRecordingScoringView, show phase
                [0x17] = new byte[] { 0, 0 },       // SubCenterChannalSettings: 1 = user mode
                [0x18] = new byte[] { 20, 0 },      // SubRouteVolumeSettings
                [0x19] = new byte[] { 20, 0 },      // CenterRouteVolumeSettings
                [0x22] = new byte[] { 0, 0 },       // HideLoadDeviceMode: current hidden mode
            };
        }
    }
}
