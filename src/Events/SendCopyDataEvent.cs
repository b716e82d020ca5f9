/*
 * Prism event whose payload is a list of AudioChannels values.
 */
using BlankApp.Enums;
using Prism.Events;
using System.Collections.Generic;


namespace BlankApp.Events
{
    public class SendCopyDataEvent : PubSubEvent<List<AudioChannels>>
    {
    }
}
