/*
 * Defines four toast severities and a handler that opens file dialogs and shows toasts. Unlike
 * IToaster, it takes no parent rectangle. Its exception overloads default to persistent toasts,
 * while its message overloads default to transient ones.
 */
using System;

namespace BMS.MVVM.Interfaces
{
    public enum ToastTypes
    {
        Error,
        Success,
        Warning,
        Info
    }

    public interface IToasterHandler
    {
        bool OpenFileDialog(string filter, out string fileName);
        bool SaveFileDialog(string filter, ref string fileName);
        void Show(Exception error, bool isPersistent = true);
        void Show(string title, Exception error, bool isPersistent = true);
        void Show(string title, string message, bool isPersistent = false);
        void Show(string title, string message, ToastTypes toastType, bool isPersistent = false);
        void Show(string title, string message, ToastTypes toastType, TimeSpan displayTime, bool isPersistent = false);
    }
}
