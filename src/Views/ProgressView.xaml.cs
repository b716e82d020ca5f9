/*
 * Shows a control whose Context text element displays the constructor's string.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class ProgressView : UserControl
    {
        public ProgressView(string context)
        {
            InitializeComponent();
            Context.Text = context;
        }
    }
}
