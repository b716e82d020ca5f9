/*
 * Byte ids 0x00 to 0x0F for reverb: level, phase, direct sound, pre-delay and time, then filters,
 * bypass and EQ band 1, with no repeat ratio or right-channel delays.
 */
namespace BlankApp.Enums;

public enum ReverbParameterId : byte
{
    ReverbVolume = 0x00,

    ReverbPhase = 0x01,

    ReverbDirectSound = 0x02,

    ReverbDirectSoundPhase = 0x03,

    ReverbPreDelay = 0x04,

    ReverbTime = 0x05,

    HighPassType = 0x06,

    HighPassFrequencyPoint = 0x07,

    LowPassType = 0x08,

    LowPassFrequencyPoint = 0x09,

    ReverbBypass = 0x0A,

    EQ_Band1_Type = 0x0B,

    EQ_Band1_Freq = 0x0C,

    EQ_Band1_Gain = 0x0D,

    EQ_Band1_PEQQ = 0x0E,

    EQ_Band1_SEQ_S = 0x0F
}
