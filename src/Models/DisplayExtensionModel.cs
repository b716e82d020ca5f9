/*
 * Holds the display and extension options of block 0x31 for binding. There are fifteen values: six
 * switches as bools and nine codes as ushorts, each stored as given and announced through
 * PropertyChanged under its property's name. No setter depends on another, so turning AuxInterface
 * off leaves the codes in Aux1 and Aux2 as they were.
 */
namespace BlankApp.Models
{
    /// <summary>
    /// Display and extension settings of block 0x31.
    /// </summary>
    public class DisplayExtensionModel : BaseModel
    {
        /// <summary>
        /// The bools are plain on/off switches. The ushorts are codes kept as numbers and are not
        /// converted here.
        /// </summary>
        private bool auxInterface;
        private ushort aux1;
        private ushort aux2;
        private bool showChangeBluetoothName;
        private bool modeFollowMusicInput;
        private ushort sensitivity;
        private ushort musicInputAnalog1;
        private ushort musicInputAnalog2;
        private ushort musicInputOptical;
        private ushort musicInputBluetooth;
        private ushort musicInputUSB;
        private bool iRRemoteEnable;
        private bool showMusicAutoPriorityDisplay;
        private ushort musicPriority;
        private bool bluetoothSignalSwitch;

        public bool AuxInterface
        {
            get { return auxInterface; }
            set
            {
                auxInterface = value;
                OnPropertyChanged(nameof(AuxInterface));
            }
        }

        /// <summary>
        /// The code is stored as given and is not checked against any list of allowed values.
        /// </summary>
        public ushort Aux1
        {
            get { return aux1; }
            set
            {
                aux1 = value;
                OnPropertyChanged(nameof(Aux1));
            }
        }

        public ushort Aux2
        {
            get { return aux2; }
            set
            {
                aux2 = value;
                OnPropertyChanged(nameof(Aux2));
            }
        }

        public bool ShowChangeBluetoothName
        {
            get { return showChangeBluetoothName; }
            set
            {
                showChangeBluetoothName = value;
                OnPropertyChanged(nameof(ShowChangeBluetoothName));
            }
        }

        public bool ModeFollowMusicInput
        {
            get { return modeFollowMusicInput; }
            set
            {
                modeFollowMusicInput = value;
                OnPropertyChanged(nameof(ModeFollowMusicInput));
            }
        }

        /// <summary>
        /// Being a ushort, it cannot be negative and cannot hold values above 65535.
        /// </summary>
        public ushort Sensitivity
        {
            get { return sensitivity; }
            set
            {
                sensitivity = value;
                OnPropertyChanged(nameof(Sensitivity));
            }
        }

        /// <summary>
        /// The five music input codes (two analog, optical, Bluetooth, USB) are separate values
        /// rather than one selection, so each can be set on its own.
        /// </summary>
        public ushort MusicInputAnalog1
        {
            get { return musicInputAnalog1; }
            set
            {
                musicInputAnalog1 = value;
                OnPropertyChanged(nameof(MusicInputAnalog1));
            }
        }

        public ushort MusicInputAnalog2
        {
            get { return musicInputAnalog2; }
            set
            {
                musicInputAnalog2 = value;
                OnPropertyChanged(nameof(MusicInputAnalog2));
            }
        }

        public ushort MusicInputOptical
        {
            get { return musicInputOptical; }
            set
            {
                musicInputOptical = value;
                OnPropertyChanged(nameof(MusicInputOptical));
            }
        }

        public ushort MusicInputBluetooth
        {
            get { return musicInputBluetooth; }
            set
            {
                musicInputBluetooth = value;
                OnPropertyChanged(nameof(MusicInputBluetooth));
            }
        }

        public ushort MusicInputUSB
        {
            get { return musicInputUSB; }
            set
            {
                musicInputUSB = value;
                OnPropertyChanged(nameof(MusicInputUSB));
            }
        }

        /// <summary>
        /// The field is named iRRemoteEnable, but the property and its change name are
        /// IRRemoteEnable, and bindings must use that name.
        /// </summary>
        public bool IRRemoteEnable
        {
            get { return iRRemoteEnable; }
            set
            {
                iRRemoteEnable = value;
                OnPropertyChanged(nameof(IRRemoteEnable));
            }
        }

        /// <summary>
        /// This is independent of MusicPriority: switching the display off leaves the stored
        /// priority as it was.
        /// </summary>
        public bool ShowMusicAutoPriorityDisplay
        {
            get { return showMusicAutoPriorityDisplay; }
            set
            {
                showMusicAutoPriorityDisplay = value;
                OnPropertyChanged(nameof(ShowMusicAutoPriorityDisplay));
            }
        }

        public ushort MusicPriority
        {
            get { return musicPriority; }
            set
            {
                musicPriority = value;
                OnPropertyChanged(nameof(MusicPriority));
            }
        }

        /// <summary>
        /// This is the last option. A new one needs its own field, property and change name.
        /// </summary>
        public bool BluetoothSignalSwitch
        {
            get { return bluetoothSignalSwitch; }
            set
            {
                bluetoothSignalSwitch = value;
                OnPropertyChanged(nameof(BluetoothSignalSwitch));
            }
        }
    }
}
