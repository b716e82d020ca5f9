/*
 * Holds system-wide volume settings as properties: current, maximum and startup volumes for the
 * microphone, music and sound-effect channels, plus a mode value and a mute value. Each setter
 * stores its value and then calls the inherited OnPropertyChanged with the property's name. The
 * three maximum volumes start at 80 and everything else starts at zero.
 */
using System;

namespace BlankApp.Models
{
    public class SysVolumeModel:BaseModel
    {
        public SysVolumeModel() 
        {
           
        }

        /// <summary>
        /// All fields are UInt16, so values run from 0 to 65535 and cannot be negative.
        /// </summary>
        private UInt16 microphoneVolume;
        private UInt16 musicVolume;
        private UInt16 soundEffectVolume;
        private UInt16 microphoneStartupVolume;
        private UInt16 musicStartupVolume;
        private UInt16 soundEffectStartupVolume;
        private UInt16 modeVolumeIndependent;
        private UInt16 mute;

        /// <summary>
        /// Microphone 音量
        /// </summary>
        public UInt16 MicrophoneVolume
        {
            get { return microphoneVolume; }
            // The value is stored as given, with no comparison against MicrophoneMaxVolume, so a
            // current volume above the maximum is kept.
            set
            {
                microphoneVolume = value;
                OnPropertyChanged(nameof(MicrophoneVolume));
            }
        }

        /// <summary>
        /// Music 音量
        /// </summary>
        public UInt16 MusicVolume
        {
            get { return musicVolume; }
            set
            {
                musicVolume = value;
                OnPropertyChanged(nameof(MusicVolume));
            }
        }

        /// <summary>
        /// SoundEffect 音量
        /// </summary>
        public UInt16 SoundEffectVolume
        {
            get { return soundEffectVolume; }
            set
            {
                soundEffectVolume = value;
                OnPropertyChanged(nameof(SoundEffectVolume));
            }
        }


        /// <summary>
        /// 话放最大音量
        /// </summary>
        private UInt16 microphoneMaxVolume = 80;
        /// <summary>
        /// Starts at 80 like the other two maxima; changing it does not alter MicrophoneVolume,
        /// which is stored separately.
        /// </summary>
        public UInt16 MicrophoneMaxVolume
        {
            get { return microphoneMaxVolume; }
            set
            {
                microphoneMaxVolume = value;
                OnPropertyChanged(nameof(MicrophoneMaxVolume));
            }
        }
        /// <summary>
        /// 音乐最大音量
        /// </summary>
        private UInt16 musicMaxVolume = 80;
        public UInt16 MusicMaxVolume
        {
            get { return musicMaxVolume; }
            set
            {
                musicMaxVolume = value;
                OnPropertyChanged(nameof(MusicMaxVolume));
            }
        }
        /// <summary>
        /// 音效最大音量
        /// </summary>
        private UInt16 soundEffectMaxVolume = 80;
        public UInt16 SoundEffectMaxVolume
        {
            get { return soundEffectMaxVolume; }
            set
            {
                soundEffectMaxVolume = value;
                OnPropertyChanged(nameof(SoundEffectMaxVolume));
            }
        }


        /// <summary>
        /// Startup volumes are separate from the current volumes: setting one does not update the
        /// other, and both start at zero.
        /// </summary>
        public UInt16 MicrophoneStartupVolume
        {
            get { return microphoneStartupVolume; }
            set
            {
                microphoneStartupVolume = value;
                OnPropertyChanged(nameof(MicrophoneStartupVolume));
            }
        }

        public UInt16 MusicStartupVolume
        {
            get { return musicStartupVolume; }
            set
            {
                musicStartupVolume = value;
                OnPropertyChanged(nameof(MusicStartupVolume));
            }
        }

        public UInt16 SoundEffectStartupVolume
        {
            get { return soundEffectStartupVolume; }
            set
            {
                soundEffectStartupVolume = value;
                OnPropertyChanged(nameof(SoundEffectStartupVolume));
            }
        }
        /// <summary>
        /// A UInt16 rather than a bool, so any value from 0 to 65535 is accepted.
        /// </summary>
        public UInt16 ModeVolumeIndependent
        {
            get { return modeVolumeIndependent; }
            set
            {
                modeVolumeIndependent = value;
                OnPropertyChanged(nameof(ModeVolumeIndependent));
            }
        }

        /// <summary>
        /// Also a UInt16 with no fixed set of values; the per-channel volumes keep their stored
        /// values when it changes.
        /// </summary>
        public UInt16 Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                OnPropertyChanged(nameof(Mute));
            }
        }

    }
}
