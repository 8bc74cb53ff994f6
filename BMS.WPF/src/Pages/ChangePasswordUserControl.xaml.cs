/*
 * Change-password view, registered as transient; through IFocusableView it makes the old-password
 * box the first focused element in ModalWindow.
 */
using System.Windows.Controls;
using BMS.MVVM.Interfaces;
using BMS.ViewModels;
using BMS.WPF.Controls;

namespace BMS.WPF.Pages
{
    public partial class ChangePasswordUserControl : UserControlBase, IChangePasswordView, IFocusableView
    {
        public ChangePasswordUserControl()
        {
            this.InitializeComponent();
        }

        public object FocusedElement
        {
            get { return tbOldPassword; }
        }
    }
}
