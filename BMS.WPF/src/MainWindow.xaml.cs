/*
 * Main shell window; it hosts one page at a time in ContentControl and scales its layout to the
 * window size. The ScaleValue dependency property is recomputed on every size change of the main
 * grid, as the ratio of the actual size to the 1920×1080 design size, and is coerced to at least
 * 0.1. On the first Loaded event the window resolves IMainViewModel and sets it up. It then serves
 * as the view model's IMainWindow for navigation, modal dialogs and culture changes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BMS.MVVM.Interfaces;
using BMS.ViewModels;
using BMS.WPF.Resources;
using BMS.Logic.Services;

using Color = System.Drawing.Color;
using Point = System.Windows.Point;
using BMS.WPF.Pages;

namespace BMS.WPF
{
    public partial class MainWindow : IMainWindow
    {
        /// <summary>
        /// The default is 1.0. The coerce callback runs on every set, so ScaleValue never holds NaN
        /// or a value below 0.1.
        /// </summary>
        public static readonly DependencyProperty ScaleValueProperty = DependencyProperty.Register("ScaleValue",
            typeof(double), typeof(MainWindow),
            new UIPropertyMetadata(1.0, OnScaleValueChanged, OnCoerceScaleValue));

        private static object OnCoerceScaleValue(DependencyObject o, object value)
        {
            if (o is MainWindow mainWindow)
            {
                return mainWindow.OnCoerceScaleValue((double)value);
            }

            return value;
        }

        private static void OnScaleValueChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is MainWindow mainWindow)
            {
                mainWindow.OnScaleValueChanged((double)e.OldValue, (double)e.NewValue);
            }
        }

        protected virtual double OnCoerceScaleValue(double value)
        {
            // NaN falls back to 1.0, and any other value is clamped from below; for example, 0.05
            // becomes 0.1.
            if (double.IsNaN(value))
            {
                return 1.0f;
            }

            value = Math.Max(0.1, value);
            return value;
        }

        /// <summary>
        /// This is an empty hook that subclasses can override to react to scale changes.
        /// </summary>
        protected virtual void OnScaleValueChanged(double oldValue, double newValue)
        {
        }

        public double ScaleValue
        {
            get => (double)GetValue(ScaleValueProperty);
            set => SetValue(ScaleValueProperty, value);
        }

        private void MainGrid_SizeChanged(object sender, System.EventArgs e)
        {
            CalculateScale();
        }

        private void CalculateScale()
        {
            // Taking the smaller ratio keeps the design layout inside both dimensions. For
            // example, a 1280×1080 window gives xScale ≈ 0.667 and yScale 1.0, so the scale is ≈
            // 0.667.
            double yScale = ActualHeight / ControlHelper.WindowHeight;
            double xScale = ActualWidth / ControlHelper.WindowWidth;
            double value = Math.Min(xScale, yScale);
            this.ScaleValue = (double)OnCoerceScaleValue(this.BMSWindow, value);
        }

        public IMainViewModel ViewModel { get; set; }
        public MainWindow()
        {
            this.InitializeComponent();

            // Loaded can fire more than once, so the null check makes the resolve and Setup run
            // only once. SetView comes before Setup, and DataContext is set last so bindings see a
            // prepared model.
            this.Loaded += (sender, args) =>
            {
                if (this.ViewModel == null)
                {
                    this.ViewModel = ServiceLocator.GetService<IMainViewModel>();
                    this.ViewModel.SetView(this);
                    this.ViewModel.Setup();
                    this.DataContext = this.ViewModel;
                }
            };
        }

        void IMainWindow.RefreshLocalization(string cultureName)
        {
            // A null or empty name leaves the current culture unchanged.
            if (string.IsNullOrEmpty(cultureName))
            {
                return;
            }

            var cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(cultureName);
            ResourceHelper.ActiveCulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            this.ViewModel?.Refresh();

            // The hosted page has its own view model, which the main model's Refresh does not
            // reach, so it is refreshed separately.
            if (ContentControl.Content is UserControl uc && uc.DataContext is IViewModel vm)
            {
                vm.Refresh();
            }
        }

        void IView.RefreshView()
        {
            // Clearing the DataContext and setting it back to the same object forces every binding
            // to re-read its source.
            this.DataContext = null;
            this.DataContext = this.ViewModel;
        }

        void IMainWindow.ShowView(IViewModel model)
        {
            // The outgoing page's model is deactivated before the new view replaces it. The
            // incoming model is then refreshed and activated, in that order.
            if (ContentControl.Content is IView viewToHide)
            {
                viewToHide?.ViewModel.OnDeactivated();
            }

            this.ContentControl.Content = model.View;
            model.Refresh();
            model.OnActivated();
        }

        IViewModel IView.ViewModel => this.ViewModel;

        bool IMainWindow.ShowModal<TView>(IViewModel viewModel)
        {
            var modalWindow = new ModalWindow()
            {
                Owner = this
            };

            // The dialog is given the current scale so it matches the main window's size ratio.
            modalWindow.SetScaleTransform(this.ScaleValue);

            return modalWindow.ShowViewModal<TView>(viewModel);
        }

        void IMainWindow.SetModalDialogResult<TView>(bool dialogResult)
        {
            // A matching window is found by the type of its content. SingleOrDefault throws if two
            // owned modals hold the same view type; with no match, nothing happens.
            var win = this.OwnedWindows.OfType<ModalWindow>().SingleOrDefault(w => w.ContentControl.Content is TView);
            if (win != null)
            {
                win.DialogResult = dialogResult;
            }
        }

        Rectangle IMainWindow.Rectangle
        {
            // The window's Left, Top, Width and Height are converted with Convert.ToInt32, which
            // rounds to the nearest even integer on halves; for example, 10.5 becomes 10.
            get { return new Rectangle(Convert.ToInt32(this.Left), Convert.ToInt32(this.Top), Convert.ToInt32(this.Width), Convert.ToInt32(this.Height)); }
        }

        void IView.SetViewModel(IViewModel viewModel)
        {
        }
    }
}
