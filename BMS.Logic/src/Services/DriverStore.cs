/*
 * Exposes one IDriver that forwards every call to whichever driver is active. It starts on the
 * serial driver and switches only through ChangeTo. Both drivers' ConnectionChanged events are
 * re-raised with the store as sender, so listeners stay subscribed across switches. A recursive
 * reader-writer lock guards the active-driver reference: reads take the read lock and a switch
 * takes the write lock.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Logging;
using BMS.Logic.Interfaces;

namespace BMS.Logic.Services
{
    internal class DriverStore : IDriverStore, IDriver
    {
        private IDriver activeDriver;
        private readonly ReaderWriterLockSlim locker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public DriverStore()
        {
            this.SerialDriver = ServiceLocator.GetRequiredService<ISerialDriver>();
            this.SerialDriver.ConnectionChanged += this.OnDriverConnectionChanged;

            this.RemoteDriver = ServiceLocator.GetRequiredService<IRemoteDriver>();
            this.RemoteDriver.ConnectionChanged += this.OnDriverConnectionChanged;

            this.activeDriver = this.SerialDriver;
        }

        public ISerialDriver SerialDriver { get; }

        public IRemoteDriver RemoteDriver { get; }

        /// <summary>
        /// Both checks compare references through the locked ActiveDriver getter.
        /// </summary>
        public bool IsSerialDriverActive => this.ActiveDriver == this.SerialDriver;

        public bool IsRemoteDriverActive => this.ActiveDriver == this.RemoteDriver;

        public IDriver ActiveDriver
        {
            get
            {
                this.locker.EnterReadLock();
                try
                {
                    return this.activeDriver;
                }
                finally
                {
                    this.locker.ExitReadLock();
                }
            }
        }

        public event EventHandler<EventArgs> DriverChanged;

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// If the active driver is already a T, it is returned with no close and no DriverChanged
        /// event. Otherwise the current driver is closed, a T is resolved from ServiceLocator and
        /// becomes active, and DriverChanged is raised, all under the write lock so that no reader
        /// sees a half-finished switch.
        /// </summary>
        public T ChangeTo<T>() where T : IDriver
        {
            this.locker.EnterWriteLock();
            try
            {
                if (this.activeDriver is T driver)
                {
                    return driver;
                }
                else
                {
                    this.activeDriver?.Close();
                    this.activeDriver = ServiceLocator.GetRequiredService<T>();
                    // Raised while the write lock is still held; the lock allows recursion, so a
                    // handler on this thread can read ActiveDriver.
                    this.OnDriverChanged(this, EventArgs.Empty);
                    return (T)this.activeDriver;
                }
            }
            finally
            {
                this.locker.ExitWriteLock();
            }
        }

        /// <summary>
        /// Each forwarded call reads ActiveDriver once, so after a switch between two calls the
        /// later call goes to the new driver.
        /// </summary>
        void IDriver.Open()
        {
            this.ActiveDriver.Open();
        }

        void IDriver.Close()
        {
            // Closing the remote link always drops back to the serial driver, and ChangeTo closes
            // it.
            if (this.IsRemoteDriverActive)
            {
                this.ChangeTo<ISerialDriver>();
            }
            else
            {
                this.ActiveDriver.Close();
            }
        }

        string IDriver.Read()
        {
            return this.ActiveDriver.Read();
        }

        void IDriver.Write(byte[] request)
        {
            this.ActiveDriver.Write(request);
        }

        bool IDriver.IsOpen()
        {
            return this.ActiveDriver.IsOpen();
        }

        /// <summary>
        /// Re-raised for either driver, including the one that is not active.
        /// </summary>
        private void OnDriverConnectionChanged(object sender, ConnectionChangedEventArgs args)
        {
            this.ConnectionChanged?.Invoke(this, args);
        }

        private void OnDriverChanged(object sender, EventArgs args)
        {
            this.DriverChanged?.Invoke(this, args);
        }
    }
}
