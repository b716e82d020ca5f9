/*
 * Checks a hide code typed into a Prism dialog when Enter is pressed. The command compares the
 * bound ManagerPasswprd text with the two manager codes held by NLogConfig. On a match it raises
 * the success flag and stores the code in the GlobalParameter singleton. It then closes the dialog
 * with OK and passes the flag as the IsShowHidDialog parameter.
 */
using BlankApp.Common;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;

namespace BlankApp.DialogViewModels
{
    public class ShowHidDialogViewModel : BindableBase, IDialogAware
    {
        string managerPasswprd;

        public string ManagerPasswprd
        {
            get { return managerPasswprd; }
            set { managerPasswprd = value; 
                RaisePropertyChanged(nameof(ManagerPasswprd));
            }
        }

        /// <summary>
        /// 输入隐藏是否正确
        /// </summary>
        public bool IsShowHidDialog {  get; set; }

        /// <summary>
        /// 回车按钮命令
        /// </summary>
        public DelegateCommand EnterKeyPressedCommand { get; set; }
       
        public string Title => "输入隐藏代码";

        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Closing is never blocked, so the dialog can be dismissed without entering any code.
        /// </summary>
        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }


        public ShowHidDialogViewModel()
        {
            EnterKeyPressedCommand = new DelegateCommand(() =>
            {
                // Exact, case-sensitive match against either manager code of UserConfig.ini; null
                // (nothing typed) matches neither.
                if (ManagerPasswprd == NLogConfig.ManagerCode || NLogConfig.LimitedManagerCode==ManagerPasswprd)
                {

                    // This is only ever set to true, so a failed attempt keeps whatever value this
                    // instance already held.
                    IsShowHidDialog=true;
                    GlobalParameter.Instance.HideModeString = ManagerPasswprd;  
                }

                DialogParameters parameters = new DialogParameters();
                parameters.Add("IsShowHidDialog",IsShowHidDialog);

                // The result is OK whether or not the code matched, so callers must read the
                // IsShowHidDialog parameter to tell success from failure.
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
                    });
        }

    }
}
