/*
 * Holds the music-path settings as properties. These cover input volumes for the analog, optical,
 * Bluetooth and USB sources, stereo-sync values, bypass, mode choices and a main-output high-pass
 * filter. Every setter writes its backing field and then calls the inherited OnPropertyChanged
 * with the property's name, with no range check or equality test. Three fields have explicit
 * starting values (AutoOrManual 1, MusicInputChoice 1, cutoff 20), and the rest start at zero.
 */
using System;
using BlankApp.Attribute;

namespace BlankApp.Models
{
    /// <summary>
    /// Serializable covers this type's fields; MicrophoneModel, OutPutModel, ReverbModel and
    /// SysVolumeModel do not carry the attribute.
    /// </summary>
    [Serializable]
    public class MusicModel:BaseModel
    {
        public MusicModel() 
        {
           
        }

        /// <summary>
        /// The noise gate start level and the music delay are ushort, so negative values cannot be
        /// stored; the input volumes below are double.
        /// </summary>
        public ushort NoiseGateStartLevel
        {
            get { return noiseGateStartLevel; }
            set
            {
                noiseGateStartLevel = value;
                OnPropertyChanged(nameof(NoiseGateStartLevel));
            }
        }
        public UInt16 MusicDelay
        {
            get { return musicDelay; }
            set
            {
                musicDelay = value;
                OnPropertyChanged(nameof(MusicDelay));
            }
        }

        public double AnalogInput1Volume
        {
            get { return analogInput1Volume; }
            set
            {
                analogInput1Volume = value;
                OnPropertyChanged(nameof(AnalogInput1Volume));
            }
        }

        public double AnalogInput2Volume
        {
            get { return analogInput2Volume; }
            set
            {
                analogInput2Volume = value;
                OnPropertyChanged(nameof(AnalogInput2Volume));
            }
        }

        public double OpticalFiberVolume
        {
            get { return opticalFiberVolume; }
            set
            {
                opticalFiberVolume = value;
                OnPropertyChanged(nameof(OpticalFiberVolume));
            }
        }

        /// <summary>
        /// PitchShift is a signed int, so it can hold values on either side of zero, unlike the
        /// unsigned delay.
        /// </summary>
        public int PitchShift
        {
            get { return pitchShift; }
            set
            {
                pitchShift = value;
                OnPropertyChanged(nameof(PitchShift));
            }
        }


        /// <summary>
        /// Three separate stereo-sync values exist: this one for music, and the main-output and
        /// surround ones below; each is an independent int.
        /// </summary>
        public int MusicStereoSync
        {
            get { return musicStereoSync; }
            set
            {
                musicStereoSync = value;
                OnPropertyChanged(nameof(MusicStereoSync));
            }
        }

        public int MusicBypass
        {
            get { return musicBypass; }
            set
            {
                musicBypass = value;
                OnPropertyChanged(nameof(MusicBypass));
            }
        }

        /// <summary>
        /// Starts at 1 rather than 0, so a new model reports 1 here before any assignment.
        /// </summary>
        private int autoOrManual = 1;
        public int AutoOrManual
        {
            get { return autoOrManual; }
            set
            {
                autoOrManual = value;
                OnPropertyChanged(nameof(AutoOrManual));
            }

        }

        public int SingingOrDancingMode
        {
            get { return singingOrDancingMode; }
            set
            {
                singingOrDancingMode = value;
                OnPropertyChanged(nameof(SingingOrDancingMode));
            }
        }

        /// <summary>
        /// Also starts at 1 instead of zero.
        /// </summary>
        private int musicInputChoice = 1;
        public int MusicInputChoice
        {
            get { return musicInputChoice; }
            set
            {
                musicInputChoice = value;
                OnPropertyChanged(nameof(MusicInputChoice));
            }
        }


        public int MainOutputStereoSync
        {
            get { return mainOutputStereoSync; }
            set
            {
                mainOutputStereoSync = value;
                OnPropertyChanged(nameof(MainOutputStereoSync));
            }
        }

        public int SurroundSoundStereoSync
        {
            get { return surroundSoundStereoSync; }
            set
            {
                surroundSoundStereoSync = value;
                OnPropertyChanged(nameof(SurroundSoundStereoSync));
            }
        }


        /// <summary>
        /// The high-pass type is stored as a UInt16, while its cutoff is an int that defaults to
        /// 20.
        /// </summary>
        public UInt16 MusictoMainOutputHigh_PassType
        {
            get { return musictoMainOutputHigh_PassType; }
            set
            {
                musictoMainOutputHigh_PassType = value;
                OnPropertyChanged(nameof(MusictoMainOutputHigh_PassType));
            }
        }

        /// <summary>
        /// Default cutoff of 20; the setter accepts any int, including zero or negative values,
        /// without clamping.
        /// </summary>
        private int musictoMainOutputHigh_PassCutoffFrequency = 20;
        public int MusictoMainOutputHigh_PassCutoffFrequency
        {
            get { return musictoMainOutputHigh_PassCutoffFrequency; }
            set
            {
                musictoMainOutputHigh_PassCutoffFrequency = value;
                OnPropertyChanged(nameof(MusictoMainOutputHigh_PassCutoffFrequency));
            }
        }

        public double BluetoothInputVolume
        {
            get { return bluetoothInputVolume; }
            set
            {
                bluetoothInputVolume = value;
                OnPropertyChanged(nameof(BluetoothInputVolume));
            }
        }

        /// <summary>
        /// Backed by _USBtoothInputVolume, the only field in the class whose name starts with an
        /// underscore.
        /// </summary>
        public double USBtoothInputVolume
        {
            get { return _USBtoothInputVolume; }
            set
            {
                _USBtoothInputVolume = value;
                OnPropertyChanged(nameof(USBtoothInputVolume));
            }
        }
        /// <summary>
        /// Backing fields without initialisers start at 0 or 0.0, so a new instance has all of
        /// these volumes and flags at zero.
        /// </summary>
        private double analogInput1Volume;
        private double analogInput2Volume;
        private double opticalFiberVolume;
        private double bluetoothInputVolume;
        private int musicStereoSync;
        private int pitchShift;
        private int musicBypass;
        private int singingOrDancingMode;
        private double _USBtoothInputVolume;
        private int mainOutputStereoSync;
        private int surroundSoundStereoSync;
        private UInt16 musictoMainOutputHigh_PassType;


        private ushort noiseGateStartLevel;
        private ushort musicDelay;
    }
}
