/*
 * Builds and checks framed byte messages: an address byte, a type byte, payload bytes, and a
 * trailing Modbus-style CRC-16 (start 0xFFFF, reflected polynomial 0xA001) stored low byte first.
 * The argument constructor writes a full frame and appends the CRC. A received frame is filled
 * through Add, validated by Check or CheckResponse, and then decoded by ReadResponse, which hands
 * GetINFO's bytes to a response model's Read.
 */
using BMS.Logic.Extensions;
using System;
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    public class InverterMessage
    {
        private readonly List<byte> datas;

        /// <summary>
        /// offset leaves out that many trailing bytes; CheckCRC passes 2 so the stored CRC is
        /// excluded. When no bytes are covered, the result stays 0xFFFF.
        /// </summary>
        private static ushort CalcCRC(List<byte> datas, int offset = 0)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < (datas.Count - offset); i++)
            {
                crc ^= datas[i];
                for (int j = 0; j < 8; ++j)
                {
                    int lowBit = crc & 1;
                    crc = (UInt16)((crc >> 1) & 0x7FFF);
                    if (lowBit == 1)
                    {
                        crc ^= 0xA001;
                    }
                }
            }
            return crc;
        }

        private void AddCRC()
        {
            // Must run after every other byte has been added, since it covers the whole list. A
            // result of 0x1234 appends 0x34, then 0x12.
            ushort data = CalcCRC(datas);
            byte high = (byte)((data >> 8) & 0xFF);
            byte low = (byte)(data & 0xFF);
            Add(low);
            Add(high);
        }

        public InverterMessage()
        {
            datas = new List<byte>();
        }

        public InverterMessage(byte _adr, byte _type, ushort _start, ushort _registers, List<byte> _info) : this()
        {
            Add(_adr);
            Add(_type);
            _start.Decompose(out byte startHigh, out byte startLow);
            Add(startHigh);
            Add(startLow);
            _registers.Decompose(out byte registersHigh, out byte registersLow);
            Add(registersHigh);
            Add(registersLow);
            foreach (byte item in _info)
            {
                Add(item);
            }
            AddCRC();
        }

        public override string ToString()
        {
            return datas.ToArray().ByteArrayToString();
        }

        public void Add(byte _data)
        {
            datas.Add(_data);
        }

        public void Add(IEnumerable<byte> _datas)
        {
            datas.AddRange(_datas);
        }

        /// <summary>
        /// Returns the internal list itself, so any change a caller makes alters this message.
        /// </summary>
        public List<byte> GetDatas()
        {
            return datas;
        }

        public bool IsValid()
        {
            // Turns any exception from Check into false instead of letting it escape.
            try
            {
                Check();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool IsResponseValid()
        {
            try
            {
                CheckResponse();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Check()
        {
            // Fewer than two bytes cannot hold a CRC. This check also guarantees that index 1
            // exists when CheckResponse calls GetTYPE.
            if (datas.Count < 2)
            {
                throw BatteryException.INVALID_MESSAGE_SIZE;
            }
            if (!CheckCRC(datas))
            {
                throw BatteryException.INVALID_MESSAGE_CHKSUM;
            }
        }

        public void CheckResponse()
        {
            Check();
            byte type = GetTYPE();
            // Only these two type bytes pass; any other throws UNKNOWN_ERROR.
            if (type == 0x03 || type == 0x10)
            {
                return;
            }
            throw BatteryException.UNKNOWN_ERROR;
        }

        public T ReadResponse<T>() where T : BatteryResponse, new()
        {
            T response = new T();
            Queue<byte> info = GetINFO();
            response.Read(info);
            return response;
        }

        public byte GetADR()
        {
            return datas[0];
        }

        public byte GetTYPE()
        {
            return datas[1];
        }

        public Queue<byte> GetINFO()
        {
            Queue<byte> info = new Queue<byte>();
            // Skips indices 0 to 2 and the two trailing CRC bytes. A 9-byte frame yields indices 3
            // to 6, which is four bytes; a frame of 5 bytes or fewer yields an empty queue.
            for (int i = 3; i < datas.Count - 2; i++)
            {
                info.Enqueue(datas[i]);
            }
            return info;
        }

        public int GetCRC()
        {
            return GetCRC(datas);
        }

        public static ushort GetCRC(List<byte> _datas)
        {
            // Passes the final byte, the high half as AddCRC writes it, ahead of the byte before
            // it.
            return ByteExtension.ComposeUshort(_datas[_datas.Count - 1], _datas[_datas.Count - 2]);
        }

        public static bool CheckCRC(List<byte> _datas)
        {
            return CalcCRC(_datas, 2) == GetCRC(_datas);
        }
    }
}
