/*
 * Shows toast notifications built from an exception, a title with an exception or message, an
 * optional toast type and an optional display time. Every overload accepts an optional parent
 * rectangle and a persistence flag that defaults to transient.
 */
using System;
using System.Drawing;

namespace BMS.MVVM.Interfaces
{
    public interface IToaster
    {
        void Show(Exception error, Rectangle? parentContainer = null, bool isPersistent = false);
        void Show(string title, Exception error, Rectangle? parentContainer = null, bool isPersistent = false);
        void Show(string title, string message, Rectangle? parentContainer = null, bool isPersistent = false);
        void Show(string title, string message, ToastTypes toastType, Rectangle? parentContainer = null, bool isPersistent = false);
        void Show(string title, string message, ToastTypes toastType, TimeSpan displayTime, Rectangle? parentContainer = null, bool isPersistent = false);
    }
}
