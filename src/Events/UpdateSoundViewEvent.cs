/*
 * Prism event carrying a SoundModel: an array of doubles plus a module name.
 */
using Prism.Events;

namespace BlankApp.Events
{
    public class UpdateSoundViewEvent : PubSubEvent<SoundModel>
    {
    }

    public class SoundModel
    {
        public double[] SoundSources { get; set; }
        public string ModuleName { get; set; }
    }
}
