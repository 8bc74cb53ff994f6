/*
 * Command that adds a role check to DelegateCommand. When executed, it first applies the usual
 * CanExecute test, then asks the login view model from the service locator whether the current
 * user has Role. The delegate runs only if both pass. CanExecute itself never looks at Role, so
 * enablement in the UI does not depend on permissions.
 */
using System;
using BMS.Logic.Services;
using BMS.MVVM.Interfaces;

namespace BMS.MVVM
{
    public class PermissionCommand<T> : DelegateCommand<T>
    {
        public PermissionCommand(string role, Action<T> executeMethod)
            : this(role, executeMethod, null)
        {
        }

        public PermissionCommand(string role, Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(executeMethod, canExecuteMethod)
        {
            Role = role;
        }
        public string Role { get; }

        protected override void Execute(T parameter)
        {
            if (!CanExecute(parameter)) return;
            // The login view model is resolved on every execution rather than cached, so the check
            // reflects whoever is logged in at that moment.
            var service = ServiceLocator.GetService<ILoginViewModel>();
            // Denied access returns silently, with no message or exception.
            if (!service.HasAccess(Role))
            {
                return;
            }

            if (ExecuteMethod != null)
            {
                ExecuteMethod(parameter);
            }
        }
    }
    
    public class PermissionCommand : PermissionCommand<object>
    {
        public PermissionCommand(string role, Action executeMethod)
            : this(role, executeMethod, null)
        {
        }

        /// <summary>
        /// Parameterless delegates are wrapped to ignore the object parameter, as in the
        /// non-generic DelegateCommand.
        /// </summary>
        public PermissionCommand(string role, Action executeMethod, Func<bool> canExecuteMethod)
            : base(role,  executeMethod != null ? new Action<object>(o => executeMethod()) : null,
                 canExecuteMethod != null ? new Func<object, bool>(o => canExecuteMethod()) : null)
        {
        }
    }


}
