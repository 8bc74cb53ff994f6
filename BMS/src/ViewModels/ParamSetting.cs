/*
 * Describes one configurable numeric setting read from JSON options and turns it into the list of
 * choices a settings view model binds. The generic Get finds the entry whose key matches the
 * property's FieldId and converts its bounds with an IParamType<T>. It then emits every value from
 * min to max in interval steps, falling back to the caller's defaults when no entry exists.
 */
using BMS.MVVM;
using Ixledex.Resource.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BMS.ViewModels
{
    public class ParamSetting
    {
        [System.Text.Json.Serialization.JsonPropertyNameAttribute("key")]
        public string? Key { get; set; }

        [System.Text.Json.Serialization.JsonPropertyNameAttribute("min")]
        public decimal Min { get; set; }

        [System.Text.Json.Serialization.JsonPropertyNameAttribute("max")]
        public decimal Max { get; set; }

        [System.Text.Json.Serialization.JsonPropertyNameAttribute("interval")]
        public decimal Interval { get; set; }

        [System.Text.Json.Serialization.JsonPropertyNameAttribute("defaultValue")]
        public decimal? DefaultValue { get; set; }

        internal static string GetViewModelKey(Type type) => type.Name.Replace("ViewModel", string.Empty) ?? "";

        /// <summary>
        /// Returns the FieldId of property key on T, or an empty string when none is found.
        /// </summary>
        internal static string GetParamKey<T>(string key) => ValidationHelper.GetFieldIdValue(typeof(T), key) ?? "";

        internal static ParamSetting Get(Microsoft.Extensions.Options.IOptions<Parameters> parameters, string key, decimal defaultMin, decimal defaultMax, decimal defaultInterval, decimal? defaultValue = default)
        {
            // Matches the key case-insensitively under the current culture. The first match wins,
            // and a null Value or Settings gives null and therefore the defaults.
            var item = parameters.Value?.Settings?.FirstOrDefault(i => string.Equals(i.Key, key, StringComparison.CurrentCultureIgnoreCase));
            var result = item ?? new ParamSetting
            {
                Key = key,
                Min = defaultMin,
                Max = defaultMax,
                Interval = defaultInterval,
                DefaultValue = defaultValue
            };
            return result;
        }

        internal static List<T> Get<TViewModel, T>(Microsoft.Extensions.Options.IOptions<Parameters> parameters, string key, T defaultMin, T defaultMax, T defaultInterval, T defaultValue, out T value)
        {
            var item = parameters.Value?.Settings?.FirstOrDefault(i => string.Equals(i.Key, GetParamKey<TViewModel>(key), StringComparison.CurrentCultureIgnoreCase));
            var converter = IParamType<T>.Create();
            // The default comes from the entry only when it sets DefaultValue; otherwise the coded
            // default applies even if the entry exists. Neither value is checked against the list.
            value = item?.DefaultValue != null ? converter.ConvertFrom(item.DefaultValue.Value) : defaultValue;
            T min = item != null ? converter.ConvertFrom(item.Min) : defaultMin;
            T max = item != null ? converter.ConvertFrom(item.Max) : defaultMax;
            T interval = item != null ? converter.ConvertFrom(item.Interval) : defaultInterval;
            List<T> result = new List<T>();
            // The bounds are inclusive, and interval must be positive for the loop to end. For
            // example, min 100, max 500 and interval 50 yield 100, 150, ..., 500.
            while (converter.Compare(min, max) <= 0)
            {
                result.Add(min);
                min = converter.Add(min, interval);
            }
            return result;
        }
    }
}
