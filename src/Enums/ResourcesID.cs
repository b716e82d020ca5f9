namespace BlankApp.Enums;

/// <summary>
/// Register ids of an output channel block (the words GlobalParameter.DataOutPutInit decodes),
/// and the EqualizerReset ids of the six output pages.
/// </summary>
public enum ResourcesID : byte
{
    MusicVolume = 0x00,
    MusicPhase = 0x01,
    DirectSoundVolume = 0x02,
    DirectSoundPhase = 0x03,
    EchoAVolume = 0x04,
    EchoAPhase = 0x05,
    EchoBVolume = 0x06,
    EchoBPhase = 0x07,
    ReverbVolume = 0x08,
    ReverbPhase = 0x09,
    LimiterDelay = 0x0A,
    LimiterMute = 0x0B,
    LimiterStartupLevel = 0x0C,
    LimiterStartupTime = 0x0D,
    LimiterReleaseTime = 0x0E,
    LimiterCompressionRatio = 0x0F,

    /// <summary>
    /// LType, L_VAL, HType and H_VAL, in the order the block holds them.
    /// </summary>
    Audio1EqLowpassType = 0x10,
    Audio1LowPassFreq = 0x11,
    Audio1EqHighpassType = 0x12,
    Audio1HighPassFreq = 0x13,
    Audio1ByPass = 0x14,

    /// <summary>
    /// Band 1's type, frequency and gain; band n adds 5 * (n - 1).
    /// </summary>
    Audio1Eq1Type = 0x15,
    Audio1Eq1Freq = 0x16,
    Audio1Eq1Level = 0x17,
    LimitPower = 0x47,

    /// <summary>
    /// EqualizerReset ids: main left and right, surround left and right, center, sub, Aux1, Aux2.
    /// </summary>
    AllEqResetOut1CtrL = (byte)EqualizerResetParameterId.MainOutputLeft,
    AllEqResetOut2CtrL = (byte)EqualizerResetParameterId.MainOutputRight,
    AllEqResetOut1CtrR = (byte)EqualizerResetParameterId.SurroundLeft,
    AllEqResetOut2CtrR = (byte)EqualizerResetParameterId.SurroundRight,
    AllEqResetOut3Ctr = (byte)EqualizerResetParameterId.Center,
    AllEqResetOut4Ctr = (byte)EqualizerResetParameterId.Subwoofer,
    AllEqResetOut5Ctr = (byte)ResetEnmus.Aux1,
    AllEqResetOut6Ctr = (byte)ResetEnmus.Aux2
}
