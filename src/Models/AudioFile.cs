using System.Collections.Generic;

namespace BlankApp.Models
{
    /// <summary>
    /// An EQ export of another program, read from the clipboard as JSON: delay, gain, polarity
    /// and its filters. Fields at -100 or below are unset, as are fields the export leaves out.
    /// </summary>
    public class AudioFile
    {
        public double delay { get; set; } = -100;
        public double gain { get; set; } = -100;
        public bool polar { get; set; }
        public List<AudioFileFilter> iir { get; set; } = new List<AudioFileFilter>();
    }

    /// <summary>
    /// One filter of an AudioFile: order -1 is an EQ band ("peak", "lowShelf", "hishelf", "by"),
    /// any other order a cut filter ("hpf..." or "lpf..." with its slope type).
    /// </summary>
    public class AudioFileFilter
    {
        public int order { get; set; }
        public string type { get; set; }
        public double freq { get; set; } = -100;
        public double gain { get; set; } = -100;
        public double q { get; set; } = -100;
    }
}
