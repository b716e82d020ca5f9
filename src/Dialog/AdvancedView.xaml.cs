/*
 * Code-behind for a dialog window that can be dragged by its title area, closed by a button, or
 * closed from elsewhere when a LoadingEvent carrying 1 is published. Closing it by any route turns
 * hit testing back on for the application's main window.
 */
using BlankApp.Events;
using BlankApp.ViewModels;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Windows;
using System.Windows.Input;

namespace BlankApp.Dialog
{
    /// <summary>
    /// AdvancedView.xaml 的交互逻辑
    /// </summary>
    public partial class AdvancedView : Window
    {
        public IEventAggregator Aggregator { get; }

        public AdvancedView()
        {
            InitializeComponent();
            DataContext = new AdvancedViewModel();
            Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
            // No ThreadOption is passed, so Prism runs this handler on whichever thread publishes;
            // any value other than 1 is ignored.
            Aggregator.GetEvent<LoadingEvent>().Subscribe(value =>
            {
                if (1 == value)
                    this.Close();
            });
        }
        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void InputPanelClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        protected override void OnClosed(EventArgs e)
        {
            Application.Current.MainWindow.IsHitTestVisible = true;
            base.OnClosed(e);
        }
        /// <summary>
        /// Plays the FeedbackAnimation storyboard from the window's resources, with this window as
        /// its containing object.
        /// </summary>
        public void TriggerFeedback()
        {
            ((System.Windows.Media.Animation.Storyboard)Resources["FeedbackAnimation"]).Begin(this);
        }
    }
}
