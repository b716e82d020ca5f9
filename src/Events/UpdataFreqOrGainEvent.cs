/*
 * Prism event carrying a FreqOrGainModel: an int, a WPF key-event argument and a module name.
 */
using Prism.Events;


namespace BlankApp.Events
{
    public class UpdataFreqOrGainEvent : PubSubEvent<FreqOrGainModel>
    {
    }

    public class FreqOrGainModel
    {
        public int PEQ_N { get; set; }
        public System.Windows.Input.KeyEventArgs EventArgs { get; set; }
        public string ModuleName { get; set; }
    }
}
