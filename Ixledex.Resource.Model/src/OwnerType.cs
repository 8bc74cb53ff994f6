/*
 * Declares the enums for owner, phone, POS terminal, TCU and product kinds. Each is written to
 * JSON by member name, so a renamed member no longer matches stored text. The zero value of each
 * enum is its first member.
 */
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum OwnerType
    {
        Root,
        Company,
        Premise
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum PhoneType
    {
        Android,
        Ios
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum PosTerminalType
    {
        SoftPos
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum TcuType
    {
        Vending,
        Cashregister,
        CashCubeSmartMini,
        CashCubeSmartLightPlus
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ProductType
    {
        RawMaterial,
        Product,
        ReceiptProduct
    }
}
