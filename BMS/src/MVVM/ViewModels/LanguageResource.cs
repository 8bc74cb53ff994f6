/*
 * One row of localization text: an id plus a map from column header to cell value; AddValue throws
 * ArgumentException on a repeated header name.
 */
using System.Collections.Generic;

namespace BMS.MVVM.ViewModels
{
    class LanguageResource
    {
        public string Id { get; set; }

        internal void AddValue(string name, string value)
        {
            Values.Add(name, value);
        }

        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
    }
}
