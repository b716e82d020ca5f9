/*
 * Prism event with an int payload; AdvancedView closes itself on 1.
 */
using Prism.Events;


namespace BlankApp.Events
{
    public class LoadingEvent : PubSubEvent<int>
    {
        public int type { get; set; }
    }
}
