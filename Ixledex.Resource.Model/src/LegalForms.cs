/*
 * Maps legal-form names to and from company data. FromName checks the end of a company name.
 * FromRegisterNumber reads a two-digit code inside a register number. Names gives the text that
 * LegalForm.Str shows for each LegalFormType.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Ixledex.TaxNumber;

namespace Ixledex.Resource.Model
{
    public static class LegalForms
    {
        public const string UNKOWN = "ismeretlen";
        public const string BT = "Betéti Társaság";
        public const string EV = "egyéni vállalkozó";
        public const string KFT = "Korlátolt Felelősségű Társaság";
        public const string KKT = "Közkereseti Társaság";
        public const string NYRT = "Nyilvánosan működő Részvénytársaság";
        public const string ZRT = "Zártkörűen működő Részvénytársaság";

        /// <summary>
        /// Only full, spelled-out names match, ignoring case, so abbreviations don't match. EV and
        /// UNKOWN are never returned. A null, empty or unmatched name gives null.
        /// </summary>
        public static string FromName(string companyName)
        {
            if (string.IsNullOrEmpty(companyName))
                return null;
            
            if (companyName.EndsWith(BT, StringComparison.OrdinalIgnoreCase))
                return BT;
            if (companyName.EndsWith(KFT, StringComparison.OrdinalIgnoreCase))
                return KFT;
            if (companyName.EndsWith(KKT, StringComparison.OrdinalIgnoreCase))
                return KKT;
            if (companyName.EndsWith(NYRT, StringComparison.OrdinalIgnoreCase))
                return NYRT;
            if (companyName.EndsWith(ZRT, StringComparison.OrdinalIgnoreCase))
                return ZRT;
            
            return null;
        }

        /// <summary>
        /// Example: "01-09-123456" passes the format check, and Substring(3, 2) yields "09", giving
        /// KFT. Code "10" chooses NYRT or ZRT from the company name. That is the only case that
        /// reads companyName, which must then be non-null.
        /// </summary>
        public static string FromRegisterNumber(string regNumber, string companyName)
        {
            if (!RegNumberHelper.MatchRegNumber(regNumber))
                return null;
            
            var secondPartNumber = regNumber.Substring(3, 2);
            switch(secondPartNumber)
            {
                case "03":
                    return KKT;
                case "06":
                    return BT;
                case "09":
                    return KFT;
                case "10":
                    return companyName.EndsWith(NYRT, StringComparison.OrdinalIgnoreCase) ? NYRT : ZRT;
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Str looks up this map, so a LegalFormType without an entry makes Str throw
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<LegalFormType, string> Names = new()
        {
            { LegalFormType.UNKOWN, UNKOWN },
            { LegalFormType.BT, BT },
            { LegalFormType.EV, EV },
            { LegalFormType.KFT, KFT },
            { LegalFormType.KKT, KKT },
            { LegalFormType.NYRT, NYRT },
            { LegalFormType.ZRT, ZRT }
            
        };
    }

    public class LegalForm
    {
        [JsonPropertyName("type")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public LegalFormType Type { get; set; }
        
        /// <summary>
        /// Str is read-only and computed from Type, so it is written to JSON but ignored when
        /// reading.
        /// </summary>
        [JsonPropertyName("str")]
        public string Str => LegalForms.Names[Type];
    }
    
}
