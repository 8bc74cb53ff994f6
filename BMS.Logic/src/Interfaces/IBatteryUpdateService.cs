using System;

namespace BMS.Logic.Interfaces
{
    /// <summary>
    /// Sends a firmware image to the device at Address over Port and BaudRate, and reports progress
    /// through ProgressCallback.
    /// </summary>
    public interface IBatteryUpdateService
    {
        string Port { get; set; }

        int BaudRate { get; set; }

        int Address { get; set; }

        /// <summary>
        /// Gets or sets the progress callback.
        /// Progress value from 0 ->100.
        /// </summary>
        /// <value>
        /// The progress callback.
        /// </value>
        Action<int, string> ProgressCallback { get; set; }

        /// <summary>
        /// The data parameter holds the image bytes. The filename is passed along with them.
        /// </summary>
        void Update(string filename, byte[] data);
    }
}
