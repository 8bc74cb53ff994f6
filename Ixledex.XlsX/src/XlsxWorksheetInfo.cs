using System.Collections.Generic;

namespace Ixledex.XlsX
{
    /// <summary>
    /// Contains information related to a given worksheet located in a .xlsx file
    /// </summary>
    public class XlsxWorksheetInfo
    {
        /// <summary>
        /// Gets or sets the current <see cref="XlsxWorksheetInfo"/> instance's name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the current <see cref="XlsxWorksheetInfo"/> instance's header names
        /// </summary>
        public ICollection<string> HeaderNames { get; set; }

        /// <summary>
        /// Gets or sets the current <see cref="XlsxWorksheetInfo"/> instance's record count
        /// </summary>
        public int RecordCount { get; set; }
    }
}
