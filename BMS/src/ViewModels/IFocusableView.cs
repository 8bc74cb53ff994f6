/*
 * A view that exposes a focused element object.
 */
namespace BMS.ViewModels
{
    public interface IFocusableView : IView
    {
        object FocusedElement { get; }
    }
}
