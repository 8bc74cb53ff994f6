using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;

namespace BMS.Logic.Services
{
    /// <summary>
    /// Sends a firmware image on its own serial port in the battery's frame format: a 0xF0 frame
    /// with the chunk count (ushort) and the file name, then one 0xF1 frame per chunk with its
    /// index (ushort) and up to ChunkSize bytes. Each frame waits for its answer before the next.
    /// </summary>
    internal class BatteryUpdateService : IBatteryUpdateService
    {
        public const byte StartUpdate = 0xF0;
        public const byte UpdateChunk = 0xF1;
        public const int ChunkSize = 512;

        private readonly ILogger<BatteryUpdateService> logger;

        public BatteryUpdateService(ILogger<BatteryUpdateService> logger)
        {
            this.logger = logger;
        }

        public string Port { get; set; }

        public int BaudRate { get; set; }

        public int Address { get; set; }

        public Action<int, string> ProgressCallback { get; set; }

        private void Send(SerialPort serialPort, byte cid2, System.Collections.Generic.List<byte> info)
        {
            var request = new Message(Convert.ToByte(Address), BatteryService.LithiumIronBattery, cid2, info);
            var bytes = request.GetDatas().ToArray();
            serialPort.Write(bytes, 0, bytes.Length);
            var response = new Message(serialPort.ReadTo("\r"));
            response.CheckResponse();
        }

        public void Update(string filename, byte[] data)
        {
            var chunks = (data.Length + ChunkSize - 1) / ChunkSize;
            using var serialPort = new SerialPort { PortName = Port, BaudRate = BaudRate, ReadTimeout = 2000 };
            serialPort.Open();
            logger.LogInformation($"Update {filename}: {data.Length} bytes in {chunks} chunks");
            ProgressCallback?.Invoke(0, filename);
            Send(serialPort, StartUpdate, BatteryWriter.Create().AddUshort((ushort)chunks).AddString(Path.GetFileName(filename)));
            for (int i = 0; i < chunks; i++)
            {
                var info = BatteryWriter.Create().AddUshort((ushort)i);
                info.AddRange(data.Skip(i * ChunkSize).Take(ChunkSize));
                Send(serialPort, UpdateChunk, info);
                ProgressCallback?.Invoke((i + 1) * 100 / chunks, $"{i + 1}/{chunks}");
            }
        }
    }
}
