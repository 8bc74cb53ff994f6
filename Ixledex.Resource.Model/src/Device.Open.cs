/*
 * Models a resource's weekly opening hours: ranges for each weekday, plus dated Plus entries that
 * force it open and Except entries that close it. OpenHours.FromStringFormat passes each weekday
 * string to OpenDay.FromStringFormat, which checks it against HoursPattern and splits it into
 * OpenDayValue ranges; empty days are dropped. IsOpen reads the same collections in a fixed order:
 * Plus first, then the weekday ranges, then Except. The ToString forms give sorted text for a day
 * or for the whole schedule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class OpenDay : ValidateObject
    {
        /// <summary>
        /// Accepts one to ten HH:MM-HH:MM ranges with hours 00–23, each optionally preceded by a
        /// comma or space; "09:00-13:00 14:00-18:00" matches, "9:00-13:00" and "24:00-01:00" do
        /// not.
        /// </summary>
        public const string HoursPattern = @"^([, ]?((0[0-9])|([1][0-9])|(2[0-3]))[:][0-5][0-9]-((0[0-9])|(1[0-9])|(2[0-3]))[:][0-5][0-9]){1,10}$";
        
        [JsonConverter(typeof(JsonStringEnumConverter))] 
        [JsonPropertyName("day")] 
        public Days Day { get; set; }
        
        /// <summary>
        /// Computed from ToString on each read and has no setter, so it is written to JSON but an
        /// incoming "value" is not stored.
        /// </summary>
        [JsonPropertyName("value")] 
        public string Value => ToString();
        
        [ValidateObject] 
        [JsonPropertyName("values")] 
        public ICollection<OpenDayValue> Values { get; set; }
        

        /// <summary>
        /// The enum name, a comma, then the ranges sorted by From and joined with ';'; a null
        /// Values gives just "Monday,". Sorting compares From as strings, which is correct only for
        /// zero-padded HH:MM.
        /// </summary>
        public override string ToString()
        {
            return $"{Day},{string.Join(";", Values?.OrderBy(v => v.From).Select(v => v.ToString()) ?? Enumerable.Empty<string>())}";
        }
        
        /// <summary>
        /// The ranges joined with spaces and without the day name, which FromStringFormat can split
        /// again; OpenHours.GetDay returns this.
        /// </summary>
        public string ToStringFormat()
        {
            return string.Join(" ", Values?.OrderBy(v => v.From).Select(v => v.ToString()) ?? Enumerable.Empty<string>());
        }

        public static OpenDay FromStringFormat(Days day, string format)
        {
            // An empty day yields null, which OpenHours.AddDayFormat skips.
            if (string.IsNullOrEmpty(format)) return null;
            // Input rejected here never reaches the splits, so each piece below is exactly
            // "HH:MM-HH:MM".
            if (!Regex.IsMatch(format, HoursPattern)) throw new ArgumentException($"Invalid format: {format}");

            var openDay = new OpenDay {Day = day, Values = new List<OpenDayValue>()};

            // Ranges are split on either separator that HoursPattern allows.
            foreach (var dayValue in format.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // "14:00-18:00" gives From "14:00" and To "18:00".
                var times = dayValue.Split('-');
                openDay.Values.Add(new OpenDayValue {From = times[0], To = times[1]});
            }

            return openDay;
        }
    }

    /// <summary>
    /// IsOpen compares Day only by DayOfYear, so its year and time of day are ignored.
    /// </summary>
    public class OpenDayExcept : ValidateObject
    {
        [JsonPropertyName("day")] 
        public DateTimeOffset? Day { get; set; }
    }
    
    public class OpenDayExceptInterval : OpenDayExcept
    {
        [JsonPropertyName("from")] 
        public DateTimeOffset? From { get; set; }
        
        [JsonPropertyName("to")] 
        public DateTimeOffset? To { get; set; }

        /// <summary>
        /// OpenHours.ToString sorts Except entries by this text, not by date.
        /// </summary>
        public override string ToString() => $"{Day};{From}-{To}";
    }
    
    /// <summary>
    /// Object-level validation is handed to OpenHoursCustomValidation.Validate through this
    /// attribute.
    /// </summary>
    [CustomValidation(typeof(OpenHoursCustomValidation), "Validate")] 
    public class OpenHours : ValidateObject
    {
        /// <summary>
        /// Null when Days is null or has no entry for that weekday; otherwise the first matching
        /// entry's space-separated ranges.
        /// </summary>
        public string GetDay(Days day) => Days?.FirstOrDefault(d => d.Day == day)?.ToStringFormat();
        
        /// <summary>
        /// Создает объект рабочего времени на основе формата строк 
        /// </summary>
        public static OpenHours FromStringFormat(string monday, string tuesday, string wednesday, string thursday, string friday, string saturday , string sunday)
        {
            var openHours = new OpenHours();

            // Inside this class the name Days means the property, so the enum is qualified as
            // Model.Days.
            AddDayFormat(openHours, OpenDay.FromStringFormat(Model.Days.Monday, monday));
            AddDayFormat(openHours, OpenDay.FromStringFormat(Model.Days.Tuesday, tuesday));
            AddDayFormat(openHours, OpenDay.FromStringFormat(Model.Days.Wednesday, wednesday));
            AddDayFormat(openHours, OpenDay.FromStringFormat(Model.Days.Thursday, thursday));
            AddDayFormat(openHours, OpenDay.FromStringFormat(Model.Days.Friday, friday));
            AddDayFormat(openHours, OpenDay.FromStringFormat(Model.Days.Saturday, saturday));
            AddDayFormat(openHours, OpenDay.FromStringFormat(Model.Days.Sunday, sunday));

            // An invalid string has already thrown ArgumentException; if all seven strings are
            // empty, null is returned rather than an empty schedule.
            return openHours.Days?.Any() == true ? openHours : null;
        }

        private static void AddDayFormat(OpenHours openHours, OpenDay day)
        {
            if (day == null) return;
            
            // Created lazily, so Days stays null until a day is added.
            if (openHours.Days == null) 
                openHours.Days = new List<OpenDay>();
            
            openHours.Days.Add(day);
        }

        [Required] 
        [ValidateObject] 
        [JsonPropertyName("days")] 
        public ICollection<OpenDay> Days { get; set; }
        
        [ValidateObject]  
        [JsonPropertyName("except")] 
        public ICollection<OpenDayExceptInterval> Except { get; set; }
        
        [ValidateObject]  
        [JsonPropertyName("plus")] 
        public ICollection<OpenDayExceptInterval> Plus { get; set; }

        public override string ToString()
        {
            // The order is deterministic: days by enum value, then "except:" appended directly
            // with Except entries sorted by their text. Plus is not included.
            var result = string.Join(";", Days?.OrderBy(d => d.Day).Select(d => d.ToString()) ?? Enumerable.Empty<string>());
            result += $"except:{string.Join(";", Except?.OrderBy(d => d.ToString()).Select(d => d.ToString()) ?? Enumerable.Empty<string>())}";
            
            return result;
        }


        /// <summary>
        /// Проверяет возможность обращения к ресурсу в указанное время
        /// </summary>
        public bool IsOpen(DateTimeOffset date)
        {
            // Weekday, time and day of year are all taken in local time.
            date = date.ToLocalTime();
            var dayOfWeek = date.DayOfWeek;
            var time = date.TimeOfDay;
            var day = date.DayOfYear;

            // Plus wins over everything: the day is open if it equals an entry's Day, or lies
            // within an entry's From..To inclusive (both must be set). Dates are compared by
            // DayOfYear only, without their year.
            if (Plus?.Any(d => (d.Day.HasValue && d.Day.Value.DayOfYear == day) ||
                               d.From.HasValue && d.To.HasValue && d.From.Value.DayOfYear <= day &&
                               d.To.Value.DayOfYear >= day) == true) return true;
            
            // With no weekday entries this check is skipped, so only Except decides; with neither,
            // every time is open.
            if (Days?.Any() == true)
            {
                
                // Matches by integer value, so the Days enum must be numbered like
                // System.DayOfWeek (Sunday = 0).
                var openDay = Days.FirstOrDefault(d => (int) d.Day == (int) dayOfWeek);
                if (openDay?.Values?.Any() == true)
                {
                    // Ranges are ordered by their parsed start; TimeSpan.Parse throws
                    // FormatException on a value that is not a time.
                    var intervals = openDay.Values.OrderBy(i => TimeSpan.Parse( i.From)).ToList();

                    // The outer bounds are inclusive: ranges 09:00-13:00 and 14:00-18:00 give
                    // 09:00..18:00, so 08:59 is closed and 18:00 open.
                    var intervalFrom = TimeSpan.Parse(intervals.First().From);
                    var intervalTo = TimeSpan.Parse(intervals.Last().To);

                    if (time < intervalFrom || time > intervalTo) return false;

                    if (intervals.Count > 1)
                    {
                        for (var i = 0; i < intervals.Count; i++)
                        {
                            var item = intervals[i];
                            // The last range has no successor, so only gaps between neighbours are
                            // tested.
                            if (i >= intervals.Count - 1) continue;
                            var nextDayIntervalTime = intervals[i + 1].From;

                            // With those ranges, 13:30 is after 13:00 and before 14:00, so closed;
                            // 13:00 and 14:00 themselves remain open.
                            if (time > TimeSpan.Parse(item.To) && time < TimeSpan.Parse(nextDayIntervalTime))
                                return false;
                        }
                    }
                }
                else
                {
                    // A weekday with no entry or no ranges is closed, and Except is never reached.
                    return false;
                }
                
            }
            

            // Reached only when the weekday check passed or was skipped; Except entries match
            // exactly as Plus entries do, but close the resource.
            if (Except?.Any(d => d.Day.HasValue && d.Day.Value.DayOfYear == day ||
                                 d.From.HasValue && d.To.HasValue && d.From.Value.DayOfYear <= day &&
                                 d.To.Value.DayOfYear >= day) == true) return false;
            
            return true;
        }
    }
}
