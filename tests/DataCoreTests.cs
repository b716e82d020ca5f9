/*
 * Round-trips the device's channel blocks through the models and checks every byte comes back
 * unchanged. DeviceDump builds the input dump, Copy gives the code under test its own lists, and
 * AssertSameBlocks compares the shared GlobalParameter.Instance.ChannelData against the untouched
 * dump. Because every test reads and writes that one singleton, test parallelization is turned off
 * for the assembly.
 */
using BlankApp.Models;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlankApp.Tests;

/// <summary>
/// The device's parameter blocks decoded into the models and encoded back, directly and through a
/// preset file, as the settings page does it.
/// </summary>
public class DataCoreTests
{
    /// <summary>
    /// Every channel block at the length DataHandler loads it.
    /// </summary>
    public static readonly Dictionary<AudioChannels, int> BlockLengths = new()
    {
        [AudioChannels.MusicLeft] = 192, [AudioChannels.MusicRight] = 150, [AudioChannels.DynamicEqualizer] = 62,
        [AudioChannels.MIC1] = 230, [AudioChannels.MIC2] = 230, [AudioChannels.ECHOA] = 98, [AudioChannels.ECHOB] = 98,
        [AudioChannels.REVERB] = 92, [AudioChannels.MainOutputLeftKaraoke] = 144, [AudioChannels.MainOutputLeftDance] = 144,
        [AudioChannels.MainOutputRightKaraoke] = 144, [AudioChannels.MainOutputRightDance] = 144,
        [AudioChannels.SurroundLeftKaraoke] = 144, [AudioChannels.SurroundLeftDance] = 144,
        [AudioChannels.SurroundRightKaraoke] = 144, [AudioChannels.SurroundRightDance] = 144,
        [AudioChannels.CenterKaraoke] = 144, [AudioChannels.CenterDance] = 144, [AudioChannels.SubwooferKaraoke] = 144,
        [AudioChannels.SubwooferDance] = 144, [AudioChannels.Aux1Karaoke] = 144, [AudioChannels.Aux1Dance] = 144,
        [AudioChannels.Aux2Karaoke] = 144, [AudioChannels.Aux2Dance] = 144, [AudioChannels.RecordingScoring] = 64,
        [AudioChannels.LowMidHighBoost] = 86, [AudioChannels.MusicHidden] = 52, [AudioChannels.MICAHidden] = 52,
        [AudioChannels.MICBHidden] = 52, [AudioChannels.VolumeSettings] = 22, [AudioChannels.DisplayExtensions] = 30,
    };

    /// <summary>
    /// A device dump with a different value in every word (2..200, a valid gain, Q, frequency or
    /// level code), 0 or 1 in the switch words, a RadatTab index in the ratio words, and 0 in the
    /// words that no decoder and encoder pair owns (the display block's read-only show flags and
    /// the dynamic EQ's first word).
    /// </summary>
    public static Dictionary<AudioChannels, List<byte>> DeviceDump()
    {
        // Byte offsets, in steps of two, of the words that must hold 0 or 1.
        var switches = new Dictionary<AudioChannels, int[]>
        {
            [AudioChannels.MusicLeft] = new[] { 16, 18, 178, 180 },
            [AudioChannels.MIC1] = new[] { 26, 28 }, [AudioChannels.MIC2] = new[] { 26, 28 },
            [AudioChannels.ECHOA] = new[] { 26 }, [AudioChannels.ECHOB] = new[] { 26 }, [AudioChannels.REVERB] = new[] { 20 },
            [AudioChannels.RecordingScoring] = new[] { 32 }, [AudioChannels.MusicHidden] = new[] { 0 },
            [AudioChannels.MICAHidden] = new[] { 0 }, [AudioChannels.MICBHidden] = new[] { 0 },
            [AudioChannels.DisplayExtensions] = new[] { 8, 22, 28 },
        };
        // Byte offsets of the words that hold an index into ValuesTab.RadatTab, so the value has
        // to be a valid index.
        var ratios = new Dictionary<AudioChannels, int[]>
        {
            [AudioChannels.DynamicEqualizer] = new[] { 20, 40, 60 },
            [AudioChannels.MIC1] = new[] { 16 }, [AudioChannels.MIC2] = new[] { 16 },
        };
        // These words come out of an encode as zero, so the dump puts zero there as well for the
        // byte comparison to match.
        var unowned = new Dictionary<AudioChannels, int[]>
        {
            [AudioChannels.DisplayExtensions] = new[] { 0, 6, 24 }, [AudioChannels.DynamicEqualizer] = new[] { 0 },
        };
        var dump = new Dictionary<AudioChannels, List<byte>>();
        foreach (var (channel, length) in BlockLengths)
        {
            // Every output block is 144 bytes long, and each one has a switch word at offset 40
            // and a ratio word at offset 30.
            bool output = length == 144;
            var block = new List<byte>();
            for (int offset = 0; offset < length; offset += 2)
            {
                // Gives values from 2 to 200, and they vary with both channel and offset. For
                // example, a channel whose byte value is 0 gets 2 + 28 % 199 = 30 at offset 4.
                int value = 2 + ((byte)channel * 31 + offset * 7) % 199;
                if (switches.GetValueOrDefault(channel, Array.Empty<int>()).Contains(offset) || (output && offset == 40))
                {
                    // A switch word takes the parity of its generated value, so it ends up as 0 or
                    // 1.
                    value %= 2;
                }
                else if (ratios.GetValueOrDefault(channel, Array.Empty<int>()).Contains(offset) || (output && offset == 30))
                {
                    // Wrapping by the table length keeps the value a valid RadatTab index.
                    value %= ValuesTab.RadatTab.Length;
                }
                else if (unowned.GetValueOrDefault(channel, Array.Empty<int>()).Contains(offset))
                {
                    value = 0;
                }
                // Each word is written low byte first. No value here goes above 200, so the high
                // byte is always 0.
                block.Add((byte)(value & 0xff));
                block.Add((byte)(value >> 8));
            }
            dump[channel] = block;
        }
        return dump;
    }

