/*
 * Base view model that resolves localized strings through the IResourceManager it is given. Its
 * indexer lets bindings fetch any key by name, and Open and Close expose two fixed keys.
 */
using BMS.MVVM.ViewModels;

namespace BMS.ViewModels
{
    public class LocalizedViewModel : ViewModelBase, ILocalizedViewModel
    {
        protected readonly IResourceManager ResourceManager;

        public LocalizedViewModel(IResourceManager resourceManager)
        {
            ResourceManager = resourceManager;
        }

        /// <summary>
        /// Lets a binding path such as [Save] fetch the localized text for key "Save".
        /// </summary>
        public string this[string name] => GetResourceSafe(name);

        public string GetResourceSafe(string name)
        {
            return ResourceHelper.GetResourceSafe(ResourceManager, name);
        }

        public string Open => GetResourceSafe("Open");
        public string Close => GetResourceSafe("Close");
    }
}
