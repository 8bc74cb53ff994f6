/*
 * Login view, focusable through IFocusableView; it adds no members.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface ILoginView : IFocusableView
    {
    }
}