    private static Dictionary<AudioChannels, List<byte>> Copy(Dictionary<AudioChannels, List<byte>> blocks)
    {
        // A deep copy, so that writes into ChannelData cannot change the expected dump.
        return blocks.ToDictionary(b => b.Key, b => b.Value.ToList());
    }

    private static void AssertSameBlocks(Dictionary<AudioChannels, List<byte>> expected)
    {
        foreach (var (channel, block) in expected)
        {
            var actual = GlobalParameter.Instance.ChannelData[channel];
            for (int i = 0; i < block.Count; i++)
            {
                // Bytes are compared before the counts, so a failure names the first byte that
                // differs. A shorter actual block throws on indexing instead.
                Assert.True(block[i] == actual[i], $"{channel} byte {i}: expected {block[i]}, got {actual[i]}");
            }
            // Catches an actual block that is longer than expected, which the loop above would not
            // notice.
            Assert.Equal(block.Count, actual.Count);
        }
    }

    [Fact]
    public void DeviceDumpDecodedAndEncodedBackGivesTheSameBytes()
    {
        var dump = DeviceDump();
        // Hands over a copy because the two calls below rewrite ChannelData in place.
        GlobalParameter.Instance.ChannelData = Copy(dump);

        // The round trip needs both calls in this order, and the comparison passes only if every
        // byte survives them.
        GlobalParameter.Instance.DataInit();
        GlobalParameter.Instance.GetDataInit();

        AssertSameBlocks(dump);
    }

    [Fact]
    public void PresetSavedAndLoadedIntoAnotherDeviceGivesBackTheSameBlocks()
    {
        var dump = DeviceDump();
        GlobalParameter.Instance.ChannelData = Copy(dump);
        GlobalParameter.Instance.DataInit();
        // The preset is written into and read back from the Mode folder beside the test binaries,
        // so the folder must exist first.
        Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode"));
        GlobalParameter.Instance.SaveDataToJson("DataCoreTests");

        // A device whose blocks all hold zeros, as SettingViewModel loads the preset into it.
        GlobalParameter.Instance.ChannelData = dump.ToDictionary(b => b.Key, b => new List<byte>(new byte[b.Value.Count]));
        // The target blocks start as zeros, so any byte the preset fails to restore stays zero and
        // fails the comparison. The exception is unowned words, which are zero in the dump too.
        GlobalParameter.Instance.LoadDataFromJson(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode", "DataCoreTests.h1dat"));

        AssertSameBlocks(dump);
    }

    [Fact]
    public void FindClosestIndexPicksTheNearestRatio()
    {
        var table = ValuesTab.RadatTab;
        var parameter = GlobalParameter.Instance;

        // Each input maps to the index of the nearest table entry.
        Assert.Equal(5, parameter.FindClosestIndex(2.0, table));
        Assert.Equal(6, parameter.FindClosestIndex(2.3, table));
        Assert.Equal(1, parameter.FindClosestIndex(1.1, table));
        Assert.Equal(0, parameter.FindClosestIndex(0.2, table));
        // An input above every entry maps to the last index, and one below every entry (0.2) maps
        // to 0.
        Assert.Equal(table.Length - 1, parameter.FindClosestIndex(99.0, table));
        // Widening a float 1.2 to double does not give exactly 1.2, but the result must still land
        // on index 1.
        Assert.Equal(1, parameter.FindClosestIndex((double)1.2f, table));
        // The scaled-by-ten table of the float overload, with entries that are not whole tens.
        Assert.Equal(0, parameter.FindClosestIndex(1.9f, new[] { 15, 25 }));
    }
}
