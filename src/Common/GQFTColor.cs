using BlankApp.Models;

namespace BlankApp.Common
{
    /// <summary>
    /// Marks the selected band of a curve: its PEQColor turns highlighted and the others plain.
    /// An index outside the bands (-1 none, 100 high-pass point, 200 low-pass point) marks none.
    /// </summary>
    public static class GQFTColor
    {
        public const string Selected = "#FFFF8C00";
        public const string Plain = "#FF4682B4";

        public static void SetPEQColor(EQModel eq, int peqN)
        {
            for (int i = 0; i < eq.GFQT.Count; i++)
            {
                eq.GFQT[i].PEQColor = i == peqN ? Selected : Plain;
            }
        }
    }
}
