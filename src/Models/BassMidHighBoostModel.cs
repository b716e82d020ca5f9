/*
 * Holds the boost limits of block 0x15 for binding. Each setter stores its value and raises
 * PropertyChanged under the property's own name, even when the value is unchanged, so a page
 * refreshes on every set. The thirteen values are independent: no setter checks a range or ties a
 * gain to its attenuation.
 */
namespace BlankApp.Models
{
    /// <summary>
    /// Low/mid/high boost settings of block 0x15: the gain step code and, in dB, the most
    /// each band of music and mic may boost (MaxGain) or cut (MaxAttenuation).
    /// </summary>
    public class BassMidHighBoostModel : BaseModel
    {
        /// <summary>
        /// This is a code, not a dB value, and being a ushort it stays within 0 to 65535.
        /// </summary>
        private ushort gainStep;
        /// <summary>
        /// Twelve doubles follow in pairs, gain then attenuation, for music low, mid and high and
        /// then mic low, mid and high.
        /// </summary>
        private double musicLowBoostMaxGain;
        private double musicLowBoostMaxAttenuation;
        private double musicMidBoostMaxGain;
        private double musicMidBoostMaxAttenuation;
        private double musicHighBoostMaxGain;
        private double musicHighBoostMaxAttenuation;
        private double micLowBoostMaxGain;
        private double micLowBoostMaxAttenuation;
        private double micMidBoostMaxGain;
        private double micMidBoostMaxAttenuation;
        private double micHighBoostMaxGain;
        private double micHighBoostMaxAttenuation;

        /// <summary>
        /// The code is read and written as it stands; nothing here maps it to a step size.
        /// </summary>
        public ushort GainStep
        {
            get { return gainStep; }
            set
            {
                gainStep = value;
                OnPropertyChanged(nameof(GainStep));
            }
        }

        /// <summary>
        /// The music limits are kept apart from the mic limits, so the two signals are limited
        /// independently.
        /// </summary>
        public double MusicLowBoostMaxGain
        {
            get { return musicLowBoostMaxGain; }
            set
            {
                musicLowBoostMaxGain = value;
                OnPropertyChanged(nameof(MusicLowBoostMaxGain));
            }
        }

        /// <summary>
        /// The attenuation is stored exactly as given, so whether a cut is written as a positive or
        /// a negative number is left to the caller.
        /// </summary>
        public double MusicLowBoostMaxAttenuation
        {
            get { return musicLowBoostMaxAttenuation; }
            set
            {
                musicLowBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MusicLowBoostMaxAttenuation));
            }
        }

        public double MusicMidBoostMaxGain
        {
            get { return musicMidBoostMaxGain; }
            set
            {
                musicMidBoostMaxGain = value;
                OnPropertyChanged(nameof(MusicMidBoostMaxGain));
            }
        }

        public double MusicMidBoostMaxAttenuation
        {
            get { return musicMidBoostMaxAttenuation; }
            set
            {
                musicMidBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MusicMidBoostMaxAttenuation));
            }
        }

        public double MusicHighBoostMaxGain
        {
            get { return musicHighBoostMaxGain; }
            set
            {
                musicHighBoostMaxGain = value;
                OnPropertyChanged(nameof(MusicHighBoostMaxGain));
            }
        }

        public double MusicHighBoostMaxAttenuation
        {
            get { return musicHighBoostMaxAttenuation; }
            set
            {
                musicHighBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MusicHighBoostMaxAttenuation));
            }
        }

        /// <summary>
        /// The mic limits repeat the music layout field for field, so code that walks one set can
        /// follow the same order for the other.
        /// </summary>
        public double MicLowBoostMaxGain
        {
            get { return micLowBoostMaxGain; }
            set
            {
                micLowBoostMaxGain = value;
                OnPropertyChanged(nameof(MicLowBoostMaxGain));
            }
        }

        public double MicLowBoostMaxAttenuation
        {
            get { return micLowBoostMaxAttenuation; }
            set
            {
                micLowBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MicLowBoostMaxAttenuation));
            }
        }

        public double MicMidBoostMaxGain
        {
            get { return micMidBoostMaxGain; }
            set
            {
                micMidBoostMaxGain = value;
                OnPropertyChanged(nameof(MicMidBoostMaxGain));
            }
        }

        public double MicMidBoostMaxAttenuation
        {
            get { return micMidBoostMaxAttenuation; }
            set
            {
                micMidBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MicMidBoostMaxAttenuation));
            }
        }

        public double MicHighBoostMaxGain
        {
            get { return micHighBoostMaxGain; }
            set
            {
                micHighBoostMaxGain = value;
                OnPropertyChanged(nameof(MicHighBoostMaxGain));
            }
        }

        /// <summary>
        /// This is the last of the twelve limits. A new limit needs its own field and property, and
        /// its nameof name, because bindings find it by that name.
        /// </summary>
        public double MicHighBoostMaxAttenuation
        {
            get { return micHighBoostMaxAttenuation; }
            set
            {
                micHighBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MicHighBoostMaxAttenuation));
            }
        }
    }
}
