namespace BlankApp.Enums;

public enum SystemEnums : byte
{
    DeviceModeName = 0x00,

    SaveDeviceMode = 0x01,

    LoadDeviceMode = 0x02,

    IsShowSync = 0x03,

    PanelLock = 0x04,

    PanelLockPassword = 0x05,

    /// <summary>
    /// 0x010, 0x022 and 0x0031 are 0x10, 0x22 and 0x31. The extra leading zeros change nothing.
    /// </summary>
    DownPCDataToDevice = 0x0f,

    LoadDeviceDataToPC = 0x010,

    MusicSourceNumber = 0x14,

    ShowHiddenView = 0x15,

    ShowRecordingScoringView = 0x16,

    SubCenterChannalSettings = 0x17,

    SubRouteVolumeSettings = 0x18,

    CenterRouteVolumeSettings = 0x19,

    HideDeviceModeName = 0x20,

    HideSaveDeviceMode = 0x21,

    HideLoadDeviceMode = 0x022,

    DeviceStatus = 0x30,

    FactoryReset = 0x0031,

    /// <summary>
    /// The hidden page's names: a hidden channel's bypass register, the EqualizerReset id of the
    /// hidden music channel (mic A and B follow it), and the store of a hidden mode's name.
    /// </summary>
    ByPass = 0x00,

    EqualizerReset = 0x0F,

    RenameDeviceMode = HideSaveDeviceMode,

    /// <summary>
    /// 0xFF is the largest byte value, above every other code here.
    /// </summary>
    None = 0xFF,
}
