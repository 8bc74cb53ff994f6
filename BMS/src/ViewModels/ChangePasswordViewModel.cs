/*
 * Backs the change-password dialog. Three bound password fields are validated through
 * ValidationHelper, and the submit command stays disabled until the whole object is valid. On
 * execute, the fields go to the shared OauthViewModel, which posts them to the server. Success
 * shows a toast and closes the modal with result true; any exception is logged and shown as an
 * error toast instead.
 */
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace BMS.ViewModels
{
    internal class ChangePasswordViewModel : LocalizedViewModel, IChangePasswordViewModel
    {
        private readonly ILogger logger;
        private readonly IMainViewModel mainViewModel;
        private readonly IToasterHandler toasterHandler;

        private string oldPassword;
        private string newPassword;
        private string confirmPassword;

        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        public ChangePasswordViewModel(ILogger<ChangePasswordViewModel> logger, IMainViewModel mainViewModel, IOauthViewModel oauthViewModel, IToasterHandler toasterHandler, IResourceManager resourceManager) : base(resourceManager)
        {
            this.logger = logger;
            this.mainViewModel = mainViewModel;
            this.toasterHandler = toasterHandler;
            OauthViewModel = oauthViewModel;
            // CanExecute reruns whole-object validation every time RaiseCanExecuteChanged fires,
            // so the button reflects all three fields at once, not just the one last edited.
            ChangePasswordCommand = new DelegateCommand(ChangePasswordExecute, () => ValidationHelper.IsValid(this));
        }

        public IOauthViewModel OauthViewModel { get; }

        public DelegateCommand ChangePasswordCommand { get; }

        [DataType(DataType.Password)]
        [FieldId("Old password")]
        [RequiredProperty]
        public string OldPassword
        {
            get { return oldPassword; }
            set { SetProperty(ref oldPassword, value, RaiseCanExecuteChanged); }
        }

        /// <summary>
        /// The Compare attribute here and on ConfirmPassword makes each field's validity depend on
        /// the other field's current value.
        /// </summary>
        [DataType(DataType.Password)]
        [FieldId("New password")]
        [RequiredProperty]
        [Compare("ConfirmPassword")]
        public string NewPassword
        {
            get { return newPassword; }
            set { SetProperty(ref newPassword, value, RaiseCanExecuteChanged); }
        }


        [DataType(DataType.Password)]
        [FieldId("Confirm password")]
        [RequiredProperty]
        [Compare("NewPassword")]
        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set { SetProperty(ref confirmPassword, value, RaiseCanExecuteChanged); }
        }

        /// <summary>
        /// Raises PropertyChanged for all three fields, not only the edited one, so the view asks
        /// for every field's error again. For example, with NewPassword "abc" and ConfirmPassword
        /// "ab", both show a mismatch; typing "c" into ConfirmPassword must also clear
        /// NewPassword's error.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            RaisePropertyChanged(nameof(OldPassword));
            RaisePropertyChanged(nameof(NewPassword));
            RaisePropertyChanged(nameof(ConfirmPassword));
            ChangePasswordCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// This is async void so it can serve as a command handler. The catch keeps server and
        /// network failures from escaping, since nothing awaits this method and nothing could
        /// observe them.
        /// </summary>
        private async void ChangePasswordExecute()
        {
            try
            {
                await OauthViewModel.ChangePasswordAsync(OldPassword, NewPassword, ConfirmPassword);

                toasterHandler.Show(GetResourceSafe("Change password"), GetResourceSafe("Operation success"), ToastTypes.Success);
                mainViewModel.SetModalDialogResult<IChangePasswordView>(true);
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
                // The exception text goes through GetResourceSafe just like the fixed titles, so
                // server messages are looked up as resource keys.
                toasterHandler.Show(GetResourceSafe("Change password failed"), GetResourceSafe(ex.Message), ToastTypes.Error);
            }
        }
    }
}
