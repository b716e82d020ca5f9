/*
 * Holds one output channel's settings as properties: a volume and phase pair for each of music,
 * direct sound, echo A, echo B and reverb, plus mute values, delay, limiter values and the stereo
 * and mode settings. Each setter stores into its backing field and then calls the inherited
 * OnPropertyChanged with the property's name, without checks. Mute, Delay, the limiter group,
 * LimitPower, OutPutStereoSync and OutPutMode carry DoNotCopy; the mix levels, phases, LMute and
 * RMute do not.
 */
using BlankApp.Attribute;
using System;


namespace BlankApp.Models
{
    public class OutPutModel : BaseModel
    {
        public OutPutModel()
        {
          
        }

        /// <summary>
        /// The limiter defaults of 45, 300 and 1 match MicrophoneModel's, but here they sit behind
        /// DoNotCopy properties, while MicrophoneModel's limiter properties lack the attribute.
        /// </summary>
        private UInt16 limiterstartTime = 45;
        private UInt16 limiterrealseTime = 300;
        private float limitercompressionRatio = 1;


        /// <summary>
        /// Each mix volume is a UInt16 and each phase an int; the pairs are stored separately, so
        /// changing one never touches the other.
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
        /// LMute and RMute are separate from Mute and, unlike it, have no DoNotCopy attribute.
        /// </summary>
        public ushort LMute
        {
            get { return lMute; }
            set
            {
                lMute = value;
                OnPropertyChanged(nameof(LMute));
            }
        }

        public ushort RMute
        {
            get { return rMute; }
            set
            {
                rMute = value;
                OnPropertyChanged(nameof(RMute));
            }
        }


        public int MusicPhase
        {
            get { return musicPhase; }
            set
            {
                musicPhase = value;
                OnPropertyChanged(nameof(MusicPhase));
            }
        }
        public UInt16 DirectSoundVolume
        {
            get { return directSoundVolume; }
            set
            {
                directSoundVolume = value;
                OnPropertyChanged(nameof(DirectSoundVolume));
            }
        }

        public int DirectSoundPhase
        {
            get { return directSoundPhase; }
            set
            {
                directSoundPhase = value;
                OnPropertyChanged(nameof(DirectSoundPhase));
            }
        }
        /// <summary>
        /// The backing fields are spelled echoaVolume and echobVolume, so a rename must keep each
        /// getter and setter pointed at the matching field.
        /// </summary>
        public UInt16 EchoAVolume
        {
            get { return echoaVolume; }
            set
            {
                echoaVolume = value;
                OnPropertyChanged(nameof(EchoAVolume));
            }
        }

        public int EchoAPhase
        {
            get { return echoAPhase; }
            set
            {
                echoAPhase = value;
                OnPropertyChanged(nameof(EchoAPhase));
            }
        }
        public UInt16 EchoBVolume
        {
            get { return echobVolume; }
            set
            {
                echobVolume = value;
                OnPropertyChanged(nameof(EchoBVolume));
            }
        }

        public int EchoBPhase
        {
            get { return echoBPhase; }
            set
            {
                echoBPhase = value;
                OnPropertyChanged(nameof(EchoBPhase));
            }
        }
        public UInt16 ReverbVolume
        {
            get { return reverbVolume; }
            set
            {
                reverbVolume = value;
                OnPropertyChanged(nameof(ReverbVolume));
            }
        }

        public int ReverbPhase
        {
            get { return reverbPhase; }
            set
            {
                reverbPhase = value;
                OnPropertyChanged(nameof(ReverbPhase));
            }
        }

        /// <summary>
        /// The first DoNotCopy member; every property from here to the end of the class carries the
        /// attribute.
        /// </summary>
        [DoNotCopy]
        public UInt16 Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                OnPropertyChanged(nameof(Mute));
            }
        }
        /// <summary>
        /// Delay is a UInt16, so it runs from 0 to 65535 and cannot be negative.
        /// </summary>
        [DoNotCopy]
        public UInt16 Delay
        {
            get { return delay; }
            set
            {
                delay = value;
                OnPropertyChanged(nameof(Delay));
            }
        }

        /// <summary>
        /// 限幅启动电平
        /// </summary>
        [DoNotCopy]
        public int LimiterStartupLevel
        {
            get { return limiterStartupLevel; }
            set
            {
                limiterStartupLevel = value;
                OnPropertyChanged(nameof(LimiterStartupLevel));
            }
        }

        [DoNotCopy]
        public UInt16 LimiterStartTime
        {
            get { return limiterstartTime; }
            set
            {
                limiterstartTime = value;
                OnPropertyChanged(nameof(LimiterStartTime));
            }
        }
        [DoNotCopy]
        public UInt16 LimiterRealseTime
        {
            get { return limiterrealseTime; }
            set
            {
                limiterrealseTime = value;
                OnPropertyChanged(nameof(LimiterRealseTime));
            }
        }
        /// <summary>
        /// A float, so fractional ratios can be stored; it starts at 1.
        /// </summary>
        [DoNotCopy]
        public float LimiterCompressionRatio
        {
            get { return limitercompressionRatio; }
            set
            {
                limitercompressionRatio = value;
                OnPropertyChanged(nameof(LimiterCompressionRatio));
            }
        }

        /// <summary>
        /// LimitPower has no initialiser and starts at 0, unlike the three limiter fields declared
        /// at the top.
        /// </summary>
        [DoNotCopy]
        public UInt16 LimitPower
        {
            get { return limitPower; }
            set
            {
                limitPower = value;
                OnPropertyChanged(nameof(LimitPower));
            }
        }

        /// <summary>
        /// Stereo sync and output mode are plain ints, and no set of allowed values is enforced
        /// here.
        /// </summary>
        [DoNotCopy]
        public int OutPutStereoSync
        {
            get { return outPutStereoSync; }
            set
            {
                outPutStereoSync = value;
                OnPropertyChanged(nameof(OutPutStereoSync));
            }
        }

        [DoNotCopy]
        public int OutPutMode
        {
            get { return outPutMode; }
            set
            {
                outPutMode = value;
                OnPropertyChanged(nameof(OutPutMode));
            }
        }

        /// <summary>
        /// None of these fields has an initialiser, so all volumes, phases, mutes, the delay and
        /// the modes start at zero in a new instance.
        /// </summary>
        private UInt16 musicVolume;
        private int musicPhase;

        private UInt16 directSoundVolume;
        private int directSoundPhase;

        private UInt16 echoaVolume;
        private int echoAPhase;

        private UInt16 echobVolume;
        private int echoBPhase;

        private UInt16 reverbVolume;
        private int reverbPhase;

        private UInt16 mute;
        private UInt16 delay;

        private int limiterStartupLevel;
        private UInt16 limitPower;
        private int outPutStereoSync;
        private int outPutMode;
        private ushort lMute;
        private ushort rMute;
    }
}
