// Stand-in for the karaoke DSP device (a host these machines lack): its factory channel memory, laid out as GlobalParameter.DataInit decodes it.
using System.Collections.Generic;

namespace DeviceStandIn
{
    /// <summary>
    /// Builds every channel block the program loads, at the sizes DataHandler expects, with
    /// values its decoders accept: gains raw 120 (0 dB), Q and S raw 10 (1.0), peaking bands
    /// (type 1) at the program's default frequencies, filters type 8 from 20 Hz to 22000 Hz,
    /// ratio indexes inside ValuesTab.RadatTab, flags 0 or 1. All words are little-endian.
    /// </summary>
    internal static class DefaultMemory
    {
        private const int FlatGain = 120;
        private const int UnitQ = 10;
        private const int Peaking = 1;
        private const int LowShelf = 2;
        private const int HighShelf = 3;
        private const int RatioIndex = 10; // RadatTab[10] = 4

        private static readonly int[] MusicFrequencies = { 20, 31, 50, 80, 125, 198, 315, 490, 721, 1240, 1920, 3050, 4940, 7550, 12000 };
        private static readonly int[] MicFrequencies = { 20, 31, 50, 80, 125, 198, 315, 490, 721, 1240, 1920, 3050, 4940, 6230, 8160, 9890, 12000, 14500, 17600, 22000 };
        private static readonly int[] EffectFrequencies = { 20, 51, 135, 354, 926, 2420, 6350 };
        private static readonly int[] OutputFrequencies = { 20, 36, 65, 116, 206, 367, 655, 1170, 2080, 3700 };
        private static readonly int[] ThreeBandFrequencies = { 28, 236, 4320 };
        private static readonly int[] HiddenFrequencies = { 20, 75, 292, 1120, 4320 };

        public static Dictionary<byte, byte[]> Create()
        {
            var memory = new Dictionary<byte, byte[]>
            {
                [0x00] = MusicLeft(),
                [0x01] = MusicRight(),
                [0x02] = DynamicEqualizer(),
                [0x03] = Mic(),
                [0x04] = Mic(),
                [0x05] = Echo(),
                [0x06] = Echo(),
                [0x07] = Reverb(),
                [0x14] = RecordingScoring(),
                [0x15] = LowMidHighBoost(),
                [0x16] = Hidden(),
                [0x17] = Hidden(),
                [0x18] = Hidden(),
                [0x19] = VolumeSettings(),
                [0x31] = DisplayExtensions(),
            };
            for (byte channel = 0x08; channel <= 0x13; channel++)
            {
                memory[channel] = Output();
            }
            for (byte channel = 0x20; channel <= 0x23; channel++)
            {
                memory[channel] = Output();
            }
            return memory;
        }

        /// <summary>MusicLeft 0x00, 192 bytes.</summary>
        private static byte[] MusicLeft()
        {
            var m = new byte[192];
            Word(m, 0, 20);     // analog 1 input volume, raw 20 = 0 dB
            Word(m, 2, 20);     // analog 2
            Word(m, 4, 20);     // optical
            Word(m, 6, 7);      // pitch shift, raw 7 = 0
            Filters(m, 8);      // 8..15
            Word(m, 16, 0);     // stereo sync (inverted)
            Word(m, 18, 0);     // bypass
            Bands(m, 20, MusicFrequencies);
            Word(m, 170, 0);    // auto or manual
            Word(m, 172, 0);    // singing or dancing mode
            Word(m, 174, 0);    // music delay
            Word(m, 176, 1);    // music input choice
            Word(m, 178, 0);    // main output stereo sync (inverted)
            Word(m, 180, 0);    // surround stereo sync (inverted)
            Word(m, 182, 0);    // music to main output high-pass type
            Word(m, 184, 80);   // its cutoff frequency
            Word(m, 186, 20);   // Bluetooth input volume
            Word(m, 188, 20);   // USB input volume
            Word(m, 190, 0);    // noise gate start level
            return m;
        }

