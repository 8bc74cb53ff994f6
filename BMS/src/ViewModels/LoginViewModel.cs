/*
 * Backs the login dialog and gates features by role. LoginCommand sends the username and password
 * to the shared OauthViewModel, closes the modal with result true on success, and reports failures
 * as toasts; the password is cleared afterwards either way. HasAccess is the entry point for role
 * checks: it opens this dialog when the role is missing, then reports whether the role is held
 * afterwards.
 */
using BMS.Logic.Services;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;

namespace BMS.ViewModels
{
    internal class LoginViewModel : LocalizedViewModel, ILoginViewModel, IDataErrorInfo
    {
        private readonly ILogger logger;
        private readonly IMainViewModel mainViewModel;
        private readonly IToasterHandler toasterHandler;

        private string username;
        private string password;

        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        public LoginViewModel(ILogger<LoginViewModel> logger, IOauthViewModel oauthViewModel, IResourceManager resourceManager, IMainViewModel mainViewModel, IToasterHandler toasterHandler) : base(resourceManager)
        {
            this.logger = logger;
            OauthViewModel = oauthViewModel;
            this.mainViewModel = mainViewModel;
            this.toasterHandler = toasterHandler;
            LoginCommand = new DelegateCommand(LoginExecute, () => ValidationHelper.IsValid(this, nameof(Username)) && ValidationHelper.IsValid(this, nameof(Password)));
            ForgottenPasswordCommand = new DelegateCommand(ForgottenPasswordExecute);
        }

        public IOauthViewModel OauthViewModel { get; }

        public DelegateCommand LoginCommand { get; }

        public DelegateCommand ForgottenPasswordCommand { get; }

        [FieldId("Username")]
        [RequiredProperty]
        public string Username
        {
            get { return username; }
            // Each edit of either field re-evaluates LoginCommand's CanExecute. For example,
            // clearing Username disables the login button at once.
            set { SetProperty(ref username, value, CommandsRaiseCanExecuteChanged); }
        }

        [FieldId("Password")]
        [RequiredProperty]
        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value, CommandsRaiseCanExecuteChanged); }
        }

        private void CommandsRaiseCanExecuteChanged()
        {
            LoginCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Opens the login modal whenever the role is missing, including for a user who is logged
        /// on but lacks the role. The role is read again after ShowModal instead of reusing the
        /// first result, so a login made through the dialog by the time it returns can grant
        /// access. If the role is still missing, an access-denied toast is shown and false is
        /// returned.
        /// </summary>
        public bool HasAccess(string role)
        {
            if (!OauthViewModel.IsInRole(role))
            {
                mainViewModel.ShowModal<ILoginView>(this);
            }

            bool ret = OauthViewModel.IsInRole(role);
            if (!ret)
            {
                toasterHandler.Show(GetResourceSafe("Operation failed"), GetResourceSafe("Access denied"), ToastTypes.Error);
            }

            return ret;
        }

        /// <summary>
        /// This is async void because it is a command handler. The catch keeps login failures, such
        /// as a rejected token request, from escaping unobserved.
        /// </summary>
        private async void LoginExecute()
        {
            try
            {
                await OauthViewModel.LoginAsync(Username, Password);

                toasterHandler.Show(GetResourceSafe("Login"), GetResourceSafe("Operation success"), ToastTypes.Success);
                mainViewModel.SetModalDialogResult<ILoginView>(true);
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
                toasterHandler.Show(GetResourceSafe("Login failed"), GetResourceSafe(ex.Message), ToastTypes.Error);
            }
            finally
            {
                // This runs on success and failure alike, so the typed password does not remain in
                // the view model. Going through the setter also re-evaluates LoginCommand.
                Password = string.Empty;
            }
        }

        private void ForgottenPasswordExecute()
        {
            // The forgotten-password view model is resolved from the service locator at click time
            // rather than injected in the constructor.
            IForgottenPasswordViewModel forgottenPasswordViewModel = ServiceLocator.GetService<IForgottenPasswordViewModel>();
            mainViewModel.ShowModal<IForgottenPasswordView>(forgottenPasswordViewModel);
        }
    }
}
