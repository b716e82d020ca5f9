/*
 * Holds one EQ curve for binding. Its bands sit in GFQT, and the cut filters and bypass are plain
 * values beside them. Each setter stores its value and raises PropertyChanged under the property's
 * name. GFQT starts out null, so it must be assigned before code such as GQFTColor.SetPEQColor
 * walks it.
 */
using BlankApp.helps;

namespace BlankApp.Models
{
    /// <summary>
    /// One EQ curve: its bands, the high-pass (L_VAL, LType) and low-pass (H_VAL, HType)
    /// filters and the bypass. Name ties the curve to the page and chart that show it.
    /// </summary>
    public class EQModel : BaseModel
    {
        private string name;
        private ItemsChangeObservableCollection<GFQModel> gFQT;
        private int amountOfDot;
        private int lType;
        private int l_VAL;
        private int hType;
        private int h_VAL;
        private bool isDrawHL;
        private bool byBass;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Setting this replaces the whole collection and raises a change for GFQT. Editing a band
        /// inside the collection does not go through this setter.
        /// </summary>
        public ItemsChangeObservableCollection<GFQModel> GFQT
        {
            get { return gFQT; }
            set
            {
                gFQT = value;
                OnPropertyChanged(nameof(GFQT));
            }
        }

        /// <summary>
        /// This is a count stored as given; nothing here ties it to GFQT.Count.
        /// </summary>
        public int AmountOfDot
        {
            get { return amountOfDot; }
            set
            {
                amountOfDot = value;
                OnPropertyChanged(nameof(AmountOfDot));
            }
        }

        /// <summary>
        /// The type and the frequency are separate properties, so changing the type leaves L_VAL as
        /// it was, and the same holds for HType and H_VAL.
        /// </summary>
        public int LType
        {
            get { return lType; }
            set
            {
                lType = value;
                OnPropertyChanged(nameof(LType));
            }
        }

        public int L_VAL
        {
            get { return l_VAL; }
            set
            {
                l_VAL = value;
                OnPropertyChanged(nameof(L_VAL));
            }
        }

        public int HType
        {
            get { return hType; }
            set
            {
                hType = value;
                OnPropertyChanged(nameof(HType));
            }
        }

        public int H_VAL
        {
            get { return h_VAL; }
            set
            {
                h_VAL = value;
                OnPropertyChanged(nameof(H_VAL));
            }
        }

        /// <summary>
        /// This bool is stored as given and changes no other value here.
        /// </summary>
        public bool IsDrawHL
        {
            get { return isDrawHL; }
            set
            {
                isDrawHL = value;
                OnPropertyChanged(nameof(IsDrawHL));
            }
        }

        /// <summary>
        /// Turning bypass on changes only this flag; the bands and filters stay as they are.
        /// </summary>
        public bool ByBass
        {
            get { return byBass; }
            set
            {
                byBass = value;
                OnPropertyChanged(nameof(ByBass));
            }
        }
    }
}