        /// <summary>MusicRight 0x01, 150 bytes: 15 bands from byte 0.</summary>
        private static byte[] MusicRight()
        {
            var m = new byte[150];
            Bands(m, 0, MusicFrequencies);
            return m;
        }

        /// <summary>DynamicEqualizer 0x02, 62 bytes: three 20-byte sections from byte 2.</summary>
        private static byte[] DynamicEqualizer()
        {
            var m = new byte[62];
            for (int i = 0; i < 3; i++)
            {
                int at = 2 + 20 * i;
                Word(m, at, 0);                         // enabled
                Band(m, at + 2, Peaking, ThreeBandFrequencies[i]);
                Word(m, at + 12, 40);                   // startup level, raw 60 = 0
                Word(m, at + 14, 10);                   // start time
                Word(m, at + 16, 100);                  // release time
                Word(m, at + 18, RatioIndex);
            }
            return m;
        }

        /// <summary>MIC1 0x03 / MIC2 0x04, 230 bytes.</summary>
        private static byte[] Mic()
        {
            var m = new byte[230];
            Word(m, 0, 20);     // input gain, raw 20 = 0 dB
            Word(m, 2, 0);      // howling suppression
            Word(m, 4, 30);     // noise gate threshold, raw 90 = 0
            Word(m, 6, 0);      // phase
            Word(m, 8, 50);     // into effect volume
            Word(m, 10, 50);    // limiter startup level, raw 50 = 0
            Word(m, 12, 10);    // limiter start time
            Word(m, 14, 100);   // limiter release time
            Word(m, 16, RatioIndex);
            Filters(m, 18);     // 18..25
            Word(m, 26, 0);     // stereo sync (inverted)
            Word(m, 28, 0);     // bypass
            Bands(m, 30, MicFrequencies);
            return m;
        }

        /// <summary>ECHOA 0x05 / ECHOB 0x06, 98 bytes.</summary>
        private static byte[] Echo()
        {
            var m = new byte[98];
            Word(m, 0, 50);     // echo volume
            Word(m, 2, 0);      // phase
            Word(m, 4, 50);     // direct sound
            Word(m, 6, 0);      // direct sound phase
            Word(m, 8, 100);    // pre-delay, raw 100 = 0
            Word(m, 10, 100);   // delay time, raw x 2
            Word(m, 12, 50);    // repeat ratio
            Word(m, 14, 0);     // right channel pre-delay
            Word(m, 16, 50);    // right channel delay, raw 50 = 0
            Filters(m, 18);     // 18..25
            Word(m, 26, 0);     // bypass
            Bands(m, 28, EffectFrequencies);
            return m;
        }

        /// <summary>REVERB 0x07, 92 bytes.</summary>
        private static byte[] Reverb()
        {
            var m = new byte[92];
            Word(m, 0, 50);     // reverb volume
            Word(m, 2, 0);      // phase
            Word(m, 4, 50);     // direct sound
            Word(m, 6, 0);      // direct sound phase
            Word(m, 8, 25);     // pre-delay, raw x 2
            Word(m, 10, 16);    // reverb time, raw x 62.5
            Filters(m, 12);     // 12..19
            Word(m, 20, 0);     // bypass
            Bands(m, 22, EffectFrequencies);
            return m;
        }

        /// <summary>Outputs 0x08..0x13 and 0x20..0x23, 144 bytes each.</summary>
        private static byte[] Output()
        {
            var m = new byte[144];
            Mix(m);             // 0..19
            Word(m, 20, 0);     // delay
            Word(m, 22, 0);     // mute
            Word(m, 24, 36);    // limiter startup level, raw 36 = 0
            Word(m, 26, 10);    // limiter start time
            Word(m, 28, 100);   // limiter release time
            Word(m, 30, RatioIndex);
            Filters(m, 32);     // 32..39
            Word(m, 40, 0);     // bypass
            Bands(m, 42, OutputFrequencies);
            Word(m, 142, 0);    // limit power
            return m;
        }

