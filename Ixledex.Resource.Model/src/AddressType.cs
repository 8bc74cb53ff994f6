/*
 * Declares the enums for address, contact, language, gender, legal form and weekday. Each one has
 * JsonStringEnumConverter, so JSON holds the member name instead of the number, and renaming a
 * member changes the stored text. An unset field of any of these types holds its first member, the
 * zero value.
 */
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AddressType
    {
        Default,
        Billing,
        Mailing
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ContactType
    {
        Default,
        Technical,
        Billing,
        Mailing
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum Language
    {
        HU,
        EN
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum GenderType
    {
        Male,
        Female
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum LegalFormType
    {
        UNKOWN,
        BT,
        EV,
        KFT,
        KKT,
        NYRT,
        ZRT
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum Days
    {
        /// <summary>
        /// Sunday is first, so the values 0 to 6 follow the same numbering as System.DayOfWeek.
        /// </summary>
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
}
