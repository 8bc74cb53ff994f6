/*
 * Generic ICommand that forwards WPF-style untyped calls to typed delegates, converting the object
 * parameter to T first. Execute re-checks CanExecute, so a disabled command does nothing even if
 * it is invoked directly. CanExecuteChanged is raised only on request, through
 * RaiseCanExecuteChanged. The non-generic subclass adapts parameterless delegates by ignoring the
 * parameter.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Input;
using BMS.ViewModels;

namespace BMS.MVVM
{
    public class DelegateCommand<T> : ICommand
    {
        protected readonly Func<T, bool> CanExecuteMethod;
        protected readonly Action<T> ExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            // Throws only when both delegates are null; a command with only a CanExecute delegate
            // is accepted, and executing it does nothing.
            if (executeMethod == null && canExecuteMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            ExecuteMethod = executeMethod;
            CanExecuteMethod = canExecuteMethod;
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(GetGenericParameter(parameter));
        }

        private event EventHandler canExecuteChanged;

        public event EventHandler CanExecuteChanged
        {
            add
            {
                canExecuteChanged += value;
            }

            remove
            {
                canExecuteChanged -= value;
            }
        }

        void ICommand.Execute(object parameter)
        {
            Execute(GetGenericParameter(parameter));
        }

        protected virtual bool CanExecute(T parameter)
        {
            // A missing predicate means the command is always enabled.
            return CanExecuteMethod == null || CanExecuteMethod(parameter);
        }

        protected virtual void Execute(T parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            if (ExecuteMethod != null)
            {
                ExecuteMethod(parameter);
            }
        }

        private static T GetGenericParameter(object parameter)
        {
            // Nullable<T> is unwrapped so that, for example, T = int? with parameter "5" converts
            // to the int 5 and then casts to int?.
            Type underlyingType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // A string given for an enum T is parsed case-sensitively (ignoreCase false). For
            // example "Active" matches Active but not ACTIVE, and an unknown name throws.
            if (underlyingType.IsEnum && parameter is string)
            {
                parameter = Enum.Parse(underlyingType, (string)parameter, false);
            }
            else if (parameter is IConvertible && !typeof(T).IsAssignableFrom(parameter.GetType()))
            {
                // Other convertible values of a different type are converted with the invariant
                // culture. For example T = double and "1.5" gives 1.5 whatever the UI culture is.
                parameter = Convert.ChangeType(parameter, underlyingType, CultureInfo.InvariantCulture);
            }

            // A null parameter becomes default(T), which is 0 or false for value types.
            if (parameter != null)
                return (T)parameter;

            return default(T);
        }

        public void RaiseCanExecuteChanged()
        {
            // When a UI context is set, the event is posted, so handlers run later on that
            // context's thread. Without one, they run at once on the caller's thread.
            var context = UiHelper.SynchronizationContext;
            if(context == null)
            {
                canExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                context.Post(c => canExecuteChanged?.Invoke(this, EventArgs.Empty), null);
            }
        }
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// Each wrapper lambda discards the object parameter the base class passes, and a null
        /// delegate stays null, so the base null rules still apply.
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(executeMethod != null ? new Action<object>(o => executeMethod()) : null,
                  canExecuteMethod != null ? new Func<object, bool>(o => canExecuteMethod()) : null)
        {
        }
    }


}
