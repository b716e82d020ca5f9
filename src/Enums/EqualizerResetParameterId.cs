/*
 * Byte ids 0x00 to 0x11 for each channel an equalizer reset can target, equal by value to the
 * first eighteen ResetEnmus members.
 */
namespace BlankApp.Enums;

public enum EqualizerResetParameterId : byte
{
    MusicLeft = 0x00,

    MusicRight = 0x01,

    DynamicEqualization = 0x02,

    MICA = 0x03,

    MICB = 0x04,

    ECHOA = 0x05,

    ECHOB = 0x06,

    Reverb = 0x07,

    MainOutputLeft = 0x08,

    MainOutputRight = 0x09,

    SurroundLeft = 0x0A,

    SurroundRight = 0x0B,

    Center = 0x0C,

    Subwoofer = 0x0D,

    RecordingScoring = 0x0E,

    HideMusic = 0x0F,

    HideMICA = 0x10,

    HideMICB = 0x11
}
