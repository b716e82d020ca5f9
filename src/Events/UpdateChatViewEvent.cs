/*
 * Prism publish/subscribe event whose payload is a string.
 */
namespace BlankApp.Events
{
    public class UpdateChatViewEvent : Prism.Events.PubSubEvent<string>
    {
    }
}
