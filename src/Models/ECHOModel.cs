/*
 * Holds Echo A or Echo B settings for binding. All nine values are ints, stored as given and
 * announced through PropertyChanged under their property names. The right-channel pre-delay and
 * delay are separate from EchoPreDelay and EchoDelayTime, so the two sides can differ.
 */
namespace BlankApp.Models
{
    /// <summary>
    /// Echo A or B settings, in the units the effect page shows.
    /// </summary>
    public class ECHOModel : BaseModel
    {
        /// <summary>
        /// Levels and phases come in pairs: the echo and the direct sound each have a volume and a
        /// phase.
        /// </summary>
        private int echoVolume;
        private int echoPhase;
        private int echoDirectSound;
        private int echoDirectSoundPhase;
        /// <summary>
        /// This is the pre-delay and delay time pair for the echo; the right channel has its own
        /// pair below.
        /// </summary>
        private int echoPreDelay;
        private int echoDelayTime;
        /// <summary>
        /// It is an int in the page's units, and nothing here limits its range.
        /// </summary>
        private int echoRepeatRatio;
        private int rightChannelPreDelay;
        private int rightChannelDelay;

        /// <summary>
        /// Setting the same value again still raises PropertyChanged.
        /// </summary>
        public int EchoVolume
        {
            get { return echoVolume; }
            set
            {
                echoVolume = value;
                OnPropertyChanged(nameof(EchoVolume));
            }
        }

        public int EchoPhase
        {
            get { return echoPhase; }
            set
            {
                echoPhase = value;
                OnPropertyChanged(nameof(EchoPhase));
            }
        }

        public int EchoDirectSound
        {
            get { return echoDirectSound; }
            set
            {
                echoDirectSound = value;
                OnPropertyChanged(nameof(EchoDirectSound));
            }
        }

        public int EchoDirectSoundPhase
        {
            get { return echoDirectSoundPhase; }
            set
            {
                echoDirectSoundPhase = value;
                OnPropertyChanged(nameof(EchoDirectSoundPhase));
            }
        }

        public int EchoPreDelay
        {
            get { return echoPreDelay; }
            set
            {
                echoPreDelay = value;
                OnPropertyChanged(nameof(EchoPreDelay));
            }
        }

        public int EchoDelayTime
        {
            get { return echoDelayTime; }
            set
            {
                echoDelayTime = value;
                OnPropertyChanged(nameof(EchoDelayTime));
            }
        }

        public int EchoRepeatRatio
        {
            get { return echoRepeatRatio; }
            set
            {
                echoRepeatRatio = value;
                OnPropertyChanged(nameof(EchoRepeatRatio));
            }
        }

        /// <summary>
        /// It is kept apart from EchoPreDelay, so setting one leaves the other as it was.
        /// </summary>
        public int RightChannelPreDelay
        {
            get { return rightChannelPreDelay; }
            set
            {
                rightChannelPreDelay = value;
                OnPropertyChanged(nameof(RightChannelPreDelay));
            }
        }

        public int RightChannelDelay
        {
            get { return rightChannelDelay; }
            set
            {
                rightChannelDelay = value;
                OnPropertyChanged(nameof(RightChannelDelay));
            }
        }
    }
}
