/*
 * Serial-port driver. Open creates a port from Port and BaudRate and starts a check every second
 * that raises ConnectionChanged whenever IsOpen changes. Write sends bytes as Latin-1 characters,
 * and Read returns text up to and including a carriage return. Errors in Open, Read and Write are
 * logged and then rethrown.
 */
using BMS.Logic.Interfaces;
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BMS.Logic.Services
{
    internal class SerialDriver : ISerialDriver, IDriver
    {
        /// <summary>
        /// Marks the end of a reply; Read waits for it and appends it again to the text it returns.
        /// </summary>
        const string RESPONSE_END = "\r";

        private readonly ILogger logger;
        private SerialPort serialPort;

        private CancellationTokenSource cancellationTokenSource;
        private Task connectionCheckTask;

        public string Port { get; set; }

        public int BaudRate { get; set; }

        /// <summary>
        /// Resolved with GetService, which returns null when no logger is registered.
        /// </summary>
        public SerialDriver()
        {
            this.logger = ServiceLocator.GetService<ILogger<SerialDriver>>();
        }

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        private void OnConnectionChanged(ConnectionChangedEventArgs args)
        {
            this.ConnectionChanged?.Invoke(this, args);
        }

        public void Open()
        {
            this.Open(this.Port, this.BaudRate);
        }

        private void Open(string port, int baudRate)
        {
            try
            {
                // A new SerialPort is made on every Open; the earlier instance is closed first.
                this.serialPort?.Close();
                this.serialPort = new SerialPort()
                {
                    PortName = port,
                    BaudRate = baudRate,
                    // Latin-1 maps every byte 0-255 to the char with the same code both ways.
                    Encoding = System.Text.Encoding.Latin1
                };
                this.serialPort.Open();
                // Cancels the previous check loop so that only one loop raises events for the new
                // port.
                this.cancellationTokenSource?.Cancel();
                this.cancellationTokenSource = new CancellationTokenSource();
                var token = this.cancellationTokenSource.Token;
                this.connectionCheckTask = Task.Run(async () =>
                {
                    // Starts false, so the first check after 1 second raises a connected event if
                    // the port is open.
                    var isConnected = false;
                    while (!token.IsCancellationRequested)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(1), token);
                        var isOpen = this.IsOpen();
                        if (isConnected != isOpen)
                        {
                            isConnected = isOpen;
                            var args = new ConnectionChangedEventArgs()
                            {
                                IsConnected = isConnected,
                            };
                            this.OnConnectionChanged(args);
                        }
                    }
                }, token);
            }
            catch (Exception e)
            {
                this.logger.LogError(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Cancelling the check first keeps it from raising a second disconnected event after this
        /// one.
        /// </summary>
        public void Close()
        {
            this.cancellationTokenSource?.Cancel();
            this.serialPort?.Close();
            this.OnConnectionChanged(new ConnectionChangedEventArgs() { IsConnected = false });
        }

        public string Read()
        {
            try
            {
                // ReadTo throws TimeoutException if no carriage return arrives within 1000 ms; the
                // exception is logged and rethrown.
                serialPort.ReadTimeout = 1000;
                // ReadTo removes the delimiter, so it is added back to keep the reply complete.
                return serialPort.ReadTo(RESPONSE_END) + RESPONSE_END;
            }
            catch (Exception e)
            {
                this.logger.LogError(e.ToString());
                throw;
            }
        }

        public void Write(byte[] request)
        {
            try
            {
                // Convert.ToChar(byte) gives the char with the same code, which the port's
                // encoding turns back into that byte.
                var cmd = new string(request.Select(b => Convert.ToChar(b)).ToArray());
                this.serialPort.Write(cmd);
            }
            catch (Exception e)
            {
                this.logger.LogError(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// False before the first Open and after Close.
        /// </summary>
        public bool IsOpen()
        {
            return this.serialPort?.IsOpen ?? false;
        }

        System.Collections.Generic.IEnumerable<string> ISerialDriver.GetPortNames()
        {
            return SerialPort.GetPortNames();
        }
    }
}
