/*
 * Byte ids 0x00 to 0x0A for the dynamic equalizer: a left/right sync flag, then ten settings of
 * channel 1.
 */
namespace BlankApp.Enums;

public enum DynamicEqualizerParameterId : byte
{
    SyncLeftRight = 0x00,

    Channel1StartupType = 0x01,

    Channel1WorkType = 0x02,

    Channel1Freq = 0x03,

    Channel1Gain = 0x04,

    Channel1PEQQ = 0x05,

    Channel1SEQS = 0x06,

    Channel1StartupLevel = 0x07,

    Channel1StartupTime = 0x08,

    Channel1ReleaseTime = 0x09,

    Channel1DynamicRatio = 0x0A,
}
