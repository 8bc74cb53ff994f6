/*
 * Two BooleanConverter<Visibility> specializations pass Visible and Collapsed to the base
 * constructor in opposite orders, producing a converter and its inverse.
 */
using System.Windows;

namespace BMS.MVVM.Converters
{
    public sealed class BooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityConverter()
            : base(Visibility.Visible, Visibility.Collapsed) { }
    }

    public sealed class ReverseBooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public ReverseBooleanToVisibilityConverter()
            : base(Visibility.Collapsed, Visibility.Visible) { }
    }
}
