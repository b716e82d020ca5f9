/*
 * Byte ids 0x00 to 0x04 for the music right channel's EQ band 1: type, frequency, gain, PEQ Q and
 * SEQ S.
 */
namespace BlankApp.Enums;

public enum MusicRightParameterId : byte
{
    MusicEQBand1Type = 0x00,           //音乐右声道均衡带1类型设置

    MusicEQBand1Frequency = 0x01,      //音乐右声道均衡带1频率设置

    MusicEQBand1Gain = 0x02,             //音乐右声道均衡带1增益设置

    MusicEQBand1PEQQ = 0x03,            //音乐右声道均衡带1-PEQQ设置

    MusicEQBand1SEQS = 0x04              //音乐右声道均衡带1-SEQS设置
}
