/*
 * Code-behind for the hide-code dialog view; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace BlankApp.Dialog
{
    /// <summary>
    /// ShowHidDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ShowHidDialog : UserControl
    { 
        public ShowHidDialog()
        {
            InitializeComponent();
        }
    }
}
