/*
 * Prism publish/subscribe event carrying one bool value as payload.
 */
using Prism.Events;

namespace BlankApp.Events
{
    public class ShowSpectrumEvent : PubSubEvent<bool>
    {
    }
}
