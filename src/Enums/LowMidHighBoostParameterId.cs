/*
 * Byte ids for the boost registers: a gain step, music EQ band 1 at 0x01 to 0x05, mic EQ band 1 at
 * 0x10 to 0x14, and max gain and attenuation limits from 0x1F.
 */
namespace BlankApp.Enums;

/// <summary>
/// 低 中 高 Boost
/// </summary>
public enum LowMidHighBoostParameterId : byte
{
    GainStep = 0x00,

    MusicEQ_Band1_Type = 0x01,

    MusicEQ_Band1_Freq = 0x02,

    MusicEQ_Band1_Gain = 0x03,

    MusicEQ_Band1_PEQQ = 0x04,

    MusicEQ_Band1_SEQ_S = 0x05,

    /// <summary>
    /// Mic EQ ids are the music ones plus 0x0F: type 0x01 becomes 0x10.
    /// </summary>
    MICEQ_Band1_Type = 0x10,

    MICEQ_Band1_Freq = 0x11,

    MICEQ_Band1_Gain = 0x12,

    MICEQ_Band1_PEQQ = 0x13,

    MICEQ_Band1_SEQ_S = 0x14,

    /// <summary>
    /// Limits run in gain/attenuation pairs, music low, mid, high, then mic: 0x1F to 0x2A.
    /// </summary>
    MusicLowBoostMaxGain = 0x1F,

    MusicLowBoostMaxAttenuation = 0x20,

    MusicMidBoostMaxGain = 0x21,

    MusicMidBoostMaxAttenuation = 0x22,

    MusicHighBoostMaxGain = 0x23,

    MusicHighBoostMaxAttenuation = 0x24,

    MicLowBoostMaxGain = 0x25,

    MicLowBoostMaxAttenuation = 0x26,

    MicMidBoostMaxGain = 0x27,

    MicMidBoostMaxAttenuation = 0x28,

    MicHighBoostMaxGain = 0x29,

    MicHighBoostMaxAttenuation = 0x2A,
}
