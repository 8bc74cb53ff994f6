/*
 * Forgotten-password view model, with per-property validation through IDataErrorInfo.
 */
using BMS.ViewModels;
using System.ComponentModel;

namespace BMS.MVVM.Interfaces
{
    public interface IForgottenPasswordViewModel : IViewModel, IDataErrorInfo
    {
    }
}
