/*
 * Numbers the device-settings registers as byte ids: mode name, store and call, panel lock and
 * passwords, LCD lines, boot limit, and single and batch data transfer.
 */
namespace BlankApp.Enums;

public enum DeviceSettingsParameterId : byte
{
    DeviceModeName = 0x00,

    DeviceModeStore = 0x01,

    DeviceModeCall = 0x02,

    SyncDisplayButton = 0x03,

    PanelAutoLock = 0x04,

    PanelLockPassword = 0x05,

    PanelLockChangePasswordInputNew = 0x06,

    UserAdminSwitchPassword = 0x07,

    UserAdminSelection = 0x08,

    AdminPasswordChangeInputOld = 0x09,

    AdminPasswordChangeInputNew = 0x0A,

    ModifyLCDLine1 = 0x0B,

    ModifyLCDLine2 = 0x0C,

    BootCountLimit = 0x0D,

    ViewLastPassword = 0x0E,

    PCDataDownloadToDevice = 0x0F,

    DeviceDataUploadToPC = 0x10,

    PCDataDownloadToDeviceBatch = 0x11,

    DeviceDataUploadToPCBatch = 0x12,

    /// <summary>
    /// 0x013 is 0x13, so ids stay contiguous from 0x00 to 0x16.
    /// </summary>
    ModeIndex = 0x013,

    MusicInputSourcesCount = 0x14,

    HiddenModeCallDisplay = 0x15,

    RecordingScoreInterfaceDisplay = 0x16,

    /// <summary>
    /// Hidden-mode name, store and call take 0x20 to 0x22, matching 0x00 to 0x02 plus 0x20.
    /// </summary>
    HiddenDeviceModeName = 0x20,

    HiddenDeviceModeStore = 0x21,

    HiddenDeviceModeCall = 0x22,

    BluetoothName = 0x30
}
