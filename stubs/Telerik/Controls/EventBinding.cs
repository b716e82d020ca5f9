// Stand-in for Telerik UI for WPF (not served here): EventBinding, written from the program's calls.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Runs <see cref="Command"/> when the event <see cref="EventName"/> of the element it is attached
    /// to fires. A Freezable, so that bindings on it resolve against the element's DataContext and
    /// RelativeSource ancestors once it sits in <see cref="EventToCommandBehavior"/>.EventBindings.
    /// </summary>
    public class EventBinding : Freezable
    {
        /// <summary>Identifies <see cref="EventName"/>.</summary>
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            nameof(EventName), typeof(string), typeof(EventBinding), new PropertyMetadata(null, OnEventNameChanged));

        /// <summary>Identifies <see cref="Command"/>.</summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(EventBinding), new PropertyMetadata(null));

        /// <summary>Identifies <see cref="CommandParameter"/>.</summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(EventBinding), new PropertyMetadata(null));

        /// <summary>Identifies <see cref="PassEventArgsToCommand"/>.</summary>
        public static readonly DependencyProperty PassEventArgsToCommandProperty = DependencyProperty.Register(
            nameof(PassEventArgsToCommand), typeof(bool), typeof(EventBinding), new PropertyMetadata(false));

        private static readonly MethodInfo OnEventMethod =
            typeof(EventBinding).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        private DependencyObject _owner;
        private EventInfo _event;
        private Delegate _handler;

        /// <summary>The name of the CLR event of the element, e.g. "ValueChanged" or "SelectionChanged".</summary>
        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        /// <summary>The command run when the event fires.</summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>The parameter given to the command (unless <see cref="PassEventArgsToCommand"/>).</summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>When true, the event's arguments are the command's parameter.</summary>
        public bool PassEventArgsToCommand
        {
            get => (bool)GetValue(PassEventArgsToCommandProperty);
            set => SetValue(PassEventArgsToCommandProperty, value);
        }

        /// <summary>Listens to the event of <paramref name="owner"/>.</summary>
        internal void Attach(DependencyObject owner)
        {
            Detach();
            _owner = owner;
            Hook();
        }

        /// <summary>Stops listening.</summary>
        internal void Detach()
        {
            Unhook();
            _owner = null;
        }

        /// <inheritdoc />
        protected override Freezable CreateInstanceCore()
        {
            return new EventBinding();
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var binding = (EventBinding)d;
            if (binding._owner != null)
            {
                binding.Unhook();
                binding.Hook();
            }
        }

        /// <summary>
        /// Adds a handler of the event's own delegate type, bound to <see cref="OnEvent"/>; any
        /// (sender, args) delegate whose args derive from EventArgs fits.
        /// </summary>
        private void Hook()
        {
            if (_owner == null || string.IsNullOrEmpty(EventName))
                return;
            _event = _owner.GetType().GetEvent(EventName)
                ?? throw new InvalidOperationException($"{_owner.GetType().Name} has no event named {EventName}.");
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, OnEventMethod);
            _event.AddEventHandler(_owner, _handler);
        }

        private void Unhook()
        {
            if (_event != null && _handler != null)
                _event.RemoveEventHandler(_owner, _handler);
            _event = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            ICommand command = Command;
            object parameter = PassEventArgsToCommand ? e : CommandParameter;
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
