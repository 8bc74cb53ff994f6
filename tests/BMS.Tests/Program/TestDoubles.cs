/*
 * Replaces the WPF pages, main window and toaster with recording doubles, and adds helpers that
 * run commands and poll conditions. Views link to their view models both ways, the window keeps
 * every shown page and modal type in order, and the toaster queues toasts in a blocking collection
 * so a test thread can wait for toasts raised on other threads. File dialogs are answered from
 * FileName and modal dialogs from OnModal.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using BMS.MVVM.Interfaces;
using BMS.ViewModels;

namespace BMS.Tests.Program
{
    /// <summary>
    /// Stands for every WPF page: it binds its view model as UserControlBase does.
    /// </summary>
    public class TestView : IRealtimeMonitoringView, IMultiMonitoringView, IMemoryInfoView, IParameterSettingsView, ISystemConfigView,
        IDeviceControlView, IDeviceRegistrationView, IDeviceRemoteControlView, IDeviceSoftwareUpdateView, ILoginView, IForgottenPasswordView, IChangePasswordView
    {
        public IViewModel ViewModel { get; private set; }

        public IViewModel Shown { get; private set; }

        public object FocusedElement => null;

        /// <summary>
        /// Links both ways so the view model can reach its view, as a real page does.
        /// </summary>
        public void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
            viewModel.SetView(this);
        }

        public void RefreshView()
        {
        }

        public void RefreshColumns()
        {
        }

        /// <summary>
        /// Keeps only the latest view model shown.
        /// </summary>
        public void ShowView(IViewModel viewModel) => Shown = viewModel;
    }

    /// <summary>
    /// Stands for the main window: it records what it shows, lets a test act inside a modal
    /// dialog, and switches the culture as the window does.
    /// </summary>
    public class TestMainWindow : IMainWindow
    {
        public IViewModel ViewModel { get; private set; }

        /// <summary>
        /// In the order shown; tests read the last entry as the current page.
        /// </summary>
        public List<IViewModel> Shown { get; } = new List<IViewModel>();

        public List<Type> Modals { get; } = new List<Type>();

        /// <summary>
        /// Decides each modal's result; the default returns false, the same as the user cancelling.
        /// </summary>
        public Func<IViewModel, bool> OnModal { get; set; } = vm => false;

        public Rectangle Rectangle => new Rectangle(0, 0, 1920, 1080);

        public void SetViewModel(IViewModel viewModel) => ViewModel = viewModel;

        public void RefreshView()
        {
        }

        public void ShowView(IViewModel viewModel)
        {
            // Refreshes before recording, so a page reloads its data whenever it is shown.
            viewModel.Refresh();
            Shown.Add(viewModel);
        }

        public bool ShowModal<TView>(IViewModel viewModel) where TView : IView
        {
            Modals.Add(typeof(TView));
            return OnModal(viewModel);
        }

        public void SetModalDialogResult<TView>(bool dialogResult) where TView : IView
        {
        }

        public void RefreshLocalization(string cultureName)
        {
            // A null or empty name leaves the culture unchanged.
            if (!string.IsNullOrEmpty(cultureName))
            {
                ResourceHelper.ActiveCulture = System.Globalization.CultureInfo.CreateSpecificCulture(cultureName);
            }
        }
    }

    /// <summary>
    /// Stands for the WPF toaster: it records the toasts and answers the file dialogs with
    /// FileName.
    /// </summary>
    public class TestToaster : IToasterHandler
    {
        /// <summary>
        /// Each toast as title, message and type; Next takes them in arrival order.
        /// </summary>
        public BlockingCollection<(string Title, string Message, ToastTypes Type)> Toasts { get; } = new();

        public string FileName { get; set; }

        public bool OpenFileDialog(string filter, out string fileName)
        {
            fileName = FileName;
            // No FileName means the dialog counts as cancelled.
            return fileName != null;
        }

        public bool SaveFileDialog(string filter, ref string fileName)
        {
            // With no FileName the proposed name stays and false is returned; otherwise FileName
            // replaces it.
            fileName = FileName ?? fileName;
            return FileName != null;
        }

        public (string Title, string Message, ToastTypes Type) Next(int milliseconds = 10000)
            => Toasts.TryTake(out var toast, milliseconds) ? toast : throw new TimeoutException("No toast");

        /// <summary>
        /// Exception toasts are recorded as errors with the exception message and, in this
        /// overload, no title; persistence and display time are ignored by every overload.
        /// </summary>
        public void Show(Exception error, bool isPersistent = true) => Toasts.Add((null, error.Message, ToastTypes.Error));
        public void Show(string title, Exception error, bool isPersistent = true) => Toasts.Add((title, error.Message, ToastTypes.Error));
        /// <summary>
        /// Without a toast type the entry is recorded as Info.
        /// </summary>
        public void Show(string title, string message, bool isPersistent = false) => Toasts.Add((title, message, ToastTypes.Info));
        public void Show(string title, string message, ToastTypes toastType, bool isPersistent = false) => Toasts.Add((title, message, toastType));
        public void Show(string title, string message, ToastTypes toastType, TimeSpan displayTime, bool isPersistent = false) => Toasts.Add((title, message, toastType));
    }
}

namespace BMS.Tests.Program
{
    public static class Commands
    {
        /// <summary>
        /// Runs with a null parameter unless one is given.
        /// </summary>
        public static void Run(this System.Windows.Input.ICommand command, object parameter = null) => command.Execute(parameter);

        public static bool Can(this System.Windows.Input.ICommand command, object parameter = null) => command.CanExecute(parameter);
    }
}

namespace BMS.Tests.Program
{
    public static class Wait
    {
        /// <summary>
        /// The condition is checked before the deadline, so one that is already true returns at
        /// once; otherwise it is polled every 20 ms on the calling thread, about 500 checks at the
        /// default ten seconds, before TimeoutException is thrown.
        /// </summary>
        public static void Until(System.Func<bool> condition, int milliseconds = 10000)
        {
            var end = System.DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (System.DateTime.UtcNow > end) throw new System.TimeoutException("Condition not met");
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
