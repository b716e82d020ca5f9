/*
 * Numbers the display-extension registers 0x00 to 0x0E without gaps, covering AUX, Bluetooth name,
 * music input sources, IR remote and music priority.
 */
namespace BlankApp.Enums;

public enum DisplayExtensionEnums : byte
{
    AuxInterface = 0x00,

    Aux1 = 0x01,

    Aux2 = 0x02,

    BluetoothNameChange = 0x03,

    ModeFollowMusicInput = 0x04,

    Sensitivity = 0x05,

    MusicInputAnalog1 = 0x06,

    MusicInputAnalog2 = 0x07,

    MusicInputOptical = 0x08,

    MusicInputBluetooth = 0x09,

    MusicInputUSB = 0x0A,

    IRRemoteEnable = 0x0B,

    MusicAutoPriorityDisplay = 0x0C,

    MusicPriority = 0x0D,

    BluetoothSignalSwitch = 0x0E

}
