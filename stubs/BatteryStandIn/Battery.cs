// Stand-in for the battery (a device we can't have). It answers the ASCII frames of the battery
// protocol: '~', then VER ADR CID1 CID2 LENGTH INFO CHKSUM as hex text, then '\r'; the reply's CID2
// is the return code. It keeps state: what a set command writes, the matching get reads back; the
// packs' cells, temperatures and current are simulated and their alarms follow the thresholds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BMS.Stubs.Battery
{
    public class Pack
    {
        public ushort[] CellMilliVolts { get; set; }
        public double[] Temperatures { get; set; } = { 25.0, 25.5, 26.0, 26.5 };
        public double Current { get; set; } = 2.5;
        public ushort Cycles { get; set; } = 12;
    }

    public class Battery
    {
        public const byte Ok = 0x00, VersionError = 0x01, ChecksumError = 0x02, LengthChecksumError = 0x03,
            InvalidCid2 = 0x04, FormatError = 0x05, InvalidData = 0x06, OperationError = 0x09;

        // set command -> the get command that reads it back
        private static readonly Dictionary<byte, byte> SetToGet = new()
        {
            [0xA8] = 0xA0, [0xA7] = 0xA6, [0xAE] = 0xAF, [0xB5] = 0xB6, [0xB7] = 0xB8, [0xB9] = 0xBA, [0xBB] = 0xBC,
            [0xD0] = 0xD1, [0xD2] = 0xD3, [0xD4] = 0xD5, [0xD6] = 0xD7, [0xD8] = 0xD9, [0xDA] = 0xDB, [0xDC] = 0xDD,
            [0xDE] = 0xDF, [0xE0] = 0xE1, [0xE2] = 0xE3, [0xE4] = 0xE5, [0xE6] = 0xE7, [0xEE] = 0xED,
        };

        private readonly object gate = new();
        private Dictionary<byte, byte[]> parameters;
        private TimeSpan clockOffset;
        private byte control = 0b0010_0001;
        private byte indication = 0b0000_1110;
        private List<byte> image;
        private int expectedChunks;

        public Battery(int packs = 2, int cells = 16)
        {
            Packs = Enumerable.Range(0, packs).Select(p => new Pack
            {
                CellMilliVolts = Enumerable.Range(0, cells).Select(c => (ushort)(3300 + p * 10 + c * 2)).ToArray(),
            }).ToList();
            parameters = Defaults();
            for (int i = 0; i < 5; i++)
            {
                History.Add(Concat(Time(DateTime.Now.AddMinutes(i - 5)), PackRecord(Packs[0], false)));
            }
        }

        public List<Pack> Packs { get; }

        /// <summary>
        /// The history records, each the INFO of one 0xA1 reply.
        /// </summary>
        public List<byte[]> History { get; } = new();

        public Dictionary<byte, byte[]> Calibrations { get; } = new();

        public string SoftwareVersion { get; set; } = "BMS-STANDIN-1.0";
        public string BmsProductInfo { get; set; } = "BMS0000000000001";
        public string PackProductInfo { get; set; } = "PACK000000000001";
        public byte CapacityReleasePercentage { get; private set; }
        public bool ShutDown { get; private set; }
        public string ImageName { get; private set; }
        public byte[] Image { get; private set; }

        /// <summary>
        /// A test may set this to have that update chunk refused.
        /// </summary>
        public int? RefuseChunk { get; set; }

        private static byte[] U16(int v) => new[] { (byte)(v >> 8), (byte)v };
        private static byte[] Temp(double celsius) => U16((int)Math.Round(celsius * 10) + 2730);
        private static byte[] Volt(double volts) => U16((int)Math.Round(volts * 1000));
        private static byte[] Amp(double amps) => U16((int)Math.Round(amps * 100));
        private static byte[] Time(DateTime t) => new[] { (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second };
        private static byte[] Concat(params object[] parts)
            => parts.SelectMany(p => p is byte b ? new[] { b } : (IEnumerable<byte>)p).ToArray();

        private static Dictionary<byte, byte[]> Defaults() => new()
        {
            [0xA0] = Concat(U16(3000), U16(60)),
            [0xA6] = Concat(U16(5000), U16(10000), U16(10000)),
            [0xAF] = Concat(U16(40000), U16(1000), (byte)10),
            [0xB6] = Concat(U16(3400), U16(30)),
            [0xB8] = new byte[] { 10 },
            [0xBA] = Time(new DateTime(2024, 1, 1)),
            [0xBC] = Time(new DateTime(2024, 12, 31)),
            [0xD1] = Concat((byte)0, Volt(3.55), Volt(3.65), Volt(3.40), (byte)10),
            [0xD3] = Concat((byte)0, Volt(2.80), Volt(2.50), Volt(3.00), (byte)10),
            [0xD5] = Concat((byte)0, Volt(56.8), Volt(57.6), Volt(54.4), (byte)10),
            [0xD7] = Concat((byte)0, Volt(44.8), Volt(40.0), Volt(48.0), (byte)10),
            [0xD9] = Concat((byte)0, Amp(0.55), Amp(0.60), (byte)10),
            [0xDB] = Concat((byte)0, Amp(0.55), Amp(0.60), (byte)10),
            [0xDD] = Concat((byte)0, Temp(50), Temp(55), Temp(45), Temp(55), Temp(60), Temp(50)),
            [0xDF] = Concat((byte)0, Temp(2), Temp(0), Temp(5), Temp(-10), Temp(-20), Temp(-5)),
            [0xE1] = Concat((byte)0, Temp(90), Temp(100), Temp(80)),
            [0xE3] = Concat(Amp(0.80), (byte)4),
            [0xE5] = new byte[] { 12 },
            [0xE7] = Concat((byte)0, Temp(-10), Temp(-20), Temp(-5), Temp(55), Temp(60), Temp(50)),
            [0xED] = U16(10),
        };

        private double Threshold(byte get, int offset) => (parameters[get][offset] << 8 | parameters[get][offset + 1]) / 1000.0;

        private double TempThreshold(byte get, int offset) => ((parameters[get][offset] << 8 | parameters[get][offset + 1]) - 2730) / 10.0;

        /// <summary>
        /// Cells, temperatures, current and total voltage, as the analog and history replies
        /// begin.
        /// </summary>
        private static byte[] Measurements(Pack pack)
            => Concat((byte)pack.CellMilliVolts.Length, pack.CellMilliVolts.SelectMany(v => U16(v)), (byte)pack.Temperatures.Length,
                pack.Temperatures.SelectMany(Temp), Amp(pack.Current), Volt(pack.CellMilliVolts.Sum(v => v) / 1000.0));

        private byte[] PackAnalog(Pack pack)
            => Concat(Measurements(pack), parameters[0xA6].Take(2), (byte)0, parameters[0xA6].Skip(2).Take(2), U16(pack.Cycles), parameters[0xA6].Skip(4));

        private byte CellAlarm(ushort mv) => mv / 1000.0 >= Threshold(0xD1, 1) ? (byte)2 : mv / 1000.0 <= Threshold(0xD3, 1) ? (byte)1 : (byte)0;

        private byte AlarmState1(Pack pack)
        {
            var total = pack.CellMilliVolts.Sum(v => v) / 1000.0;
            return (byte)((pack.CellMilliVolts.Any(v => CellAlarm(v) == 2) ? 1 : 0) | (pack.CellMilliVolts.Any(v => CellAlarm(v) == 1) ? 2 : 0)
                | (total >= Threshold(0xD5, 1) ? 4 : 0) | (total <= Threshold(0xD7, 1) ? 8 : 0));
        }

        private byte AlarmState2(Pack pack)
            => (byte)((pack.Temperatures.Any(t => t >= TempThreshold(0xDD, 1)) ? 1 : 0) | (pack.Temperatures.Any(t => t <= TempThreshold(0xDF, 1)) ? 4 : 0));

        /// <summary>
        /// The protection, fault, alarm and indication bytes of a history record, or the alarm
        /// layout of a 0x44 reply.
        /// </summary>
        private byte[] PackRecord(Pack pack, bool alarmLayout)
        {
            if (alarmLayout)
            {
                return Concat((byte)pack.CellMilliVolts.Length, pack.CellMilliVolts.Select(CellAlarm), (byte)pack.Temperatures.Length,
                    pack.Temperatures.Select(t => t >= TempThreshold(0xDD, 1) ? (byte)2 : (byte)0), (byte)0, (byte)0, (byte)0,
                    (byte)0, (byte)0, indication, control, (byte)0, (byte)0, (byte)0, AlarmState1(pack), AlarmState2(pack));
            }
            return Concat(Measurements(pack), parameters[0xA6].Take(4), (byte)0, (byte)0, (byte)0, AlarmState1(pack), AlarmState2(pack), indication, U16(pack.Cycles));
        }

        private (byte, byte[]) Packed(byte[] info, Func<Pack, byte[]> layout)
        {
            if (info.Length != 1) return (FormatError, null);
            if (info[0] == 0xFF) return (Ok, Concat((byte)0, (byte)Packs.Count, Packs.SelectMany(layout)));
            if (info[0] < 1 || info[0] > Packs.Count) return (InvalidData, null);
            return (Ok, Concat((byte)0, (byte)1, layout(Packs[info[0] - 1])));
        }

        private static string Hex(IEnumerable<byte> bytes) => string.Concat(bytes.Select(b => b.ToString("X2")));

        private static int Checksum(string text) => (-text.Sum(c => c)) & 0xFFFF;

        /// <summary>
        /// The LENGTH field's top nibble: the sum of the count's three nibbles, negated mod 16.
        /// </summary>
        private static int LengthChecksum(int lenid) => -((lenid >> 8) + (lenid >> 4 & 0xF) + (lenid & 0xF)) & 0xF;

        public static byte[] Frame(byte address, byte cid2, byte[] info)
        {
            var infoHex = Hex(info);
            var lenid = infoHex.Length;
            var body = $"25{address:X2}46{cid2:X2}{LengthChecksum(lenid) << 12 | lenid:X4}{infoHex}";
            return Encoding.ASCII.GetBytes($"~{body}{Checksum(body):X4}\r");
        }

        /// <summary>
        /// Answers one request frame with one reply frame.
        /// </summary>
        public byte[] Answer(byte[] request)
        {
            var text = Encoding.ASCII.GetString(request).TrimEnd('\r');
            byte address = 0;
            try
            {
                if (text.Length < 17 || text[0] != '~' || (text.Length - 17) % 2 != 0)
                {
                    return Frame(0, FormatError, Array.Empty<byte>());
                }
                var bytes = Convert.FromHexString(text.Substring(1));
                address = bytes[1];
                if (Checksum(text.Substring(1, text.Length - 5)) != (bytes[^2] << 8 | bytes[^1]))
                {
                    return Frame(address, ChecksumError, Array.Empty<byte>());
                }
                if (bytes[0] != 0x25)
                {
                    return Frame(address, VersionError, Array.Empty<byte>());
                }
                var lenid = (bytes[4] & 0xF) << 8 | bytes[5];
                if ((bytes[4] >> 4) != LengthChecksum(lenid))
                {
                    return Frame(address, LengthChecksumError, Array.Empty<byte>());
                }
                if (lenid != (bytes.Length - 8) * 2)
                {
                    return Frame(address, FormatError, Array.Empty<byte>());
                }
                if (bytes[2] != 0x46)
                {
                    return Frame(address, InvalidCid2, Array.Empty<byte>());
                }
                lock (gate)
                {
                    var (rtn, info) = Execute(bytes[3], bytes[6..^2]);
                    return Frame(address, rtn, info ?? Array.Empty<byte>());
                }
            }
            catch (FormatException)
            {
                return Frame(address, FormatError, Array.Empty<byte>());
            }
        }

        private static bool Bit(byte mask, int bit) => (mask >> bit & 1) == 1;

        private static byte SetBit(byte mask, int bit, bool on) => (byte)(on ? mask | 1 << bit : mask & ~(1 << bit));

        private (byte, byte[]) Execute(byte cid2, byte[] info)
        {
            if (SetToGet.TryGetValue(cid2, out var get))
            {
                if (info.Length != parameters[get].Length) return (FormatError, null);
                parameters[get] = info;
                return (Ok, null);
            }
            if (parameters.TryGetValue(cid2, out var value))
            {
                return (Ok, value);
            }
            switch (cid2)
            {
                case 0x42: return Packed(info, PackAnalog);
                case 0x44: return Packed(info, p => PackRecord(p, true));
                case 0x90: return (Ok, new[] { (byte)Packs.Count });
                case 0x99:
                    if (info.Length != 1 || info[0] < 6 || info[0] > 13) return (InvalidData, null);
                    var bit = info[0] switch { 6 or 7 => 5, 8 or 9 => 3, 10 or 11 => 4, _ => 0 };
                    var on = info[0] is 7 or 9 or 10 or 13;
                    control = SetBit(control, bit, on);
                    if (bit == 4) indication = SetBit(indication, 0, on);
                    return (Ok, null);
                case 0x9A:
                case 0x9B:
                    if (info.Length != 1) return (FormatError, null);
                    // 0 switches the MOSFET on, 1 off.
                    var fet = cid2 == 0x9A ? 1 : 2;
                    indication = SetBit(indication, fet, info[0] == 0);
                    control = SetBit(control, fet, info[0] == 0);
                    return (Ok, new[] { indication });
                case 0x9C:
                    ShutDown = true;
                    indication = SetBit(indication, 6, true);
                    return (Ok, null);
                case 0xA1:
                    if (info.Length != 2) return (FormatError, null);
                    var nth = info[0] << 8 | info[1];
                    return (Ok, nth < History.Count ? History[nth] : Array.Empty<byte>());
                case 0xA4:
                    parameters = Defaults();
                    return (Ok, null);
                case 0xA5:
                    if (info.Length != 1 || info[0] > 100) return (InvalidData, null);
                    CapacityReleasePercentage = info[0];
                    return (Ok, null);
                case 0xA9: case 0xAA: case 0xAB: case 0xAC: case 0xAD:
                    if (info.Length != 2) return (FormatError, null);
                    Calibrations[cid2] = info;
                    return (Ok, null);
                case 0xB1: return (Ok, Time(DateTime.Now + clockOffset));
                case 0xB2:
                    if (info.Length != 6) return (FormatError, null);
                    clockOffset = new DateTime(2000 + info[0], info[1], info[2], info[3], info[4], info[5]) - DateTime.Now;
                    return (Ok, null);
                case 0xB3:
                    History.Clear();
                    return (Ok, null);
                case 0xB4:
                    if (info.Length != 1 || info[0] < 1 || info[0] > 16) return (InvalidData, null);
                    foreach (var pack in Packs)
                    {
                        pack.CellMilliVolts = Enumerable.Range(0, info[0]).Select(c => c < pack.CellMilliVolts.Length ? pack.CellMilliVolts[c] : (ushort)3300).ToArray();
                    }
                    return (Ok, null);
                case 0xBD:
                    if (info.Length != 2) return (FormatError, null);
                    Packs.ForEach(p => p.Cycles = (ushort)(info[0] << 8 | info[1]));
                    return (Ok, null);
                case 0xC1: return (Ok, Encoding.ASCII.GetBytes(SoftwareVersion));
                case 0xC2: return (Ok, Encoding.ASCII.GetBytes(BmsProductInfo + " " + PackProductInfo));
                case 0xC3: BmsProductInfo = Encoding.ASCII.GetString(info); return (Ok, null);
                case 0xC4: PackProductInfo = Encoding.ASCII.GetString(info); return (Ok, null);
                case 0xF0:
                    if (info.Length < 2) return (FormatError, null);
                    expectedChunks = info[0] << 8 | info[1];
                    ImageName = Encoding.ASCII.GetString(info, 2, info.Length - 2);
                    image = new List<byte>();
                    Image = null;
                    return (Ok, null);
                case 0xF1:
                    if (image == null || info.Length < 2) return (FormatError, null);
                    var index = info[0] << 8 | info[1];
                    if (index == RefuseChunk) return (OperationError, null);
                    if (index * 512 != image.Count) return (InvalidData, null);
                    image.AddRange(info.Skip(2));
                    if (index == expectedChunks - 1) Image = image.ToArray();
                    return (Ok, null);
                default: return (InvalidCid2, null);
            }
        }
    }
}
