using System;

namespace BMS.Logic.Interfaces
{
    /// <seealso cref="System.EventArgs" />
    public class ConnectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnected { get; set; }
    }
}
