/*
 * Holds reverb settings as properties: a volume and phase for the reverb and for its direct sound,
 * a pre-delay and a reverb time. Each setter stores its value and then calls the inherited
 * OnPropertyChanged with the property's name, without range or equality checks.
 */
namespace BlankApp.Models
{
    public class ReverbModel:BaseModel
    {
        public ReverbModel() 
        {
            
        }

        /// <summary>
        /// No initialisers, so every value starts at zero; all are ints except ReverbTime.
        /// </summary>
        private int reverbVolume;
        private int reverbPhase;
        private int reverbDirectSound;
        private int reverbDirectSoundPhase;
        private int reverbPreDelay;
        private double reverbTime;

        /// <summary>
        /// Unlike OutPutModel's UInt16 ReverbVolume, this one is a signed int and can hold negative
        /// values.
        /// </summary>
        public int ReverbVolume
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
        public int ReverbDirectSound
        {
            get { return reverbDirectSound; }
            set
            {
                reverbDirectSound = value;
                OnPropertyChanged(nameof(ReverbDirectSound));
            }
        }

        public int ReverbDirectSoundPhase
        {
            get { return reverbDirectSoundPhase; }
            set
            {
                reverbDirectSoundPhase = value;
                OnPropertyChanged(nameof(ReverbDirectSoundPhase));
            }
        }
        public int ReverbPreDelay
        {
            get { return reverbPreDelay; }
            set
            {
                reverbPreDelay = value;
                OnPropertyChanged(nameof(ReverbPreDelay));
            }
        }
        /// <summary>
        /// The only double here, so fractional reverb times can be stored.
        /// </summary>
        public double ReverbTime
        {
            get { return reverbTime; }
            set
            {
                reverbTime = value;
                OnPropertyChanged(nameof(ReverbTime));
            }
        }

    }
}
