namespace BlankApp.Enums;

/// <summary>
/// These are byte channel codes and are not contiguous: 0x1A, 0x1E, 0x20 to 0x23, 0x30, 0x31, 0xEE
/// and 0xFE. The declaration order differs from the numeric order, so never rely on member order.
/// In each Karaoke/Dance pair (0x08 to 0x13 and 0x20 to 0x23), Karaoke has the even code and Dance
/// the next odd one. These codes do not match ResetEnmus from 0x08 upward.
/// </summary>
public enum AudioChannels : byte
{
    /// <summary>
    /// 音乐左声道
    /// </summary>
    MusicLeft = 0x00,

    /// <summary>
    /// 音乐右声道
    /// </summary>
    MusicRight = 0x01,

    /// <summary>
    /// 动态均衡点通道
    /// </summary>
    DynamicEqualizer = 0x02,

    /// <summary>
    /// MIC1通道
    /// </summary>
    MIC1 = 0x3,

    /// <summary>
    /// MIC2通道
    /// </summary>
    MIC2 = 0x04,

    /// <summary>
    /// ECHOA通道
    /// </summary>
    ECHOA = 0x05,

    /// <summary>
    /// ECHOB通道
    /// </summary>
    ECHOB = 0x06,

    /// <summary>
    /// REVERB通道
    /// </summary>
    REVERB = 0x07,

    /// <summary>
    /// 主出左左跳通道 - 卡拉OK模式
    /// </summary>
    MainOutputLeftKaraoke = 0x08,

    /// <summary>
    /// 主出左左跳通道 - 舞曲模式
    /// </summary>
    MainOutputLeftDance = 0x09,

    /// <summary>
    /// 主出右左跳通道 - 卡拉OK模式
    /// </summary>
    MainOutputRightKaraoke = 0x0A,

    /// <summary>
    /// 主出右左跳通道 - 舞曲模式
    /// </summary>
    MainOutputRightDance = 0x0B,

    /// <summary>
    /// 环绕左通道 - 卡拉OK模式
    /// </summary>
    SurroundLeftKaraoke = 0x0C,

    /// <summary>
    /// 环绕左通道 - 舞曲模式
    /// </summary>
    SurroundLeftDance = 0x0D,

    /// <summary>
    /// 环绕右通道 - 卡拉OK模式
    /// </summary>
    SurroundRightKaraoke = 0x0E,

    /// <summary>
    /// 环绕右通道 - 舞曲模式
    /// </summary>
    SurroundRightDance = 0x0F,

    /// <summary>
    /// 中通道 - 卡拉OK模式
    /// </summary>
    CenterKaraoke = 0x10,

    /// <summary>
    /// 中通道 - 舞曲模式
    /// </summary>
    CenterDance = 0x11,

    /// <summary>
    /// 超低音通道 - 卡拉OK模式
    /// </summary>
    SubwooferKaraoke = 0x12,

    /// <summary>
    /// 超低音通道 - 舞曲模式
    /// </summary>
    SubwooferDance = 0x13,

    /// <summary>
    /// 录制评分通道
    /// </summary>
    RecordingScoring = 0x14,

    /// <summary>
    /// 低 中 高 Boost
    /// </summary>
    LowMidHighBoost = 0x15,

    /// <summary>
    /// 隐藏音乐路径
    /// </summary>
    MusicHidden = 0x16,

    /// <summary>
    /// 隐藏麦克风A路径
    /// </summary>
    MICAHidden = 0x17,

    /// <summary>
    /// 隐藏麦克风B路径
    /// </summary>
    MICBHidden = 0x18,

    /// <summary>
    /// 音量设置
    /// </summary>
    VolumeSettings = 0x19,

    /// <summary>
    /// AUX1 - 卡拉OK模式
    /// </summary>
    Aux1Karaoke = 0x20,

    /// <summary>
    /// AUX1 - 舞曲模式
    /// </summary>
    Aux1Dance = 0x21,

    /// <summary>
    /// AUX2 - 卡拉OK模式
    /// </summary>
    Aux2Karaoke = 0x22,

    /// <summary>
    /// AUX2 - 舞曲模式
    /// </summary>
    Aux2Dance = 0x23,

    /// <summary>
    /// 均衡点复位
    /// </summary>
    EqualizerReset = 0x1A,

    /// <summary>
    /// 音量指示
    /// </summary>
    VolumeIndicator = 0x30,

    /// <summary>
    /// 显示扩展
    /// </summary>
    DisplayExtensions = 0x31,

    /// <summary>
    /// 设备设置
    /// </summary>
    DeviceSettings = 0x1E,

    /// <summary>
    /// 麦克风低 中 高 Boost
    /// </summary>
    MicLowMidHighBoost = 0xEE,

    /// <summary>
    /// Other names the pages and encoders use for MusicLeft, MusicRight and DynamicEqualizer.
    /// </summary>
    L = MusicLeft,
    R = MusicRight,
    DSEE = DynamicEqualizer,
    MusicDynamicEqualizer = DynamicEqualizer,

    /// <summary>
    /// 0xFE lies outside every other code in this enum.
    /// </summary>
    NoDefine = 0xFE
}
