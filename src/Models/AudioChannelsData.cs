namespace BlankApp.Models
{
    /// <summary>
    /// A hidden-page preset file (.h1EQdat): the curves of the three hidden channels.
    /// </summary>
    public class AudioChannelsData
    {
        public EQModel MusicHidden { get; set; }
        public EQModel MICAHidden { get; set; }
        public EQModel MICBHidden { get; set; }
    }
}
