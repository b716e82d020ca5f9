/*
 * Prism event with a bool payload, published under the name UpdateLang.
 */
using Prism.Events;

namespace BlankApp.Events
{
    public class UpdateLang : PubSubEvent<bool>
    {
    }

}
