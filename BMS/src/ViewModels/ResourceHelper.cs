/*
 * Looks up localized strings by key for ActiveCulture through an IResourceManager, which is
 * fetched lazily from ServiceLocator on first use and cached in a static field, or passed in by
 * the caller in the overloads that take one. The Safe variants return the key itself when
 * MissingManifestResourceException is thrown, and any other exception propagates.
 */
using BMS.Logic.Services;
using BMS.MVVM.ViewModels;
using System.Globalization;
using System.Resources;

namespace BMS.ViewModels
{
    public static class ResourceHelper
    {
        private static IResourceManager resourceManager;
        internal static IResourceManager GetResourceManager() => resourceManager ?? (resourceManager = ServiceLocator.GetService<IResourceManager>());
        public static CultureInfo ActiveCulture { get; set; }

        public static string GetResource(string name) => GetResourceManager().GetString(name, ActiveCulture);
        public static string GetResourceSafe(string name)
        {
            try
            {
                return GetResource(name);
            }
            catch (MissingManifestResourceException)
            {
                return name;
            }
        }
        public static string GetResource(IResourceManager resourceManager, string name) => resourceManager.GetString(name, ActiveCulture);
        public static string GetResourceSafe(IResourceManager resourceManager, string name)
        {
            try
            {
                return GetResource(resourceManager, name);
            }
            catch (MissingManifestResourceException)
            {
                return name;
            }
        }

        /// <summary>
        /// These are evaluated on every access, so a change to ActiveCulture shows up on the next
        /// read.
        /// </summary>
        public static string Open => GetResourceSafe("Open");
        public static string Close => GetResourceSafe("Close");
    }
}
