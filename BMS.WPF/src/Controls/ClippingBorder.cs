/*
 * A Border that clips its child to a rounded rectangle, so the content does not spill past rounded
 * corners. On every render the child's Clip is set to one reused RectangleGeometry, sized to the
 * child's RenderSize. When the child is replaced, the outgoing child gets back the local Clip
 * value it had before it was attached.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace BMS.WPF.Controls
{
    public class ClippingBorder : System.Windows.Controls.Border
    {
        private readonly RectangleGeometry _clipRect = new RectangleGeometry();

        /// <summary>
        /// Holds the new child's local Clip value from before this border overwrote it, so it can
        /// be put back when that child is removed.
        /// </summary>
        private object _oldClip;

        protected override void OnRender(DrawingContext dc)
        {
            OnApplyChildClip();

            base.OnRender(dc);
        }

        public override UIElement Child
        {
            get => base.Child;

            set
            {
                if (Child != value)
                {
                    // Gives the old child back the Clip it had on arrival, not the rounded clip
                    // this border set on it.
                    if (Child != null)
                        Child.SetValue(ClipProperty, _oldClip);

                    if (value != null)
                        _oldClip = value.ReadLocalValue(ClipProperty);
                    else
                        _oldClip = null;

                    base.Child = value;
                }
            }
        }

        protected virtual void OnApplyChildClip()
        {
            var child = Child;
            if (child != null)
            {
                // One radius from the top-left corner is used for both axes and all four corners.
                // For example, TopLeft 10 and Left thickness 4 give 10 - 2 = 8; Math.Max keeps the
                // result from going below 0.
                _clipRect.RadiusY = _clipRect.RadiusX = Math.Max(0.0, CornerRadius.TopLeft - (BorderThickness.Left * 0.5));
                _clipRect.Rect = new Rect(Child.RenderSize);
                child.Clip = _clipRect;
            }
        }
    }
}
