/*
 * Forgotten-password view, which can be focused as an IFocusableView.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface IForgottenPasswordView : IFocusableView
    {
    }
}
