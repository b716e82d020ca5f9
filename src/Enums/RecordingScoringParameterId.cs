/*
 * Matches OutputParameterId for 0x00 to 0x09, then has left and right mutes but no delay or
 * limiter, so filter and EQ ids are four lower: HighPassType is 0x0C here and 0x10 there.
 */
namespace BlankApp.Enums;

/// <summary>
/// 录制评分
/// </summary>
public enum RecordingScoringParameterId : byte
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

    LeftMute = 0x0A,

    RightMute = 0x0B,

    HighPassType = 0x0C,

    HighPassFrequencyPoint = 0x0D,

    LowPassType = 0x0E,

    LowPassFrequencyPoint = 0x0F,

    EqualizerBypass = 0x10,

    EQ_Band1_Type = 0x11,

    EQ_Band1_Freq = 0x12,

    EQ_Band1_Gain = 0x13,

    EQ_Band1_PEQQ = 0x14,

    EQ_Band1_SEQ_S = 0x15
}
