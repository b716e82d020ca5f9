/*
 * Subscribes an action to UpdateParametersEvent for models whose NameSpace contains filterName,
 * which defaults to "Gain".
 */
using BlankApp.Events;

using BlankApp.Models;

using Prism.Events;

namespace BlankApp.Common;

public static class Extensions
{

    public static void UpdateControlRegion(this IEventAggregator aggregator, Action<MenuModel> action, string filterName = "Gain")
    {
        // The handler runs on the publisher's thread, and true keeps a strong reference to it.
        aggregator.GetEvent<UpdateParametersEvent>().Subscribe(action, ThreadOption.PublisherThread, true,




            (m) => m.NameSpace.Contains(filterName)
        );
    }








}
