/*
 * Byte ids 0x00 to 0x13 for reset targets; the first eighteen equal EqualizerResetParameterId by
 * value, and Aux1 and Aux2 add 0x12 and 0x13.
 */
namespace BlankApp.Enums;

public enum ResetEnmus : byte
{
    MusicLeft = 0x00,

    MusicRight = 0x01,

    DynamicEqualizer = 0x02,

    MIC1 = 0x03,

    MIC2 = 0x04,

    ECHOA = 0x05,

    ECHOB = 0x06,

    REVERB = 0x07,

    MainOutputLeft = 0x08,

    MainOutputRight = 0x09,

    SurroundLeft = 0x0A,

    SurroundRight = 0x0B,

    Center = 0x0C,

    Subwoofer = 0x0D,

    Recording = 0x0E,

    MusicHidden = 0x0F,

    MICAHidden = 0x10,

    MICBHidden = 0x11,

    Aux1 = 0x12,

    Aux2 = 0x13
}
