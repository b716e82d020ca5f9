/*
 * Prism publish/subscribe event whose payload is one bool value.
 */
using Prism.Events;


namespace BlankApp.Events
{
    public class SaveModeEvent : PubSubEvent<bool>
    {
    }
}
