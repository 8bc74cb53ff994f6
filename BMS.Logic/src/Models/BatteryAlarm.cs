/*
 * Names the one-byte status codes an alarm field can carry: 0x00 for normal, 0x01 and 0x02 for a
 * reading below or above its limit, a continuous run of user-defined codes from 0x80 through 0xEF,
 * and 0xF0 for the remaining faults. Every named value fits in a single byte, so a byte can be
 * cast straight to this enum.
 */
namespace BMS.Logic.Models
{
    /// <summary>
    /// The underlying type is int. Casting a byte that has no name here, such as 0x03 or 0xF5,
    /// still succeeds but gives an unnamed value: Enum.IsDefined reports false for it and ToString
    /// prints the number.
    /// </summary>
    public enum BatteryAlarm
    {
        NORMAL = 0x00,              // Normal, no alarm
        BELOW_LOWER_LIMIT = 0x01,   // Below lower limit alarm
        ABOVE_UPPER_LIMIT = 0x02,   // Above upper limit alarm
        
        #region User-defined

        /// <summary>
        /// Each of the 112 user-defined members is named after its own hexadecimal value, in rows
        /// of sixteen from 0x80 to 0xEF, so the name suffix always equals the code.
        /// </summary>
        USER_DEFINED_80 = 0x80,
        USER_DEFINED_81 = 0x81,
        USER_DEFINED_82 = 0x82,
        USER_DEFINED_83 = 0x83,
        USER_DEFINED_84 = 0x84,
        USER_DEFINED_85 = 0x85,
        USER_DEFINED_86 = 0x86,
        USER_DEFINED_87 = 0x87,
        USER_DEFINED_88 = 0x88,
        USER_DEFINED_89 = 0x89,
        USER_DEFINED_8A = 0x8A,
        USER_DEFINED_8B = 0x8B,
        USER_DEFINED_8C = 0x8C,
        USER_DEFINED_8D = 0x8D,
        USER_DEFINED_8E = 0x8E,
        USER_DEFINED_8F = 0x8F,

        USER_DEFINED_90 = 0x90,
        USER_DEFINED_91 = 0x91,
        USER_DEFINED_92 = 0x92,
        USER_DEFINED_93 = 0x93,
        USER_DEFINED_94 = 0x94,
        USER_DEFINED_95 = 0x95,
        USER_DEFINED_96 = 0x96,
        USER_DEFINED_97 = 0x97,
        USER_DEFINED_98 = 0x98,
        USER_DEFINED_99 = 0x99,
        USER_DEFINED_9A = 0x9A,
        USER_DEFINED_9B = 0x9B,
        USER_DEFINED_9C = 0x9C,
        USER_DEFINED_9D = 0x9D,
        USER_DEFINED_9E = 0x9E,
        USER_DEFINED_9F = 0x9F,

        USER_DEFINED_A0 = 0xA0,
        USER_DEFINED_A1 = 0xA1,
        USER_DEFINED_A2 = 0xA2,
        USER_DEFINED_A3 = 0xA3,
        USER_DEFINED_A4 = 0xA4,
        USER_DEFINED_A5 = 0xA5,
        USER_DEFINED_A6 = 0xA6,
        USER_DEFINED_A7 = 0xA7,
        USER_DEFINED_A8 = 0xA8,
        USER_DEFINED_A9 = 0xA9,
        USER_DEFINED_AA = 0xAA,
        USER_DEFINED_AB = 0xAB,
        USER_DEFINED_AC = 0xAC,
        USER_DEFINED_AD = 0xAD,
        USER_DEFINED_AE = 0xAE,
        USER_DEFINED_AF = 0xAF,

        USER_DEFINED_B0 = 0xB0,
        USER_DEFINED_B1 = 0xB1,
        USER_DEFINED_B2 = 0xB2,
        USER_DEFINED_B3 = 0xB3,
        USER_DEFINED_B4 = 0xB4,
        USER_DEFINED_B5 = 0xB5,
        USER_DEFINED_B6 = 0xB6,
        USER_DEFINED_B7 = 0xB7,
        USER_DEFINED_B8 = 0xB8,
        USER_DEFINED_B9 = 0xB9,
        USER_DEFINED_BA = 0xBA,
        USER_DEFINED_BB = 0xBB,
        USER_DEFINED_BC = 0xBC,
        USER_DEFINED_BD = 0xBD,
        USER_DEFINED_BE = 0xBE,
        USER_DEFINED_BF = 0xBF,

        USER_DEFINED_C0 = 0xC0,
        USER_DEFINED_C1 = 0xC1,
        USER_DEFINED_C2 = 0xC2,
        USER_DEFINED_C3 = 0xC3,
        USER_DEFINED_C4 = 0xC4,
        USER_DEFINED_C5 = 0xC5,
        USER_DEFINED_C6 = 0xC6,
        USER_DEFINED_C7 = 0xC7,
        USER_DEFINED_C8 = 0xC8,
        USER_DEFINED_C9 = 0xC9,
        USER_DEFINED_CA = 0xCA,
        USER_DEFINED_CB = 0xCB,
        USER_DEFINED_CC = 0xCC,
        USER_DEFINED_CD = 0xCD,
        USER_DEFINED_CE = 0xCE,
        USER_DEFINED_CF = 0xCF,

        USER_DEFINED_D0 = 0xD0,
        USER_DEFINED_D1 = 0xD1,
        USER_DEFINED_D2 = 0xD2,
        USER_DEFINED_D3 = 0xD3,
        USER_DEFINED_D4 = 0xD4,
        USER_DEFINED_D5 = 0xD5,
        USER_DEFINED_D6 = 0xD6,
        USER_DEFINED_D7 = 0xD7,
        USER_DEFINED_D8 = 0xD8,
        USER_DEFINED_D9 = 0xD9,
        USER_DEFINED_DA = 0xDA,
        USER_DEFINED_DB = 0xDB,
        USER_DEFINED_DC = 0xDC,
        USER_DEFINED_DD = 0xDD,
        USER_DEFINED_DE = 0xDE,
        USER_DEFINED_DF = 0xDF,

        USER_DEFINED_E0 = 0xE0,
        USER_DEFINED_E1 = 0xE1,
        USER_DEFINED_E2 = 0xE2,
        USER_DEFINED_E3 = 0xE3,
        USER_DEFINED_E4 = 0xE4,
        USER_DEFINED_E5 = 0xE5,
        USER_DEFINED_E6 = 0xE6,
        USER_DEFINED_E7 = 0xE7,
        USER_DEFINED_E8 = 0xE8,
        USER_DEFINED_E9 = 0xE9,
        USER_DEFINED_EA = 0xEA,
        USER_DEFINED_EB = 0xEB,
        USER_DEFINED_EC = 0xEC,
        USER_DEFINED_ED = 0xED,
        USER_DEFINED_EE = 0xEE,
        USER_DEFINED_EF = 0xEF,

        /// <summary>
        /// 0xF0 is the only named code above the user-defined range; bytes 0xF1 through 0xFF have
        /// no name of their own.
        /// </summary>
        OTHER_FAULTS = 0xF0,        // The rest of the faults
        #endregion
    }
}