        /// <summary>RecordingScoring 0x14, 64 bytes.</summary>
        private static byte[] RecordingScoring()
        {
            var m = new byte[64];
            Mix(m);             // 0..19
            Word(m, 20, 0);     // left mute
            Word(m, 22, 0);     // right mute
            Filters(m, 24);     // 24..31
            Word(m, 32, 0);     // bypass
            Bands(m, 34, ThreeBandFrequencies);
            return m;
        }

        /// <summary>LowMidHighBoost 0x15, 86 bytes.</summary>
        private static byte[] LowMidHighBoost()
        {
            var m = new byte[86];
            Word(m, 0, 1);      // gain step
            int[] types = { LowShelf, Peaking, HighShelf };
            for (int i = 0; i < 3; i++)
            {
                Band(m, 2 + 10 * i, types[i], ThreeBandFrequencies[i]);    // music
                Band(m, 32 + 10 * i, types[i], ThreeBandFrequencies[i]);   // microphone
            }
            for (int at = 62; at < 86; at += 4)
            {
                Word(m, at, 180);       // max gain, +12 dB
                Word(m, at + 2, 60);    // max attenuation, -12 dB
            }
            return m;
        }

        /// <summary>MusicHidden 0x16, MICAHidden 0x17, MICBHidden 0x18, 52 bytes each.</summary>
        private static byte[] Hidden()
        {
            var m = new byte[52];
            Word(m, 0, 0);      // bypass
            Bands(m, 2, HiddenFrequencies);
            return m;
        }

        /// <summary>VolumeSettings 0x19, 22 bytes: eleven words.</summary>
        private static byte[] VolumeSettings()
        {
            var m = new byte[22];
            int[] words = { 30, 30, 30, 60, 60, 60, 20, 20, 20, 0, 0 };
            for (int i = 0; i < words.Length; i++)
            {
                Word(m, 2 * i, words[i]);   // mic, music, effect; their maximums; their startups; mode independent; mute
            }
            return m;
        }

        /// <summary>DisplayExtensions 0x31, 30 bytes.</summary>
        private static byte[] DisplayExtensions()
        {
            var m = new byte[30];
            Word(m, 0, 0);      // AUX interface (inverted)
            Word(m, 2, 0);      // AUX 1
            Word(m, 4, 0);      // AUX 2
            Word(m, 6, 1);      // show change Bluetooth name (inverted)
            Word(m, 8, 0);      // mode follows music input
            Word(m, 10, 5);     // sensitivity
            for (int at = 12; at <= 20; at += 2)
            {
                Word(m, at, 1); // music inputs analog 1, analog 2, optical, Bluetooth, USB
            }
            Word(m, 22, 1);     // IR remote
            Word(m, 24, 1);     // show music auto priority (inverted)
            Word(m, 26, 0);     // music priority
            Word(m, 28, 0);     // Bluetooth signal switch
            return m;
        }

        /// <summary>Volume and phase pairs of an output: music, direct sound, echo A, echo B, reverb.</summary>
        private static void Mix(byte[] m)
        {
            for (int i = 0; i < 5; i++)
            {
                Word(m, 4 * i, 60);
                Word(m, 4 * i + 2, 0);
            }
        }

        /// <summary>High-pass type and frequency, low-pass type and frequency.</summary>
        private static void Filters(byte[] m, int at)
        {
            Word(m, at, 8);
            Word(m, at + 2, 20);
            Word(m, at + 4, 8);
            Word(m, at + 6, 22000);
        }

        private static void Bands(byte[] m, int at, int[] frequencies)
        {
            for (int i = 0; i < frequencies.Length; i++)
            {
                Band(m, at + 10 * i, Peaking, frequencies[i]);
            }
        }

        /// <summary>One band: type, frequency, gain, Q, S.</summary>
        private static void Band(byte[] m, int at, int type, int frequency)
        {
            Word(m, at, type);
            Word(m, at + 2, frequency);
            Word(m, at + 4, FlatGain);
            Word(m, at + 6, UnitQ);
            Word(m, at + 8, UnitQ);
        }

        private static void Word(byte[] m, int at, int value)
        {
            m[at] = (byte)value;
            m[at + 1] = (byte)(value >> 8);
        }
    }
}
