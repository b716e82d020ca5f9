/*
 * Holds the microphone settings as properties. Each setter stores the value in its backing field
 * and then calls the inherited OnPropertyChanged with the property's name. Setters do not compare
 * with the old value or check ranges, so every assignment raises the call, even when the value is
 * unchanged. Two properties carry the DoNotCopy attribute. The limiter timing fields start at
 * non-zero defaults, and everything else starts at its type's zero.
 */
using System;
using static BlankApp.Models.OutPutModel;
using static BlankApp.Models.SysVolumeModel;
using BlankApp.Attribute;

namespace BlankApp.Models
{
    public class MicrophoneModel : BaseModel
    {
        public MicrophoneModel()
        {
            
        }

        /// <summary>
        /// One of only two DoNotCopy members here, along with MicStereoSync; the limiter and noise
        /// gate properties have no such marker.
        /// </summary>
        [DoNotCopy]
        public ushort MicrophoneIntoEffectVolume
        {
            get { return microphoneIntoEffectVolume; }
            set
            {
                microphoneIntoEffectVolume = value;
                OnPropertyChanged(nameof(MicrophoneIntoEffectVolume));
            }
        }


        public ushort Phase
        {
            get { return phase; }
            set
            {
                phase = value;
                OnPropertyChanged(nameof(Phase));
            }
        }

        /// <summary>
        /// Stored as a double, unlike the integer phase and volume values, so fractional gain
        /// values can be kept.
        /// </summary>
        public double MicInputGain
        {
            get { return micInputGain; }
            set
            {
                micInputGain = value;
                OnPropertyChanged(nameof(MicInputGain));
            }
        }

        public int HowlingSuppression
        {
            get { return howlingSuppression; }
            set
            {
                howlingSuppression = value;
                OnPropertyChanged(nameof(HowlingSuppression));
            }
        }

        public int NoiseGateThresholdLevel
        {
            get { return noiseGateThresholdLevel; }
            set
            {
                noiseGateThresholdLevel = value;
                OnPropertyChanged(nameof(NoiseGateThresholdLevel));
            }
        }

        public int NoiseGateAttackTime
        {
            get { return noiseGateAttackTime; }
            set
            {
                noiseGateAttackTime = value;
                OnPropertyChanged(nameof(NoiseGateAttackTime));
            }
        }
        /// <summary>
        /// The release time is a double while the attack time and threshold are ints, so only the
        /// release time keeps fractions.
        /// </summary>
        public double NoiseGateReleaseTime
        {
            get { return noiseGateReleaseTime; }
            set
            {
                noiseGateReleaseTime = value;
                OnPropertyChanged(nameof(NoiseGateReleaseTime));
            }
        }

        /// <summary>
        /// 限幅启动电平
        /// </summary>
        public int LimiterStartupLevel
        {
            get { return limiterStartupLevel; }
            set
            {
                limiterStartupLevel = value;
                OnPropertyChanged(nameof(LimiterStartupLevel));
            }
        }

        /// <summary>
        /// Limiter defaults are 45 for the start time, 300 for the release time and a ratio of 1. A
        /// new instance reports these values rather than zero, and OutPutModel uses the same three
        /// defaults.
        /// </summary>
        private UInt16 limiterstartTime=45;
        private UInt16 limiterrealseTime = 300;
        private float limitercompressionRatio=1; 
        /// <summary>
        /// UInt16 covers 0 to 65535, so an int value must be cast explicitly before it can be
        /// assigned here.
        /// </summary>
        public UInt16 LimiterStartTime
        {
            get { return limiterstartTime; }
            set
            {
                limiterstartTime = value;
                OnPropertyChanged(nameof(LimiterStartTime));
            }
        }
        public UInt16 LimiterRealseTime
        {
            get { return limiterrealseTime; }
            set
            {
                limiterrealseTime = value;
                OnPropertyChanged(nameof(LimiterRealseTime));
            }
        }
        public float LimiterCompressionRatio
        {
            get { return limitercompressionRatio; }
            set
            {
                limitercompressionRatio = value;
                OnPropertyChanged(nameof(LimiterCompressionRatio));
            }
        }


        [DoNotCopy]
        public int MicStereoSync
        {
            get { return micStereoSync; }
            set
            {
                micStereoSync = value;
                OnPropertyChanged(nameof(MicStereoSync));
            }
        }



        /// <summary>
        /// Backing fields for the properties above, all starting at zero or 0.0; only the three
        /// limiter fields declared earlier have initial values.
        /// </summary>
        private int howlingSuppression;
        private  int noiseGateThresholdLevel;
        private int noiseGateAttackTime;
        private double noiseGateReleaseTime;
        private  int limiterStartupLevel;

        private int micStereoSync;

        private ushort microphoneIntoEffectVolume;
        private ushort phase;
        private double micInputGain;
    }
}
