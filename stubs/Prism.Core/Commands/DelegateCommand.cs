// Stand-in for Prism.Commands.DelegateCommand and DelegateCommand<T>, written from the program's calls.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// A command that runs an action. The program never gives a can-execute test, so it can always run.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        /// <summary>
        /// Never raised: CanExecute is always true, so it never changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Runs the action.
        /// </summary>
        public void Execute()
        {
            executeMethod();
        }

        public bool CanExecute()
        {
            return true;
        }

        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }

    /// <summary>
    /// A command that runs an action with the command parameter as a T.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        /// <summary>
        /// Never raised: CanExecute is always true, so it never changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Runs the action with the parameter.
        /// </summary>
        public void Execute(T parameter)
        {
            executeMethod(parameter);
        }

        public bool CanExecute(T parameter)
        {
            return true;
        }

        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// A null parameter (no CommandParameter in XAML) becomes default(T); anything else must be a T.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            Execute(parameter == null ? default : (T)parameter);
        }
    }
}
