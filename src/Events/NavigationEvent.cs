/*
 * Prism publish/subscribe event whose payload is a single string.
 */
using Prism.Events;


namespace BlankApp.Events
{
    public class NavigationEvent : PubSubEvent<string>
    {
    }
}
