/*
 * Dialog window that resolves a view of type TView from ServiceLocator, gives it the view model,
 * hosts it, and then shows itself modally. When the view implements IFocusableView and names an
 * IInputElement, that element receives initial focus.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BMS.ViewModels;
using BMS.WPF.Pages;
using BMS.WPF.Resources;
using BMS.Logic.Services;

using  BMS.MVVM.Interfaces;

namespace BMS.WPF
{
    public partial class ModalWindow
    {
        public ModalWindow()
        {
            this.InitializeComponent();
        }

        public void SetScaleTransform(double scale)
        {
            // LayoutTransform, unlike RenderTransform, makes layout measure the scaled size, so
            // the dialog's content takes up scaled space.
            this.MainGrid.LayoutTransform = new ScaleTransform(scale, scale, 0, 0);
        }

        public bool ShowViewModal<TView>(IViewModel viewModel) where TView : IView
        {
            var view = ServiceLocator.GetService<TView>();
            view.SetViewModel(viewModel);
            this.ContentControl.Content = view;

            //is there any focused element specified by the view?
            if (view is IFocusableView focusableView)
            {
                if (focusableView.FocusedElement is IInputElement control)
                {
                    FocusManager.SetFocusedElement(this, control);
                }
            }

            // ShowDialog blocks until the dialog closes. Its bool? result is true only when
            // DialogResult was set to true; false and null both yield false.
            return this.ShowDialog() == true;
        }
    }
}
