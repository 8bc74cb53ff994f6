/*
 * Sign-in state that also serves as the token resolver: it logs on and changes passwords
 * asynchronously, reports who is logged on and their roles, and raises an event when logon state
 * changes.
 */
using BMS.Logic;
using System;
using System.Threading.Tasks;
using Ixledex.Http;

namespace BMS.MVVM.Interfaces
{
    public interface IOauthViewModel : IBmsTokenResolver
    {
        event EventHandler<EventArgs> IsLoggedOnChanged;
        Task LoginAsync(string username, string password);
        Task ChangePasswordAsync(string oldPassword, string newPassword, string confirmPassword);
        bool IsLoggedOn { get; }
        string LoggedOn { get; }
        bool IsInRole(string role);
    }
}
