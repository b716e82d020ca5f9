// Stand-in for MaterialDesignThemes (not served here): DialogHost, written from the program's calls.
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Shows its Content; while <see cref="IsOpen"/> is true it lays a dimming overlay over the content,
    /// shows <see cref="DialogContent"/> centred on it and disables the content, so it takes no input.
    /// The look is the template in Themes/Generic.xaml.
    /// </summary>
    public class DialogHost : ContentControl
    {
        /// <summary>Whether the dialog is shown.</summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DialogHost),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>What the dialog shows.</summary>
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(
            nameof(DialogContent), typeof(object), typeof(DialogHost), new PropertyMetadata(null));

        static DialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(typeof(DialogHost)));
        }

        /// <summary>Whether the dialog is shown.</summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>What the dialog shows.</summary>
        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }
    }
}
