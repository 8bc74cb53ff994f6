/*
 * Backs the forgotten-password dialog, which has one required email field. Its command is enabled
 * only while ValidationHelper finds the object valid. Executing the command shows a success toast
 * and closes the modal with result true. Any exception from those steps is logged and reported as
 * an error toast.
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
    internal class ForgottenPasswordViewModel : LocalizedViewModel, IForgottenPasswordViewModel
    {
        private readonly ILogger logger;
        private readonly IMainViewModel mainViewModel;
        private readonly IToasterHandler toasterHandler;

        private string email;

        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        public ForgottenPasswordViewModel(ILogger<ForgottenPasswordViewModel> logger, IMainViewModel mainViewModel, IOauthViewModel oauthViewModel, IToasterHandler toasterHandler, IResourceManager resourceManager) : base(resourceManager)
        {
            this.logger = logger;
            this.mainViewModel = mainViewModel;
            this.toasterHandler = toasterHandler;
            OauthViewModel = oauthViewModel;
            // Whole-object validation here covers only the Email property, because it is the only
            // validated field.
            ResetPasswordCommand = new DelegateCommand(ResetPasswordExecute, () => ValidationHelper.IsValid(this));
        }

        public IOauthViewModel OauthViewModel { get; }

        public DelegateCommand ResetPasswordCommand { get; }

        [DataType(DataType.EmailAddress)]
        [FieldId("Email")]
        [RequiredProperty]
        public string Email
        {
            get { return email; }
            set { SetProperty(ref email, value, RaiseCanExecuteChanged); }
        }

        /// <summary>
        /// Re-raises Email's PropertyChanged and refreshes the command's CanExecute after each
        /// edit. The button therefore enables as soon as the address passes validation and disables
        /// again when it stops passing.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            RaisePropertyChanged(nameof(Email));
            ResetPasswordCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Unlike the other dialog handlers, this one is synchronous, because nothing in it is
        /// awaited. The catch still reports any failure of the toast or dialog-result calls.
        /// </summary>
        private void ResetPasswordExecute()
        {
            try
            {
                toasterHandler.Show(GetResourceSafe("Reset password"), GetResourceSafe("Operation success"), ToastTypes.Success);
                // Result true closes the modal the same way the login and change-password dialogs
                // do on success.
                mainViewModel.SetModalDialogResult<IForgottenPasswordView>(true);
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
                toasterHandler.Show(GetResourceSafe("Reset password failed"), GetResourceSafe(ex.Message), ToastTypes.Error);
            }
        }
    }
}
