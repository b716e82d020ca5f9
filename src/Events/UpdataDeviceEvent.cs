/*
 * Prism event carrying a PCLoadMode: a visibility flag and a message text.
 */
using Prism.Events;

namespace BlankApp.Events
{
    public class UpdataDeviceEvent : PubSubEvent<PCLoadMode>
    {
    }
    public class PCLoadMode
    {
        public bool IsShow { get; set; }
        public string Message { get; set; }
    }


}
