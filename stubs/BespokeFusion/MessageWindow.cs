// Stand-in for BespokeFusion Material Message Box (not served here): the message window behind MaterialMessageBox, our own.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BespokeFusion
{
    /// <summary>
    /// A small borderless modal window: a coloured title bar (drag to move), the message, and OK
    /// (plus Cancel when asked). <see cref="Result"/> is OK only when OK was pressed.
    /// </summary>
    internal class MessageWindow : Window
    {
        private static readonly Brush NormalTitle = new SolidColorBrush(Color.FromRgb(0x3F, 0x51, 0xB5));
        private static readonly Brush ErrorTitle = new SolidColorBrush(Color.FromRgb(0xD3, 0x2F, 0x2F));

        /// <summary>OK when OK was pressed, otherwise Cancel (Cancel button, Esc).</summary>
        public MessageBoxResult Result { get; private set; } = MessageBoxResult.Cancel;

        public MessageWindow(string message, string title, bool isError, bool withCancel, bool isRTL)
        {
            Title = title;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            FlowDirection = isRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

            var titleBar = new Border
            {
                Background = isError ? ErrorTitle : NormalTitle,
                Padding = new Thickness(16, 10, 16, 10),
                Child = new TextBlock
                {
                    Text = title,
                    Foreground = Brushes.White,
                    FontSize = 16,
                    FontWeight = FontWeights.SemiBold,
                    TextWrapping = TextWrapping.Wrap,
                },
            };
            titleBar.MouseLeftButtonDown += (s, e) =>
            {
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            };

            var text = new TextBlock
            {
                Text = message,
                TextWrapping = TextWrapping.Wrap,
                MinWidth = 260,
                MaxWidth = 460,
                Margin = new Thickness(16),
                FontSize = 14,
            };

            var buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(16, 0, 16, 16),
            };
            var ok = new Button { Content = "OK", MinWidth = 80, Padding = new Thickness(8, 4, 8, 4), IsDefault = true, IsCancel = !withCancel };
            ok.Click += (s, e) =>
            {
                Result = MessageBoxResult.OK;
                Close();
            };
            buttons.Children.Add(ok);
            if (withCancel)
            {
                // IsCancel closes the dialog with DialogResult false; Result stays Cancel.
                var cancel = new Button { Content = "Cancel", MinWidth = 80, Padding = new Thickness(8, 4, 8, 4), Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
                buttons.Children.Add(cancel);
            }

            var panel = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(titleBar, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(titleBar);
            panel.Children.Add(buttons);
            panel.Children.Add(text);
            Content = panel;
        }
    }
}
