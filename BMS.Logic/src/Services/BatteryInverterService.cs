/*
 * Sends one request to a device over a serial port and turns its reply into a typed response. Each
 * call runs under lockObject. It opens a new SerialPort built from Port and BaudRate, writes the
 * request bytes, and blocks until the DataReceived handler fills readBuffer and signals an event.
 * The buffered bytes then go into an InverterMessage, which is checked and parsed into T, and the
 * port is closed. Port and BaudRate must be set before the first call. The two public methods fill
 * in fixed address, type, start and register values.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace BMS.Logic.Services
{
    internal class BatteryInverterService : IBatteryInverterService
    {
        /// <summary>
        /// Serializes whole exchanges, so only one port is open at a time and the serialPort and
        /// readBuffer fields belong to one call at a time.
        /// </summary>
        private readonly object lockObject;
        private readonly ILogger<BatteryInverterService> logger;
        private SerialPort serialPort;
        /// <summary>
        /// Written by the DataReceived handler on another thread and read by the waiting call only
        /// after the event is set.
        /// </summary>
        private byte[] readBuffer;
        public BatteryInverterService(ILogger<BatteryInverterService> logger)
        {
            this.lockObject = new object();
            this.logger = logger;
        }

        public string Port { get; set; }

        public int BaudRate { get; set; }

        /// <summary>
        /// A null _info is replaced with the result of BatteryWriter.Create(), so the message is
        /// always built with a payload list.
        /// </summary>
        private T SendAndWaitForResponse<T>(byte _adr, byte _type, ushort _start, ushort _registers, List<byte> _info = null)
            where T : BatteryResponse, new()
        {
            return SendAndWaitForResponse<T>(new InverterMessage(_adr, _type, _start, _registers, _info ?? BatteryWriter.Create()));
        }
        private T SendAndWaitForResponse<T>(InverterMessage request)
            where T : BatteryResponse, new()
        {
            lock (this.lockObject)
            {
                // Disposed after the finally block has closed the port.
                using var reset = new System.Threading.ManualResetEvent(false);
                var closing = false;
                try
                {
                    reset.Reset();
                    serialPort = new SerialPort();
                    try
                    {
                        serialPort.PortName = this.Port;
                        serialPort.BaudRate = this.BaudRate;
                        serialPort.StopBits = StopBits.One;
                        serialPort.Parity = Parity.None;
                        // -1 means no read timeout; the one-second limit on the exchange comes
                        // from WaitOne below.
                        serialPort.ReadTimeout = -1;
                        serialPort.RtsEnable = true;
                        serialPort.DataReceived += (sender, args) =>
                        {
                            // The delay lets further reply bytes arrive, so one read can take in
                            // more of the reply before BytesToRead is sampled.
                            System.Threading.Thread.Sleep(100);
                            // A reply that comes once the finally block has begun closing is
                            // dropped, so it never reads a closed port or the next request's.
                            lock (reset)
                            {
                                if (closing)
                                {
                                    return;
                                }
                                logger.LogDebug($"BytesToRead: {serialPort.BytesToRead}");
                                readBuffer = new byte[serialPort.BytesToRead];
                                serialPort.Read(this.readBuffer, 0, this.readBuffer.Length);
                                logger.LogDebug($"{readBuffer.Length}: {ByteExtension.ByteArrayToString(readBuffer)}");
                                reset.Set();
                            }
                        };

                        serialPort.Open();
                        logger.LogDebug($"request: {request}");

                        var bufToSend = request.GetDatas().ToArray();
                        serialPort.Write(bufToSend, 0, bufToSend.Length);
                    }
                    catch (Exception ex)
                    {
                        // Setup, open and write errors are logged and rethrown; the finally block
                        // still sets closing and closes the port.
                        logger.LogError(ex.ToString());
                        throw;
                    }
                    // Waits at most one second for the DataReceived handler, and throws
                    // TimeoutException when no reply arrives.
                    if (!reset.WaitOne(TimeSpan.FromSeconds(1)))
                    {
                        throw new TimeoutException();
                    }

                    // CheckResponse runs before ReadResponse<T>, so anything it throws reaches the
                    // caller before any parsing, after the port is closed.
                    var response = new InverterMessage();
                    for (int i = 0; i < this.readBuffer.Length; i++)
                    {
                        response.Add(this.readBuffer[i]);
                    }
                    response.CheckResponse();
                    logger.LogDebug($"response: {response}");

                    var returnValue = response.ReadResponse<T>();

                    logger.LogDebug(returnValue.ToString());

                    return returnValue;
                }
                finally
                {
                    // Taking the handler's lock means a handler already reading finishes before
                    // Close, and a later one sees closing and returns.
                    lock (reset)
                    {
                        closing = true;
                    }
                    serialPort.Close();
                }
            }
        }

        public InverterTypeResponse ReadInverterType()
        {
            // No payload is passed, so the empty list from BatteryWriter.Create() is sent.
            return SendAndWaitForResponse<InverterTypeResponse>(0x01, 0x03, 0xFFF0, 0x0002);
        }

        /// <summary>
        /// The payload is two ushorts in order: the cast inverterType, then _type (default 1),
        /// matching the register count of two.
        /// </summary>
        public EmptyResponse WriteInverterType(BatteryInverterType inverterType, ushort _type = 1)
        {
            return SendAndWaitForResponse<EmptyResponse>(0x01, 0x10, 0xFFF0, 0x0002,
                BatteryWriter.AddUshort(BatteryWriter.AddUshort(BatteryWriter.Create(), (ushort)inverterType), _type));

        }
    }
}
