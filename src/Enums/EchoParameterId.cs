/*
 * Byte ids 0x00 to 0x12 for echo registers: level and phase, direct sound, delays, high- and
 * low-pass filters, bypass, and the five settings of EQ band 1.
 */
namespace BlankApp.Enums;

public enum EchoParameterId : byte
{
    EchoAVolume = 0x00,
    EchoAPhase = 0x01,
    EchoADirectSound = 0x02,
    EchoADirectSoundPhase = 0x03,
    EchoAPreDelay = 0x04,
    EchoADelayTime = 0x05,
    EchoARepeatRatio = 0x06,

    /// <summary>
    /// Right-channel delays sit between echo A's repeat ratio and the filters.
    /// </summary>
    RightChannelPreDelay = 0x07,
    RightChannelDelay = 0x08,

    HighPassType = 0x09,
    HighPassFrequencyPoint = 0x0A,
    LowPassType = 0x0B,
    LowPassFrequencyPoint = 0x0C,
    EchoABypass = 0x0D,

    EQ_Band1_Type = 0x0E,
    EQ_Band1_Freq = 0x0F,
    EQ_Band1_Gain = 0x10,
    EQ_Band1_PEQQ = 0x11,
    EQ_Band1_SEQ_S = 0x12,

}
