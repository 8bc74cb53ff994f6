using System;
using System.Collections.Concurrent;

namespace BMS.Logic.Interfaces
{
    /// <summary>
    /// Switches between the serial driver and the remote driver. It is itself an IDriver, so calls
    /// go to ActiveDriver.
    /// </summary>
    public interface IDriverStore : IDriver
    {
        /// <summary>
        /// Gets the active driver.
        /// </summary>
        /// <value>
        /// The active driver.
        /// </value>
        IDriver ActiveDriver { get;  }

        /// <summary>
        /// Gets the serial driver.
        /// </summary>
        /// <value>
        /// The serial driver.
        /// </value>
        ISerialDriver SerialDriver { get; }

        /// <summary>
        /// Gets the remote driver.
        /// </summary>
        /// <value>
        /// The remote driver.
        /// </value>
        IRemoteDriver RemoteDriver { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is serial drive active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is serial drive active; otherwise, <c>false</c>.
        /// </value>
        bool IsSerialDriverActive { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is remote drive active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is remote drive active; otherwise, <c>false</c>.
        /// </value>
        bool IsRemoteDriverActive { get; }

        /// <summary>
        /// Occurs when [driver changed].
        /// </summary>
        event EventHandler<EventArgs> DriverChanged;

        /// <summary>
        /// Changes to.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T ChangeTo<T>() where T : IDriver;
    }
}
