// Runs the battery stand-in on one end of a pseudo-terminal pair made by socat:
//   socat pty,raw,echo=0,link=/tmp/bms-battery pty,raw,echo=0,link=/tmp/bms-port &
//   dotnet run --project stubs/BatteryStandIn -- /tmp/bms-battery
// The program then opens /tmp/bms-port as its serial port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace BMS.Stubs.Battery
{
    /// <summary>
    /// Reads request frames up to '\r' from a terminal device and writes the battery's replies.
    /// </summary>
    public sealed class SerialLink : IDisposable
    {
        private readonly FileStream stream;

        private SerialLink(string path, Battery battery)
        {
            stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() => Serve(battery)) { IsBackground = true }.Start();
        }

        public static SerialLink Start(string path, Battery battery) => new SerialLink(path, battery);

        private void Serve(Battery battery)
        {
            var frame = new List<byte>();
            var buffer = new byte[4096];
            try
            {
                int length;
                while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < length; i++)
                    {
                        if (buffer[i] == '~') frame.Clear();
                        frame.Add(buffer[i]);
                        if (buffer[i] != '\r') continue;
                        var reply = battery.Answer(frame.ToArray());
                        stream.Write(reply, 0, reply.Length);
                        stream.Flush();
                        frame.Clear();
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }

        public void Dispose() => stream.Dispose();
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            using var link = SerialLink.Start(args[0], new Battery());
            Console.WriteLine($"Battery stand-in on {args[0]}; Ctrl+C stops it");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
