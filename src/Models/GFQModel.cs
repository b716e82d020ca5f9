/*
 * Holds one EQ band as a bindable object. Each setter stores its value and then calls
 * OnPropertyChanged from BaseModel with that property's own name. No setter compares the old and
 * new values, so a listener is told of every write, including one that leaves the value unchanged.
 * When the band is written or read with System.Text.Json, every public property takes part except
 * PEQColor, which is skipped.
 */
using System.Text.Json.Serialization;
using BlankApp.Common;

namespace BlankApp.Models
{
    /// <summary>
    /// One EQ band: number (from 1), filter type, frequency, gain in dB, Q and S. HideHeight and
    /// TopHideHeight are the cut and boost bar heights the settings page draws; PEQColor marks
    /// the selected band (GQFTColor).
    /// </summary>
    public class GFQModel : BaseModel
    {
        private int num;
        private int pEQ_T;
        private int freq;
        private float gain;
        private float qValue;
        private float sValue;
        private double hideHeight;
        private double topHideHeight;
        /// <summary>
        /// Starts as GQFTColor.Plain. JsonIgnore on PEQColor means this colour is never saved or
        /// read back. A band created from JSON therefore shows as unselected until something sets
        /// PEQColor.
        /// </summary>
        private string pEQColor = GQFTColor.Plain;

        public int Num
        {
            get { return num; }
            set
            {
                num = value;
                OnPropertyChanged(nameof(Num));
            }
        }

        public int PEQ_T
        {
            get { return pEQ_T; }
            set
            {
                pEQ_T = value;
                OnPropertyChanged(nameof(PEQ_T));
            }
        }

        public int Freq
        {
            get { return freq; }
            set
            {
                freq = value;
                OnPropertyChanged(nameof(Freq));
            }
        }

        public float Gain
        {
            get { return gain; }
            set
            {
                gain = value;
                OnPropertyChanged(nameof(Gain));
            }
        }

        public float QValue
        {
            get { return qValue; }
            set
            {
                qValue = value;
                OnPropertyChanged(nameof(QValue));
            }
        }

        public float SValue
        {
            get { return sValue; }
            set
            {
                sValue = value;
                OnPropertyChanged(nameof(SValue));
            }
        }

        public double HideHeight
        {
            get { return hideHeight; }
            set
            {
                hideHeight = value;
                OnPropertyChanged(nameof(HideHeight));
            }
        }

        public double TopHideHeight
        {
            get { return topHideHeight; }
            set
            {
                topHideHeight = value;
                OnPropertyChanged(nameof(TopHideHeight));
            }
        }

        /// <summary>
        /// Leaving the colour out of the JSON means the saved data holds only the band's values,
        /// not which band was selected.
        /// </summary>
        [JsonIgnore]
        public string PEQColor
        {
            get { return pEQColor; }
            set
            {
                pEQColor = value;
                OnPropertyChanged(nameof(PEQColor));
            }
        }
    }
}
