/*
 * Nested page host for device screens. It deactivates the outgoing page's model and swaps in
 * model.View, then resets the DataContext and activates the model, but does not call Refresh.
 */
using System.Windows;
using System.Windows.Controls;
using BMS.MVVM.Interfaces;
using BMS.ViewModels;
using BMS.WPF.Controls;

namespace BMS.WPF.Pages
{
    public partial class DeviceControlUserControl : UserControlBase, IDeviceControlView
    {
        public DeviceControlUserControl()
        {
            InitializeComponent();
        }

        void IDeviceControlView.ShowView(IViewModel model)
        {
            if (DeviceContentControl.Content is IView viewToHide)
            {
                viewToHide.ViewModel.OnDeactivated();
            }

            DeviceContentControl.Content = model.View;
            if (model.View is UserControl uc)
            {
                // Clearing the DataContext first forces its bindings to re-read even when the same
                // model object is assigned again.
                uc.DataContext = null;
                uc.DataContext = model;
            }

            model.OnActivated();
        }
    }
}
