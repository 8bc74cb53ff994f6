/*
 * Marker interface for the change-password view; it adds nothing to IView.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface IChangePasswordView : IView
    {
    }
}
