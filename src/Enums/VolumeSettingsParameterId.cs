/*
 * Byte ids 0x00 to 0x0A: current, maximum and startup volume for microphone, music and effects,
 * then independent-mode volume and mute.
 */
namespace BlankApp.Enums;

public enum VolumeSettingsParameterId : byte
{
    MicrophoneVolume = 0x00,

    MusicVolume = 0x01,

    EffectsVolume = 0x02,

    MaxMicrophoneVolume = 0x03,

    MaxMusicVolume = 0x04,

    MaxEffectsVolume = 0x05,

    MicrophoneStartupVolume = 0x06,

    MusicStartupVolume = 0x07,

    EffectsStartupVolume = 0x08,

    IndependentModeVolume = 0x09,

    Mute = 0x0A
}
