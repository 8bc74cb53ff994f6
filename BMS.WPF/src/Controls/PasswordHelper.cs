/*
 * Attached property that mirrors a PasswordBox's Password in both directions. Writes from the
 * binding go through OnPasswordChanged into the box, and typing raises PasswordChanged, which
 * writes back to the attached property.
 */
using System.Windows;
using System.Windows.Controls;

namespace BMS.WPF.Controls
{
    /// <summary>
    /// Makes PasswordBox.Password bindable: PasswordHelper.Password follows what the user types.
    /// </summary>
    public static class PasswordHelper
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordHelper),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        public static string GetPassword(DependencyObject d) => (string)d.GetValue(PasswordProperty);

        public static void SetPassword(DependencyObject d, string value) => d.SetValue(PasswordProperty, value);

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PasswordBox box)
            {
                // The handler is unhooked while the box is written, so setting Password does not
                // echo back into the attached property; removing it first also keeps it from being
                // added twice.
                box.PasswordChanged -= PasswordChanged;
                if (box.Password != (string)e.NewValue)
                {
                    // A null value from the binding becomes the empty string.
                    box.Password = (string)e.NewValue ?? string.Empty;
                }
                box.PasswordChanged += PasswordChanged;
            }
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
            => SetPassword((PasswordBox)sender, ((PasswordBox)sender).Password);
    }
}
