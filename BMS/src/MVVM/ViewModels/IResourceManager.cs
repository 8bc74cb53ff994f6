/*
 * Localization lookup whose name, case, set-type and GetString members already exist on
 * System.Resources.ResourceManager, so a subclass of it gets them by inheritance; it adds a list
 * of available languages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BMS.MVVM.ViewModels
{
    public interface IResourceManager
    {
        string BaseName { get; }
        bool IgnoreCase { get; set; }
        Type ResourceSetType { get; }
        string GetString(string name);
        string GetString(string name, CultureInfo culture);
        IList<Language> Languages();
    }
}
