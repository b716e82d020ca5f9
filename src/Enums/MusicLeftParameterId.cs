/*
 * Byte ids addressed through the music left channel: input volumes, pitch shift, filters, sync,
 * bypass and EQ band 1 at 0x00 to 0x0E, then from 0x55 mode selection, delay, input choice, output
 * sync, crossover filter, further input volumes and a noise gate.
 */
namespace BlankApp.Enums;

public enum MusicLeftParameterId : byte
{
    AnalogInput1Volume = 0x00,            //模拟量输入1音量

    AnalogInput2Volume = 0x01,           //模拟量输入2音量

    OpticalFiberVolume = 0x02,           //光纤音量

    PitchShift = 0x03,                          //变调设置

    HighPassType = 0x04,                    //高通滤波器类型      

    HighPassFrequency = 0x05,            //高通滤波器频率 

    LowPassType = 0x06,                   //低通滤波器类型  

    LowPassFrequency = 0x07,             //低通滤波器频率

    MusicLRSync = 0x08,

    MusicBypass = 0x09,                      //音乐左声道旁路

    MusicEQBand1Type = 0x0A,            //音乐左声道均衡带1类型设置 

    MusicEQBand1Frequency = 0x0B,      //音乐左声道均衡带1频率设置

    MusicEQBand1Gain = 0x0C,             // 音乐左声道均衡带1增益设置

    MusicEQBand1PEQQ = 0x0D,            //音乐左声道PEQQ设置

    MusicEQBand1SEQS = 0x0E,               //音乐左声道SEQS设置   

    /// <summary>
    /// Ids jump from 0x0E to 0x55 and stay contiguous from there.
    /// </summary>
    AutoManualSelection = 0x55,           //手动/自动模式选择

    SingDanceSelection = 0x56,              //卡拉OK/舞曲模式选择

    MusicDelay = 0x57,                            //音乐延时

    MusicInputChoice = 0x58,                   //音乐输入选择

    MainOutputLRSync = 0x59,

    SurroundLRSync = 0x5A,

    MusicToMainOutputHighPassType = 0x5B,

    MusicToMainOutputHighPassFrequency = 0x5C,

    BluetoothInputVolume = 0x5D,

    USBInputVolume = 0x5E,

    /// <summary>
    /// 95 is decimal for 0x5F, the id right after USBInputVolume at 0x5E.
    /// </summary>
    NoiseGateStartLevel=95
}
