/*
 * Defines an exception that carries an integer code alongside its message, plus prebuilt static
 * instances that callers throw directly. Codes 0x00 to 0x08 cover the message framing checks, 0x0A
 * to 0x10 form a second group, and 0x11 is the catch-all.
 */
using System;

namespace BMS.Logic.Models
{
    public class BatteryException : Exception
    {
        /// <summary>
        /// Each static field is one shared object created when the class is first used, so throwing
        /// it twice throws the same instance; callers can tell errors apart by Code or by
        /// reference.
        /// </summary>
        public static BatteryException NOT_IMPLEMENTED = new BatteryException(0x00, "Not implemented");
        public static BatteryException INVALID_MESSAGE_SIZE = new BatteryException(0x01, "Invalid message size");
        public static BatteryException INVALID_MESSAGE_START = new BatteryException(0x02, "Invalid message start");
        public static BatteryException INVALID_MESSAGE_END = new BatteryException(0x03, "Invalid message end");
        public static BatteryException INVALID_MESSAGE_VERSION = new BatteryException(0x04, "Invalid message version");
        public static BatteryException INVALID_MESSAGE_ADDRESS = new BatteryException(0x05, "Invalid message address");
        public static BatteryException INVALID_MESSAGE_LENGTH = new BatteryException(0x06, "Invalid message length");
        public static BatteryException INVALID_MESSAGE_CHKSUM = new BatteryException(0x07, "Invalid message chksum");
        public static BatteryException UNHANDLED_DATA = new BatteryException(0x08, "Unhandled data");

        public static BatteryException VER_ERROR = new BatteryException(0x0A, "VER error");
        public static BatteryException CHKSUM_ERROR = new BatteryException(0x0B, "CHKSUM error");
        public static BatteryException LCHKSUM_ERROR = new BatteryException(0x0C, "LCHKSUM error");
        public static BatteryException CID2_INVALID = new BatteryException(0x0D, "Invalid CID2");
        public static BatteryException COMMAND_FORMAT_ERROR = new BatteryException(0x0E, "Command format error");
        public static BatteryException INVALID_DATA = new BatteryException(0x0F, "Invalid data");
        public static BatteryException OPERATION_OR_WRITE_ERROR = new BatteryException(0x10, "Operation or write error");

        public static BatteryException UNKNOWN_ERROR = new BatteryException(0x11, "Unknown error");

        /// <summary>
        /// Code is fixed here and read-only afterwards; the message text goes to the base
        /// Exception.
        /// </summary>
        public BatteryException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }
}
