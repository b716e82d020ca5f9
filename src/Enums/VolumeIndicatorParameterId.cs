/*
 * Byte ids 0x00 to 0x0A for volume-indicator readings, one per channel plus pitch shift.
 */
namespace BlankApp.Enums;

public enum VolumeIndicatorParameterId : byte
{
    MusicLeft = 0x00,

    MusicRight = 0x01,

    MICA = 0x02,

    MICB = 0x03,

    MainOutputLeft = 0x04,

    MainOutputRight = 0x05,

    Center = 0x06,

    Subwoofer = 0x07,

    SurroundLeft = 0x08,

    SurroundRight = 0x09,

    PitchShift = 0x0A
}
