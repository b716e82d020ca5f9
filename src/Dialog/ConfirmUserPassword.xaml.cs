/*
 * Password gate window: the text box accepts only digit input, the confirm button closes the
 * window only when the text equals GlobalParameter.Instance.PassWord, and the other button ends
 * the whole process with exit code 0.
 */
using BlankApp.Common;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace BlankApp.Dialog
{
    /// <summary>
    /// ConfirmUserPassword.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmUserPassword : Window
    {
        public ConfirmUserPassword()
        {
            InitializeComponent();
        }

        //禁止输入非数字
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]");
            // Any character outside 0–9 in the typed text marks the input handled, so it never
            // reaches the box.
            e.Handled = regex.IsMatch(e.Text);
        }




        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (Password.Text != GlobalParameter.Instance.PassWord)
            {
                // Lang 0 picks the Chinese message and title, any other value English; the window
                // stays open after a mismatch.
                String Msg = NLogConfig.Lang == 0 ? "当前密码不匹配" : "The current  password does not match.";
                String title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                BespokeFusion.MaterialMessageBox.ShowError(Msg, title);
                return;
            }
                
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }
    }
}
