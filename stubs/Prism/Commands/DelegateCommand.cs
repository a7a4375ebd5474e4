// Replacement of Prism's Prism.Commands.DelegateCommand and DelegateCommand<T> (Prism is not
// served here): ICommand over an action and an optional can-execute check.
using System;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        // Captured where the command is built (the UI thread for view models), so that
        // CanExecuteChanged reaches the controls on their own thread.
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
            {
                return;
            }
            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            {
                _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod = null)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            // A null check here means the command can always execute, whereas Prism's constructor
            // throws ArgumentNullException when canExecuteMethod is passed as null.
            _canExecuteMethod = canExecuteMethod;
        }

        public override bool CanExecute(object parameter) => _canExecuteMethod?.Invoke() ?? true;

        public override void Execute(object parameter) => _executeMethod();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        /// <summary>
        /// This stub accepts any T, whereas Prism's DelegateCommand&lt;T&gt; constructor throws
        /// InvalidCastException when T is a non-nullable value type.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod;
        }

        public override bool CanExecute(object parameter) => _canExecuteMethod == null || _canExecuteMethod((T)parameter);

        public override void Execute(object parameter) => _executeMethod((T)parameter);
    }
}
