/*
 * Holds one dynamic EQ section for binding. Each setter stores its value and raises
 * PropertyChanged under the property's name, without any range check.
 */
namespace BlankApp.Models
{
    /// <summary>
    /// One dynamic EQ section: enable, start level in dB, start and release times and the
    /// compression ratio (a value of ValuesTab.RadatTab).
    /// </summary>
    public class DynamicEqualizationModel : BaseModel
    {
        /// <summary>
        /// This is an int rather than a bool: the enable state is kept as whatever number the
        /// caller sets.
        /// </summary>
        private int channelEnabled;
        /// <summary>
        /// It is signed, so levels below 0 dB are stored as they are.
        /// </summary>
        private int startupLevel;
        /// <summary>
        /// Both times are unsigned, from 0 to 65535, with no unit conversion done here.
        /// </summary>
        private ushort startTime;
        private ushort realseTime;
        private float dynamicRatio;

        public int ChannelEnabled
        {
            get { return channelEnabled; }
            set
            {
                channelEnabled = value;
                OnPropertyChanged(nameof(ChannelEnabled));
            }
        }

        public int StartupLevel
        {
            get { return startupLevel; }
            set
            {
                startupLevel = value;
                OnPropertyChanged(nameof(StartupLevel));
            }
        }

        public ushort StartTime
        {
            get { return startTime; }
            set
            {
                startTime = value;
                OnPropertyChanged(nameof(StartTime));
            }
        }

        public ushort RealseTime
        {
            get { return realseTime; }
            set
            {
                realseTime = value;
                OnPropertyChanged(nameof(RealseTime));
            }
        }

        /// <summary>
        /// The float is stored as given, so a value that is not in ValuesTab.RadatTab is not turned
        /// away here.
        /// </summary>
        public float DynamicRatio
        {
            get { return dynamicRatio; }
            set
            {
                dynamicRatio = value;
                OnPropertyChanged(nameof(DynamicRatio));
            }
        }
    }
}
