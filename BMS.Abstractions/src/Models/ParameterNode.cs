/*
 * One named parameter with optional index, key value and unit, whose value may come in any of five
 * typed fields.
 */
using System;
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class ParameterNode
    {
        [JsonPropertyName("key")]
        public string Key { get; set; } = string.Empty;

        [JsonPropertyName("key_index")]
        public int? KeyIndex { get; set; }

        [JsonPropertyName("key_value")]
        public string KeyValue { get; set; }

        [JsonPropertyName("unit")]
        public string Unit { get; set; }

        [JsonPropertyName("value_bool")]
        public bool? ValueBool { get; set; }

        [JsonPropertyName("value_int")]
        public int? ValueInt { get; set; }

        [JsonPropertyName("value_date")]
        public DateTimeOffset? ValueDate { get; set; }

        [JsonPropertyName("value_dbl")]
        public double? ValueDouble { get; set; }

        [JsonPropertyName("value_str")]
        public string ValueStr { get; set; }

        /// <summary>
        /// Returns the first non-null field in the order bool, int, date, double, string. With
        /// ValueInt 5 and ValueDouble 2.5 it returns the int 5, and with every field null it
        /// returns an empty string.
        /// </summary>
        internal object GetValue()
        {
            if (ValueBool != null) return ValueBool.Value;
            if (ValueInt != null) return ValueInt.Value;
            if (ValueDate != null) return ValueDate.Value;
            if (ValueDouble != null) return ValueDouble.Value;
            return ValueStr ?? string.Empty;
        }
    }
}
