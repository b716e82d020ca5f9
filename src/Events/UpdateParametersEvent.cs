/*
 * Prism event whose payload is a MenuModel instance from BlankApp.Models.
 */
using BlankApp.Models;
using Prism.Events;

namespace BlankApp.Events
{
    public class UpdateParametersEvent : PubSubEvent<MenuModel>
    {
    }
}
