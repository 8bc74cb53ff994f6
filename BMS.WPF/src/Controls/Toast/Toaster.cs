/*
 * Displays toast notifications as borderless, topmost windows. Toaster builds each window through
 * the application dispatcher, so it does nothing when there is no current Application, and places
 * the window once its height is known. ToasterHandler is what view models call: it takes the main
 * window's rectangle as the target area and passes the call on to the IToaster. It also shows the
 * open and save dialogs on the UI thread, blocking the caller until they close.
 */
using System;
using System.Drawing;
using Brushes = System.Windows.Media.Brushes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using BMS.MVVM.Interfaces;

namespace BMS.WPF.Controls.Toast
{
    /// <summary>
    /// Shows each toast in a small window of its own, at the bottom right of the given area or of
    /// the screen. Calls from any thread are posted to the UI thread, and no main window is needed.
    /// </summary>
    public class Toaster : IToaster
    {
        /// <summary>
        /// Used by every overload that takes no display time.
        /// </summary>
        private static readonly TimeSpan DisplayTime = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The exception's type name serves as the title.
        /// </summary>
        public void Show(Exception error, Rectangle? parentContainer = null, bool isPersistent = false)
            => Show(error.GetType().Name, error.Message, ToastTypes.Error, DisplayTime, parentContainer, isPersistent);

        public void Show(string title, Exception error, Rectangle? parentContainer = null, bool isPersistent = false)
            => Show(title, error.Message, ToastTypes.Error, DisplayTime, parentContainer, isPersistent);

        public void Show(string title, string message, Rectangle? parentContainer = null, bool isPersistent = false)
            => Show(title, message, ToastTypes.Info, DisplayTime, parentContainer, isPersistent);

        public void Show(string title, string message, ToastTypes toastType, Rectangle? parentContainer = null, bool isPersistent = false)
            => Show(title, message, toastType, DisplayTime, parentContainer, isPersistent);

        public void Show(string title, string message, ToastTypes toastType, TimeSpan displayTime, Rectangle? parentContainer = null, bool isPersistent = false)
        {
            // BeginInvoke returns at once; the window is built and shown later on the UI thread,
            // so Show never waits for it.
            Application.Current?.Dispatcher.BeginInvoke(() =>
            {
                // Without a given area, the work area's size is used with its origin at 0,0.
                var area = parentContainer ?? new Rectangle(0, 0, (int)SystemParameters.WorkArea.Width, (int)SystemParameters.WorkArea.Height);
                var window = new Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    ShowInTaskbar = false,
                    Topmost = true,
                    Width = 360,
                    SizeToContent = SizeToContent.Height,
                    Background = toastType switch
                    {
                        ToastTypes.Error => Brushes.IndianRed,
                        ToastTypes.Success => Brushes.SeaGreen,
                        ToastTypes.Warning => Brushes.DarkOrange,
                        _ => Brushes.SteelBlue,
                    },
                    Content = new StackPanel
                    {
                        Margin = new Thickness(12),
                        Children =
                        {
                            new TextBlock { Text = title, FontWeight = FontWeights.Bold, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap },
                            new TextBlock { Text = message, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap },
                        },
                    },
                };
                // A click anywhere closes the toast early, persistent ones included.
                window.MouseLeftButtonUp += (s, e) => window.Close();
                // Placement waits for Loaded because ActualHeight depends on the content wrapped
                // to the 360 width; with a 1920 by 1040 area and an 80 high toast, Left is 1920 -
                // 360 - 10 = 1550 and Top is 1040 - 80 - 10 = 950.
                window.Loaded += (s, e) =>
                {
                    window.Left = area.Right - window.ActualWidth - 10;
                    window.Top = area.Bottom - window.ActualHeight - 10;
                };
                window.Show();
                if (!isPersistent)
                {
                    // Each non-persistent toast gets its own one-shot timer, which stops itself
                    // before closing the window; a persistent toast stays until clicked.
                    var timer = new DispatcherTimer { Interval = displayTime };
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        window.Close();
                    };
                    timer.Start();
                }
            });
        }
    }

    /// <summary>
    /// The view models' toaster: shows over the main window when there is one, and runs the file
    /// dialogs on the UI thread.
    /// </summary>
    public class ToasterHandler : IToasterHandler
    {
        private readonly IToaster toaster;

        public ToasterHandler(IToaster toaster)
        {
            this.toaster = toaster;
        }

        /// <summary>
        /// Invoke blocks until the UI thread has read MainWindow. The result is null when there is
        /// no Application or the main window is not an IMainWindow, and the toast then falls back
        /// to the work area.
        /// </summary>
        private static Rectangle? Area()
            => Application.Current?.Dispatcher.Invoke(() => Application.Current.MainWindow is IMainWindow window ? window.Rectangle : (Rectangle?)null);

        /// <summary>
        /// fileName is null when the user cancels.
        /// </summary>
        public bool OpenFileDialog(string filter, out string fileName)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = filter };
            var result = Application.Current.Dispatcher.Invoke(() => dialog.ShowDialog() == true);
            fileName = result ? dialog.FileName : null;
            return result;
        }

        /// <summary>
        /// fileName comes in as the suggested name and is changed only when the user confirms.
        /// </summary>
        public bool SaveFileDialog(string filter, ref string fileName)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = filter, FileName = fileName };
            var result = Application.Current.Dispatcher.Invoke(() => dialog.ShowDialog() == true);
            if (result)
            {
                fileName = dialog.FileName;
            }
            return result;
        }

        /// <summary>
        /// The exception overloads default to persistent, while the message overloads default to
        /// closing after the display time.
        /// </summary>
        public void Show(Exception error, bool isPersistent = true) => toaster.Show(error, Area(), isPersistent);

        public void Show(string title, Exception error, bool isPersistent = true) => toaster.Show(title, error, Area(), isPersistent);

        public void Show(string title, string message, bool isPersistent = false) => toaster.Show(title, message, Area(), isPersistent);

        public void Show(string title, string message, ToastTypes toastType, bool isPersistent = false) => toaster.Show(title, message, toastType, Area(), isPersistent);

        public void Show(string title, string message, ToastTypes toastType, TimeSpan displayTime, bool isPersistent = false)
            => toaster.Show(title, message, toastType, displayTime, Area(), isPersistent);
    }
}
