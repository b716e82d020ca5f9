/*
 * Byte ids 0x00 to 0x13 for mic A registers: input gain, howling suppression, noise gate, phase,
 * effect volume, limiter, filters, sync to mic B, bypass and EQ band 1. The second block gives
 * other names for the same values, so both spellings send the same byte.
 */
namespace BlankApp.Enums;

public enum MICParameterId : byte
{
    MICAInputGain = 0x00,

    HowlingSuppression = 0x01,

    MICANoiseGateStartupLevel = 0x02,

    Phase = 0x03,

    MicrophoneIntoEffectVolume = 0x04,

    MICALimiterStartupLevel = 0x05,

    MICALimiterStartupTime = 0x06,

    MICALimiterReleaseTime = 0x07,

    MICALimiterCompressionRatio = 0x08,

    HighPassType = 0x09,

    HighPassFrequencyPoint = 0x0A,

    LowPassType = 0x0B,

    LowPassFrequencyPoint = 0x0C,

    SyncToMICB = 0x0D,

    MICAByPass = 0x0E,

    MICA_EQ_Band1_Type = 0x0F,

    MICA_EQ_Band1_Freq = 0x10,

    MICA_EQ_Band1_Gain = 0x11,

    MICA_EQ_Band1_PEQQ = 0x12,

    MICA_EQ_Band1_SEQ_S = 0x13,

    /// <summary>
    /// The names the mic page uses for the same registers.
    /// </summary>
    MicInputGain = MICAInputGain,
    /// <summary>
    /// Each member from here repeats an earlier value, for example NoiseGateThresholdLevel is 0x02,
    /// so a switch cannot have case labels for both names and ToString may return either one.
    /// </summary>
    NoiseGateThresholdLevel = MICANoiseGateStartupLevel,
    STARTUP_LEVEL = MICALimiterStartupLevel,
    START_ATTACK_TIME = MICALimiterStartupTime,
    RELEAS_TIME = MICALimiterReleaseTime,
    COMPRESSION_RATIO = MICALimiterCompressionRatio,
    LowFilterType = HighPassType,
    LowFilterFrequency = HighPassFrequencyPoint,
    HighSlopeMode = LowPassType,
    HighSlopeFrequency = LowPassFrequencyPoint,
    BypassEnable = MICAByPass,
    PEQ1_PET = MICA_EQ_Band1_Type,
    PEQ1_Freq = MICA_EQ_Band1_Freq,
    PEQ1_Gain = MICA_EQ_Band1_Gain,
    PEQ1_Q = MICA_EQ_Band1_PEQQ,
    PEQ1_S = MICA_EQ_Band1_SEQ_S,
}
