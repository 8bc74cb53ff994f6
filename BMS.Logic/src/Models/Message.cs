using BMS.Logic.Extensions;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Builds and parses one ASCII-hex protocol frame: SOI, then VER, ADR, CID1, CID2, LENGTH, INFO
    /// and CHKSUM, each byte sent as two ASCII hex characters, then EOI.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Holds the raw frame bytes exactly as sent: the SOI and EOI bytes plus the ASCII
        /// characters between them.
        /// </summary>
        private readonly List<byte> datas;

        public const byte SOI = 0x7e;       // Start of Information

        public const byte VER = 0x25;       // Version

        public const byte EOI = 0x0d;       // End of Information

        #region Private methods

        /// <summary>
        /// Adds the LENGTH.
        /// </summary>
        /// <param name="info">The info.</param>
        private void AddLENGTH(List<byte> info)
        {
            (info.Count * 2).Decompose(out byte high, out byte low);

            // The length value has 12 bits, split into three nibbles. Their sum, taken mod 16,
            // goes into the checksum nibble.
            var n1 = high.GetNibbles(0, 4);
            var n2 = low.GetNibbles(4, 4);
            var n3 = low.GetNibbles(0, 4);

            (n1 + n2 + n3).Decompose(out byte high1, out byte low1);

            var modeLow = (byte)(low1 % 16);
            // Stores the checksum nibble as 16 minus the nibble sum. Example: 3 info bytes give
            // length 6, sum 6, nibble 10, so the field is "A006". When the sum is 0, 16 << 4 is
            // cut to a byte and becomes 0.
            var lenid1 = ByteExtension.Compose((byte)(15 - modeLow + 1), n1);
            var lenid2 = ByteExtension.Compose(n2, n3);
            var lenid = ByteExtension.ComposeInt(
               lenid1,
               lenid2);

            // Writes four ASCII hex characters. GetLENID and GetLCHKSUM read them back from
            // indexes 9 to 12.
            AddAsAscii(lenid.ToString("X4"));
        }

        /// <summary>
        /// Calculates the CHKSUM.
        /// </summary>
        /// <param name="datas">The data.</param>
        /// <returns></returns>
        private static int CalcCHKSUM(List<byte> datas, int offset = 0)
        {
            int sum = 0;
            // Starts at index 1 so the SOI byte is left out. The offset leaves out trailing bytes:
            // 0 while building, because no checksum or EOI exists yet, and 5 when checking, to
            // skip the 4 checksum characters and EOI.
            for (int i = 1; i < datas.Count - offset; ++i) // all character from index 1
            {
                sum += datas[i];
            }

            // Takes the sum mod 65536. Inverting both bytes and adding 1 gives the two's
            // complement. Example: a sum of 0x0123 gives 0xFEDD.
            sum %= 65536;
            sum.Decompose(out byte high, out byte low);
            var nChkHigh = (byte)(0xff - high);
            var nChkLow = (byte)(0xff - low);
            return ByteExtension.ComposeInt(nChkHigh, nChkLow) + 1;
        }

        /// <summary>
        /// Adds the CHKSUM.
        /// </summary>
        private void AddCHKSUM()
        {
            var chksum = CalcCHKSUM(datas);
            AddAsAscii(chksum.ToString("X4"));
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="_high">The _high.</param>
        /// <param name="_low">The _low.</param>
        /// <returns></returns>
        private static byte GetData(byte _high, byte _low)
        {
            // Reads two ASCII hex characters as one byte, for example '2' and '5' give 0x25. Any
            // character that is not hex makes Convert throw.
            return Convert.ToByte(string.Format("{0}{1}", Convert.ToChar(_high), Convert.ToChar(_low)), 16);
        }

        /// <summary>
        /// Adds as ascii.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="BatteryException.INVALID_MESSAGE_SIZE"></exception>
        private void AddAsAscii(string data)
        {
            // Fields go on the wire in whole bytes, so a hex string must have an even number of
            // characters.
            if (data.Length % 2 != 0)
            {
                throw BatteryException.INVALID_MESSAGE_SIZE;
            }

            foreach (var item in data)
            {
                Add(Convert.ToByte(item));
            }
        }

        #endregion

        #region Construct

        /// <summary>
        /// Default constructor: init private member.
        /// </summary>
        public Message()
        {
            this.datas = new List<byte>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_data">The _data.</param>
        public Message(string _data)
            : this()
        {
            // Takes each character's code as one frame byte. The string is expected to hold the
            // raw frame text.
            foreach (var item in _data)
            {
                Add(Convert.ToByte(item));
            }

            // Adds a missing EOI so that received text without a terminator can still pass Check.
            if (datas.LastOrDefault() != EOI)
            {
                Add(EOI);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_adr">The _adr.</param>
        /// <param name="_cid1">The _cid1.</param>
        /// <param name="_cid2">The _cid2.</param>
        /// <param name="_info">The _info.</param>
        /// <exception cref="BatteryException.INVALID_MESSAGE_SIZE"></exception>
        public Message(byte _adr, byte _cid1, byte _cid2, List<byte> _info)
            : this()
        {
            // LENID is 12 bits and counts ASCII characters, two for each info byte. So the info
            // can be at most 2047 bytes.
            if (_info.Count * 2 > 4095)
            {
                throw BatteryException.INVALID_MESSAGE_SIZE;
            }

            // SOI
            Add(SOI);

            // VER
            AddAsAscii(VER.ToHexString());

            // ADR
            AddAsAscii(_adr.ToHexString());

            // CID1
            AddAsAscii(_cid1.ToHexString());

            // CID2
            AddAsAscii(_cid2.ToHexString());

            // LENGTH
            AddLENGTH(_info);

            // DATA
            foreach (var item in _info)
            {
                // Each info byte becomes two ASCII characters, which matches the LENID of Count *
                // 2.
                AddAsAscii(item.ToHexString());
            }

            // CHKSUM
            AddCHKSUM();

            // EOI
            Add(EOI);            
        }

        #endregion

        /// <summary>
        /// A string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            var build = new StringBuilder();

            build.AppendLine($"VER: {GetVER().ToHexString()}");
            build.AppendLine($"ADR: {GetADR().ToHexString()}");
            build.AppendLine($"CID1: {GetCID1().ToHexString()}");
            build.AppendLine($"CID2/RTN: {GetCID2().ToHexString()}");
            
            var lenid = GetLENID();
            build.AppendLine($"LENID: {lenid}");
            build.AppendLine($"LCHKSUM: {GetLCHKSUM().ToHexString()}");

            if (lenid > 0)
            {
                build.Append("DATA: ");
                // Data starts at index 13, after SOI and 12 header characters. LENID counts
                // characters, so the loop steps two at a time.
                for (int i = 13; i < 13 + lenid; i += 2)
                {                    
                    build.Append($"{GetData(datas[i], datas[i + 1]).ToHexString()} ");
                }
                build.Append("\n");
            }            

            return build.ToString();
        }

        #region Public methods

        /// <summary>
        /// Adds the specified _data.
        /// </summary>
        /// <param name="_data">The _data.</param>
        public void Add(byte _data)
        {
            this.datas.Add(_data);
        }

        /// <summary>
        /// Adds the specified _datas.
        /// </summary>
        /// <param name="_datas">The _datas.</param>
        public void Add(IEnumerable<byte> _datas)
        {
            this.datas.AddRange(_datas);
        }

        /// <summary>
        /// Gets the datas.
        /// </summary>
        /// <returns></returns>
        public List<byte> GetDatas()
        {
            // Returns the live list, not a copy. Changes made by the caller change this frame.
            return this.datas;
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValid()
        {
            try
            {
                // Any exception from Check, including a parse error inside a field, is reported as
                // false.
                this.Check();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether [is response valid].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is response valid]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsResponseValid()
        {
            try
            {
                this.CheckResponse();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks this instance.
        /// </summary>
        /// <exception cref="BatteryException.INVALID_MESSAGE_SIZE"></exception>
        public void Check()
        {
            // 18 is the smallest possible frame: SOI, 12 header characters, 4 checksum characters
            // and EOI, with no info.
            if (this.datas.Count < 18)
            {
                throw BatteryException.INVALID_MESSAGE_SIZE;
            }

            if (this.datas.First() != SOI)
            {
                throw BatteryException.INVALID_MESSAGE_START;
            }

            if (this.datas.Last() != EOI)
            {
                throw BatteryException.INVALID_MESSAGE_END;
            }

            // checksum
            if (!Message.CheckCHKSUM(this.datas))
            {
                throw BatteryException.INVALID_MESSAGE_CHKSUM;
            }

            // ver
            if (this.GetVER() != VER)
            {
                throw BatteryException.INVALID_MESSAGE_VERSION;
            }

            // adr
            if (this.GetADR() > 0x0f)
            {
                throw BatteryException.INVALID_MESSAGE_ADDRESS;
            }

            // length
            if (!Message.CheckLENGTH(this.GetLENGTH()))
            {
                throw BatteryException.INVALID_MESSAGE_LENGTH;
            }
        }


        /// <summary>
        /// Checks the response.
        /// </summary>
        /// <exception cref="BatteryException.VER_ERROR"></exception>
        public void CheckResponse()
        {
            // The structure is checked first. After that, CID2 holds the return code, and only
            // 0x00 counts as success.
            this.Check();

            var cid2 = this.GetCID2();
            switch (cid2)
            {
                case 0x00:
                    break;
                case 0x01:
                    throw BatteryException.VER_ERROR;
                case 0x02:
                    throw BatteryException.CHKSUM_ERROR;
                case 0x03:
                    throw BatteryException.LCHKSUM_ERROR;
                case 0x04:
                    throw BatteryException.CID2_INVALID;
                case 0x05:
                    throw BatteryException.COMMAND_FORMAT_ERROR;
                case 0x06:
                    throw BatteryException.INVALID_DATA;
                case 0x09:
                    throw BatteryException.OPERATION_OR_WRITE_ERROR;
                default:
                    throw BatteryException.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Reads the response.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T ReadResponse<T>() where T : BatteryResponse, new()
        {
            T response = new T();

            // The info bytes are handed over in order. The response type takes them off the queue
            // one at a time.
            Queue<byte> info = GetINFO();

            response.Read(info);

            return response;
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <returns></returns>
        public byte GetVER()
        {
            return Message.GetData(datas[1], datas[2]);
        }

        /// <summary>
        /// Gets the adr.
        /// </summary>
        /// <returns></returns>
        public byte GetADR()
        {
            return Message.GetData(datas[3], datas[4]);
        }

        /// <summary>
        /// Gets the cid1.
        /// </summary>
        /// <returns></returns>
        public byte GetCID1()
        {
            return Message.GetData(datas[5], datas[6]);
        }

        /// <summary>
        /// Gets the cid2 / rtn.
        /// </summary>
        /// <returns></returns>
        public byte GetCID2()
        {
            return Message.GetData(datas[7], datas[8]);
        }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <returns></returns>
        public int GetLENGTH()
        {
            // Returns the whole 16-bit LENGTH field, checksum nibble included. CheckLENGTH expects
            // exactly this value.
            return ByteExtension.ComposeInt(
                GetData(datas[9], datas[10]),
                GetData(datas[11], datas[12]));
        }

        public int GetLENID()
        {
            // Keeps only the low 12 bits, which is the character count of the info.
            return ByteExtension.ComposeInt(
                GetData(datas[9], datas[10]).GetNibbles(0, 4),
                GetData(datas[11], datas[12]));
        }

        public byte GetLCHKSUM()
        {
            // The top nibble of the LENGTH field is the length checksum.
            return GetData(datas[9], datas[10]).GetNibbles(4, 4);
        }

        public Queue<byte> GetINFO()
        {
            var queue = new Queue<byte>();
            
            var lenid = this.GetLENID();
            if (lenid > 0)
            {
                // Empty info, where LENID is 0, gives an empty queue.
                for (int i = 13; i < 13 + lenid; i += 2)
                {
                    queue.Enqueue(GetData(datas[i], datas[i + 1]));
                }

            }

            return queue;
        }

        /// <summary>
        /// Gets the CHKSUM.
        /// </summary>
        /// <returns></returns>
        public int GetCHKSUM()
        {
            return GetCHKSUM(this.datas);
        }

        /// <summary>
        /// Checks the LENGTH.
        /// </summary>
        /// <param name="_length">The _length.</param>
        /// <returns></returns>
        public static bool CheckLENGTH(int _length)
        {
            _length.Decompose(out byte high, out byte low);

            // Reverses the 16 - sum encoding. The subtraction wraps inside a byte and is masked to
            // 4 bits, so a stored 0 stands for a sum of 0. Example: "A006" gives 15 - 9 = 6, which
            // equals the sum 6.
            byte lchksum = high.GetNibbles(4, 4);
            lchksum--;
            lchksum = lchksum.GetNibbles(0, 4);

            lchksum = (byte)(15 - lchksum);

            var n1 = high.GetNibbles(0, 4);
            var n2 = low.GetNibbles(4, 4);
            var n3 = low.GetNibbles(0, 4);

            var nLchksum = (byte)((n1 + n2 + n3) % 16);
            return nLchksum == lchksum;
        }

        /// <summary>
        /// Gets the CHKSUM.
        /// </summary>
        /// <param name="_datas">The _datas.</param>
        /// <returns></returns>
        public static int GetCHKSUM(List<byte> _datas)
        {
            // The checksum is the 4 characters just before EOI, so the last byte is expected to be
            // EOI.
            return ByteExtension.ComposeInt(
                GetData(_datas[_datas.Count - 5], _datas[_datas.Count - 4]),
                GetData(_datas[_datas.Count - 3], _datas[_datas.Count - 2])
                );
        }

        /// <summary>
        /// Checks the CHKSUM.
        /// </summary>
        /// <param name="_datas">The _datas.</param>
        /// <returns></returns>
        public static bool CheckCHKSUM(List<byte> _datas)
        {
            // An offset of 5 adds up everything between SOI and the checksum field, which matches
            // the range used when the frame was built.
            var calcSum = CalcCHKSUM(_datas, 5);
            return calcSum == GetCHKSUM(_datas);
        }

        #endregion
    }
}
