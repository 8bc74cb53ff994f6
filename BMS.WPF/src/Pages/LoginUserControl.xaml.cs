/*
 * Code-behind that loads the XAML and exposes tbUserName as the view's FocusedElement, typed as
 * object.
 */
using System.Windows;
using System.Windows.Controls;
using BMS.MVVM.Interfaces;

namespace BMS.WPF.Pages
{
    /// <summary>
    /// Interaction logic for LoginUserControl.xaml
    /// </summary>
    public partial class LoginUserControl : ILoginView
    {
        #region Constructors

        public LoginUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructors
        public object FocusedElement => tbUserName;

    }
}
