/*
 * Byte ids for an output channel: 0x00 to 0x19 cover send volumes and phases, delay, mute,
 * limiter, filters, bypass and EQ band 1.
 */
namespace BlankApp.Enums;

public enum OutputParameterId : byte
{
    MusicVolume = 0x00,

    MusicPhase = 0x01,

    DirectSoundVolume = 0x02,

    DirectSoundPhase = 0x03,

    ECHOAVolume = 0x04,

    ECHOAPhase = 0x05,

    ECHOBVolume = 0x06,

    ECHOBPhase = 0x07,

    REVERBVolume = 0x08,

    REVERBPhase = 0x09,

    Delay = 0x0A,

    Mute = 0x0B,

    LimiterStartupLevel = 0x0C,

    LimiterStartupTime = 0x0D,

    LimiterReleaseTime = 0x0E,

    LimiterCompressionRatio = 0x0F,

    HighPassType = 0x10,

    HighPassFrequencyPoint = 0x11,

    LowPassType = 0x12,

    LowPassFrequencyPoint = 0x13,

    EqualizerBypass = 0x14,

    EQ_Band1_Type = 0x15,

    EQ_Band1_Freq = 0x16,

    EQ_Band1_Gain = 0x17,

    EQ_Band1_PEQQ = 0x18,

    EQ_Band1_SEQ_S = 0x19,

    /// <summary>
    /// LimitPower jumps to 0x47 (71), far past the block that ends at 0x19.
    /// </summary>
    LimitPower = 0x47
}
