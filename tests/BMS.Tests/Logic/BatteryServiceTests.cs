/*
 * Checks the battery message format: a reply that never arrives, the frame checksum and length
 * checks, the mapping of return codes to exceptions, and the inverter frame CRC.
 */
using System;
using System.Linq;
using System.Text;
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.Stubs.Battery;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BMS.Tests.Logic
{
    public class BatteryServiceTests
    {
        private const byte Address = 1;

        [Fact]
        public void AReplyThatNeverComesTimesOut()
        {
            using var battery = new BatteryFixture(serve: false);
            var services = BatteryFixture.Services();
            battery.OpenSerial(services);
            // The fixture has no server, so the request waits until the service gives up with
            // TimeoutException.
            Assert.Throws<TimeoutException>(() => services.GetRequiredService<IBatteryService>().GetNumberOfPacks(Address));
        }

        [Fact]
        public void ChecksumAndLengthAreChecked()
        {
            // Battery.Frame builds a frame with return code 0 around three INFO bytes, and the hex
            // text is compared as a string.
            var frame = Encoding.ASCII.GetString(Battery.Frame(1, 0, new byte[] { 0x12, 0x34, 0x56 }));
            Assert.Equal("~250146", frame.Substring(0, 7));
            // The last three characters of the length field count the INFO hex characters, 006 for
            // three bytes; the leading character is checked on its own.
            Assert.Equal("A006", frame.Substring(9, 4));
            var message = new Message(frame);
            message.CheckResponse();
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56 }, message.GetINFO());

            static BatteryException Error(string text) => Assert.Throws<BatteryException>(() => new Message(text).Check());
            // Changing one INFO digit breaks only the checksum.
            Assert.Same(BatteryException.INVALID_MESSAGE_CHKSUM, Error(frame.Replace("123456", "123457")));
            // A frame this short fails on size before any other check.
            Assert.Same(BatteryException.INVALID_MESSAGE_SIZE, Error("~2501460000\r"));
            var badLength = frame.Replace("A006", "B006");
            // Recomputes the checksum for the altered text. The characters after the leading tilde
            // and before the four checksum digits and the carriage return are summed, negated and
            // kept to 16 bits, so only the length check can fail.
            var sum = -badLength.Substring(1, badLength.Length - 6).Sum(c => c) & 0xFFFF;
            Assert.Same(BatteryException.INVALID_MESSAGE_LENGTH, Error(badLength.Substring(0, badLength.Length - 5) + sum.ToString("X4") + "\r"));

            Assert.True(new Message(1, 0x46, 0x90, new System.Collections.Generic.List<byte>()).IsValid());
        }

        [Fact]
        public void ErrorReturnCodesBecomeBatteryExceptions()
        {
            var codes = new (byte, BatteryException)[]
            {
                (0x01, BatteryException.VER_ERROR), (0x02, BatteryException.CHKSUM_ERROR), (0x03, BatteryException.LCHKSUM_ERROR),
                (0x04, BatteryException.CID2_INVALID), (0x05, BatteryException.COMMAND_FORMAT_ERROR), (0x06, BatteryException.INVALID_DATA),
                (0x09, BatteryException.OPERATION_OR_WRITE_ERROR), (0x07, BatteryException.UNKNOWN_ERROR),
            };
            foreach (var (code, exception) in codes)
            {
                var reply = new Message(Encoding.ASCII.GetString(Battery.Frame(1, code, Array.Empty<byte>())));
                // Assert.Same shows that each code maps to one shared exception instance; code
                // 0x07, not listed on its own, gives UNKNOWN_ERROR.
                Assert.Same(exception, Assert.Throws<BatteryException>(() => reply.CheckResponse()));
            }
        }

        [Fact]
        public void InverterFramesCarryTheirCrc()
        {
            var request = new InverterMessage(0x01, 0x03, 0xFFF0, 0x0002, new System.Collections.Generic.List<byte>());
            // The last two bytes are the CRC over the six bytes before them.
            Assert.Equal(new byte[] { 0x01, 0x03, 0xFF, 0xF0, 0x00, 0x02, 0xF4, 0x2C }, request.GetDatas());

            var reply = new InverterMessage();
            // Add appends received bytes; the last two bytes hold the reply's CRC.
            reply.Add(new byte[] { 0x01, 0x03, 0x04, 0x00, 0x02, 0x00, 0x01, 0x9A, 0x33 });
            reply.CheckResponse();
            var type = reply.ReadResponse<InverterTypeResponse>();
            Assert.Equal(((BatteryInverterType)2, (ushort)1), (type.InverterType, type.Data));

            // GetDatas returns the buffer itself, so changing one data byte makes the stored CRC
            // mismatch.
            reply.GetDatas()[6] = 0x02;
            Assert.False(reply.IsValid());
        }
    }
}
