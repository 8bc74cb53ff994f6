namespace BMS.Logic.Models
{
    /// <summary>
    /// Pack numbers 1 to 15 fit in the 4-bit range, and 0xFF selects all packs.
    /// </summary>
    public enum BatteryPack
    {
        /// <summary>
        /// The pack1
        /// </summary>
        PACK1 = 0x1,
        /// <summary>
        /// The pack2
        /// </summary>
        PACK2 = 0x2,
        /// <summary>
        /// The pack3
        /// </summary>
        PACK3 = 0x3,
        /// <summary>
        /// The pack4
        /// </summary>
        PACK4 = 0x4,
        /// <summary>
        /// The pack5
        /// </summary>
        PACK5 = 0x5,
        /// <summary>
        /// The pack6
        /// </summary>
        PACK6 = 0x6,
        /// <summary>
        /// The pack7
        /// </summary>
        PACK7 = 0x7,
        /// <summary>
        /// The pack8
        /// </summary>
        PACK8 = 0x8,
        /// <summary>
        /// The pack9
        /// </summary>
        PACK9 = 0x9,
        /// <summary>
        /// The pack10
        /// </summary>
        PACK10 = 0xA,
        /// <summary>
        /// The pack11
        /// </summary>
        PACK11 = 0xB,
        /// <summary>
        /// The pack12
        /// </summary>
        PACK12 = 0xC,
        /// <summary>
        /// The pack13
        /// </summary>
        PACK13 = 0xD,
        /// <summary>
        /// The pack14
        /// </summary>
        PACK14 = 0xE,
        /// <summary>
        /// The pack15
        /// </summary>
        PACK15 = 0xF,

        /// <summary>
        /// The packall
        /// </summary>
        PACKALL = 0xFF,
    } 
}
