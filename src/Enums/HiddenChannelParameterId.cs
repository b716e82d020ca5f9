/*
 * Byte ids 0 to 5 for hidden channels: bypass, then five EQ band 1 settings.
 */
namespace BlankApp.Enums;

/// <summary>
/// 音乐隐藏，麦克风A隐藏，麦克风B隐藏
/// </summary>
public enum HiddenChannelParameterId : byte
{
    Bypass = 0x00,

    EQ_Ban1_Type = 0x01,

    EQ_Ban1_Freq = 0x02,

    EQ_Ban1_Gain = 0x03,

    EQ_Ban1_PEQQ_Value = 0x04,

    EQ_Ban1_SEQS_Value = 0x05
}
