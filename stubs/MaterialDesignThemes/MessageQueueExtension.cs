// Stand-in for MaterialDesignThemes (not served here): the {md:MessageQueue} markup extension, written from the program's calls.
using System;
using System.Windows.Markup;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>Gives a new <see cref="SnackbarMessageQueue"/>, as in <c>MessageQueue="{md:MessageQueue}"</c>.</summary>
    [MarkupExtensionReturnType(typeof(SnackbarMessageQueue))]
    public class MessageQueueExtension : MarkupExtension
    {
        /// <summary>Returns a new, empty queue.</summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new SnackbarMessageQueue();
        }
    }
}
