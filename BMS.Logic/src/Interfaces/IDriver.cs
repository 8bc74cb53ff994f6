using System;

namespace BMS.Logic.Interfaces
{
    /// <summary>
    /// Transport for frames. Write sends raw bytes, and Read returns the reply as text for
    /// Message(string).
    /// </summary>
    public interface IDriver
    {
        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Opens this instance.
        /// </summary>
        void Open();

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Reads the response.
        /// </summary>
        /// <returns></returns>
        string Read();

        /// <summary>
        /// Writes the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        void Write(byte[] request);

        /// <summary>
        /// Determines whether this instance is open.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </returns>
        bool IsOpen();
    }
}
