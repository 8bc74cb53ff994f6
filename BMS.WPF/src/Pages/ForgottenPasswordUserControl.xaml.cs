/*
 * Code-behind that loads the XAML and exposes tbEmail as the element this view reports through
 * FocusedElement.
 */
using System.Windows;
using System.Windows.Controls;
using BMS.MVVM.Interfaces;

namespace BMS.WPF.Pages
{
    /// <summary>
    /// Interaction logic for ForgottenPasswordUserControl.xaml
    /// </summary>
    public partial class ForgottenPasswordUserControl : IForgottenPasswordView
    {
        #region Constructors

        public ForgottenPasswordUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructors
        /// <summary>
        /// Typed as object, so callers receive it without any WPF element type.
        /// </summary>
        public object FocusedElement => tbEmail;
    }
}
