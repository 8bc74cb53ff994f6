/*
 * View model that returns localized text by name through an indexer or a lookup method.
 */
namespace BMS.ViewModels
{
    public interface ILocalizedViewModel
    {
        string this[string name] { get; }
        string GetResourceSafe(string name);
    }
}
