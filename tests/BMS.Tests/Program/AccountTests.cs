/*
 * Drives the login, role check, token refresh, change password and forgotten password view models
 * against the test backend. SignedIn.StartAsync returns the program and the backend, signed in as
 * the given user, or not signed in at all for null. Results are read from the toasts the program
 * raises, one Next call per toast.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using BMS.Abstractions.Interfaces;
using BMS.MVVM.Interfaces;
using BMS.ViewModels;
using Ixledex.Device.Service.Interfaces;
using Ixledex.Http;
using Xunit;

namespace BMS.Tests.Program
{
    public class AccountTests
    {
        [Fact]
        public async Task LoginReadsNameAndRolesFromTheToken()
        {
            var (program, backend) = await SignedIn.StartAsync(null);
            await using var _b = backend;
            var login = (LoginViewModel)program.Get<ILoginViewModel>();
            // Login stays disabled until both the username and the password are set.
            Assert.False(login.LoginCommand.Can());
            login.Username = "operator";
            Assert.False(login.LoginCommand.Can());

            login.Password = "wrong";
            login.LoginCommand.Run();
            // A wrong password gives an error toast that carries the backend's invalid_grant
            // error, and the user stays logged off.
            var failed = program.Toaster.Next();
            Assert.Equal(("Login failed", ToastTypes.Error), (failed.Title, failed.Type));
            Assert.Contains("invalid_grant", failed.Message);
            Assert.False(login.OauthViewModel.IsLoggedOn);

            login.Password = "operator";
            login.LoginCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            // The shown name and the roles come from the issued token: operator has the operator
            // role but not admin.
            Assert.Equal("Olga Operator", login.OauthViewModel.LoggedOn);
            Assert.True(login.OauthViewModel.IsInRole("bms.role.operator"));
            Assert.False(login.OauthViewModel.IsInRole("bms.role.admin"));
            // The password is cleared after a successful login; the test polls until it is empty.
            Wait.Until(() => login.Password == string.Empty);
        }

        [Fact]
        public async Task MissingRoleOpensTheLoginDialogThenRefuses()
        {
            var (program, backend) = await SignedIn.StartAsync("operator");
            await using var _b = backend;
            var login = (LoginViewModel)program.Get<ILoginViewModel>();

            // With the admin role missing, HasAccess opens the login dialog as a modal; it is not
            // signed in there, so access is refused with a toast.
            Assert.False(login.HasAccess(ILoginViewModel.Admin));
            Assert.Equal(typeof(ILoginView), Assert.Single(program.Window.Modals));
            Assert.Equal(("Operation failed", "Access denied"), program.Toaster.Next() is var t ? (t.Title, t.Message) : default);

            // This time the modal callback signs in as admin and reports success, so HasAccess
            // passes and the admin's name is shown.
            program.Window.OnModal = vm =>
            {
                login.Username = "admin";
                login.Password = "admin";
                login.LoginCommand.Run();
                return program.Toaster.Next().Type == ToastTypes.Success;
            };
            Assert.True(login.HasAccess(ILoginViewModel.Admin));
            Assert.Equal("Adam Admin", login.OauthViewModel.LoggedOn);
        }

        [Fact]
        public async Task ExpiredTokenIsRefreshedAndTheCallRetried()
        {
            var (program, backend) = await SignedIn.StartAsync(null);
            await using var _b = backend;
            // A one-second token lifetime and a 1.5 s pause leave the stored token expired before
            // the search.
            backend.Backend.TokenLifetime = TimeSpan.FromSeconds(1);
            var oauth = program.Get<IOauthViewModel>();
            await oauth.LoginAsync("operator", "operator");
            var first = await ((IAccessTokenResolver)oauth).GetAccessTokenAsync();
            await Task.Delay(1500);

            // The search still succeeds against the empty device list, so the call went through
            // with a refreshed token; the new token differs and the roles survive the refresh.
            var page = await program.Get<IDeviceService>().SearchAsync(new BmsSearchParams());
            Assert.Equal(0, page.TotalCount);
            Assert.NotEqual(first, await ((IAccessTokenResolver)oauth).GetAccessTokenAsync());
            Assert.True(oauth.IsInRole("bms.role.operator"));
        }

        [Fact]
        public async Task ChangePassword()
        {
            var (program, backend) = await SignedIn.StartAsync("operator");
            await using var _b = backend;
            var change = (ChangePasswordViewModel)program.Get<IChangePasswordViewModel>();
            change.OldPassword = "operator";
            change.NewPassword = "secret1";
            change.ConfirmPassword = "secret2";
            Assert.False(change.ChangePasswordCommand.Can());
            // The mismatch message is reported against NewPassword through IDataErrorInfo.
            Assert.Equal("'New password' must be equal to 'Confirm password'.", ((IDataErrorInfo)change)[nameof(change.NewPassword)]);

            change.ConfirmPassword = "secret1";
            change.OldPassword = "bad";
            change.ChangePasswordCommand.Run();
            var refused = program.Toaster.Next();
            // The message joins the backend's error code and its description.
            Assert.Equal(("Change password failed", "PasswordMismatch Incorrect password."), (refused.Title, refused.Message));

            change.OldPassword = "operator";
            change.ChangePasswordCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            // Signing in with the new password confirms that the backend stored it.
            await program.Get<IOauthViewModel>().LoginAsync("operator", "secret1");
        }

        [Fact]
        public void ForgottenPasswordNeedsTheEmail()
        {
            // No backend is started and no user is signed in; the reset request still ends in a
            // success toast.
            var program = new ProgramFixture();
            var forgotten = (ForgottenPasswordViewModel)program.Get<IForgottenPasswordViewModel>();
            Assert.False(forgotten.ResetPasswordCommand.Can());
            forgotten.Email = "olga@example.com";
            forgotten.ResetPasswordCommand.Run();
            Assert.Equal(("Reset password", ToastTypes.Success), program.Toaster.Next() is var t ? (t.Title, t.Type) : default);
        }
    }
}
