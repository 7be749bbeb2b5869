/*
 * Converts between TimeSpan values and short text forms such as "d.hh:mm:ss", "hh:mm" or a bare
 * number, and builds readable English descriptions. Evaluate classifies a trimmed string by trying
 * regular expressions from the longest form down to a bare number, and Parse uses that result to
 * choose the conversion; text Evaluate rejects becomes TimeSpan.Zero instead of throwing.
 * OptimizedStringRepresentation goes the other way: OptimizeLevel picks the shortest form that
 * drops no whole seconds. A TimeSpanParseOption decides whether a bare number means hours or days.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;

namespace Caldaza.Common
{
    public static class TimeSpanExtension
    {
        /// <summary>
        /// Defaults to DoubleIsDay, so a bare number such as "3" is read as three days.
        /// </summary>
        public static TimeSpan Parse(string timeSpanStr)
        {
            return Parse(timeSpanStr, TimeSpanParseOption.DoubleIsDay);
        }

        /// <summary>
        /// Classifies first, then converts. For an Invalid string, result keeps its default of
        /// zero, so the return value alone cannot tell bad text from a parsed zero.
        /// </summary>
        public static TimeSpan Parse(string timeSpanStr, TimeSpanParseOption opt)
        {
            // A null argument throws here on Trim. Trimming keeps padding away from Double.Parse
            // and TimeSpan.Parse.
            string str = timeSpanStr.Trim();
            TimeSpan result = new TimeSpan();
            switch (Evaluate(str, opt))
            {
                case TimeSpanSyntax.DayToSecond:
                    //db: dd.hh:mm:ss
                    result = TimeSpan.Parse(str);
                    break;
                case TimeSpanSyntax.DayToMinute:
                    //db: dd.hh:mm        
                    result = TimeSpan.Parse(str);
                    break;
                case TimeSpanSyntax.DayToHour:
                    //db: dd.hh
                    string[] dayToHourSegments = str.Split(new char[] { '.' });
                    result = TimeSpan.FromDays(Double.Parse(dayToHourSegments[0]));
                    result += TimeSpan.FromHours(Double.Parse(dayToHourSegments[1]));
                    break;
                case TimeSpanSyntax.HourToSecond:
                    //db: hh:mm:ss        
                    result = TimeSpan.Parse(str);
                    break;
                case TimeSpanSyntax.HourToMinute:
                    //db: hh:mm                            
                    result = TimeSpan.Parse(str);
                    break;
                // Only reached under DoubleIsHour; "5" becomes five hours.
                case TimeSpanSyntax.Hour:                    
                    result = TimeSpan.FromHours(Double.Parse(str));
                    break;
                // Only reached for options other than DoubleIsHour. TimeSpan.Parse reads a bare
                // integer as days, so "3" gives three days.
                case TimeSpanSyntax.Day:
                    result = TimeSpan.Parse(str);
                    break;
                case TimeSpanSyntax.Invalid:
                    break;

            }
            return result;
        }

        /// <summary>
        /// Returns the first form whose pattern matches the whole trimmed string, testing the
        /// longest form first. Hours must be two digits from 00 to 23, minutes and seconds 00 to
        /// 59, and a day count has no leading zero. For example, "1.5:00" and "24:00" are both
        /// Invalid under DoubleIsDay.
        /// </summary>
        public static TimeSpanSyntax Evaluate(string timeSpanStr, TimeSpanParseOption opt)
        {
            string str = timeSpanStr.Trim();

            //[D].hh:mm:ss
            string dayToSecondPattern = @"([1-9][0-9]*\.){1}(([0-1][0-9]|[2][0-3]){1}(:[0-5][0-9]){2})";
            //[D].hh:mm
            string dayToMinutePattern = @"([1-9][0-9]*\.){1}(([0-1][0-9]|[2][0-3]){1}(:[0-5][0-9]){1})";
            //[D].hh            
            string dayToHourPattern = @"([1-9][0-9]*\.){1}([0-1][0-9]|[2][0-3])";
            //hh:mm:ss
            string hourToSecondPattern = @"([0-1][0-9]|[2][0-3]){1}(:[0-5][0-9]){2}";
            //hh:mm
            string hourToMinutePattern = @"([0-1][0-9]|[2][0-3]){1}(:[0-5][0-9]){1}";
            //hh
            string hourPattern = @"([2][0-3])|([0-1]{0,1}[0-9])";

            //ddd            
            string dayPattern = @"([1-9][0-9]*)";

            {
                //[D].hh:mm:ss
                Regex regex = new Regex(dayToSecondPattern);//es un día a segundo 
                Match m = regex.Match(str);
                // The patterns are unanchored, so Match can find a substring. Requiring the match
                // length to equal the string length forces it to start at index 0 and cover
                // everything.
                if (m.Success && m.Length == str.Length)
                {
                    return TimeSpanSyntax.DayToSecond;
                }
                else
                {
                    //[D].hh:mm
                    regex = new Regex(dayToMinutePattern);//es un día a minuto 
                    m = regex.Match(str);
                    if (m.Success && m.Length == str.Length)
                    {
                        return TimeSpanSyntax.DayToMinute;
                    }
                    else
                    {
                        //[D].hh
                        regex = new Regex(dayToHourPattern);//es un día a hora 
                        m = regex.Match(str);
                        if (m.Success && m.Length == str.Length)
                        {
                            return TimeSpanSyntax.DayToHour;
                        }
                        else
                        {
                            //hh:mm:ss
                            regex = new Regex(hourToSecondPattern);//es hora a segndos
                            m = regex.Match(str);
                            if (m.Success && m.Length == str.Length)
                            {
                                return TimeSpanSyntax.HourToSecond;
                            }
                            else
                            {
                                //hh:mm
                                regex = new Regex(hourToMinutePattern);//es hora a minutos
                                m = regex.Match(str);
                                if (m.Success && m.Length == str.Length)
                                {
                                    return TimeSpanSyntax.HourToMinute;
                                }
                                else
                                {
                                    // Any option other than DoubleIsHour, including OmitMinusSign,
                                    // falls back to the day pattern. Under DoubleIsHour, "24"
                                    // fails: the first alternative rejects the 4, and the second
                                    // matches only "2", which is shorter than the string.
                                    if (opt == TimeSpanParseOption.DoubleIsHour)
                                        regex = new Regex(hourPattern);//es hora                                    
                                    else
                                        regex = new Regex(dayPattern);//es dia
                                    m = regex.Match(str);
                                    if (m.Success && m.Length == str.Length)
                                    {
                                        if (opt == TimeSpanParseOption.DoubleIsHour)
                                            return TimeSpanSyntax.Hour;
                                        else
                                            return TimeSpanSyntax.Day;
                                    }
                                    else
                                        return TimeSpanSyntax.Invalid;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns one unanchored pattern covering the forms Evaluate accepts for the option,
        /// except that the day count is limited to one to four digits. Any other option gets an
        /// empty string.
        /// </summary>
        public static string ValidPattern(TimeSpanParseOption tsp)
        {
            if (tsp == TimeSpanParseOption.DoubleIsDay)
                return @"(([1-9][0-9]{0,3}\.){0,1}(([0-1][0-9]|[2][0-3]){1}(:[0-5][0-9]){0,2}))|[1-9][0-9]{0,3}";
            else if (tsp == TimeSpanParseOption.DoubleIsHour)
                return @"(([1-9][0-9]{0,3}\.){0,1}(([0-1][0-9]|[2][0-3]){1}(:[0-5][0-9]){0,2}))|([2][0-3])|([0-1]{0,1}[0-9])";
            else
                return string.Empty;
        }
        /// <summary>
        /// Produces the shortest text OptimizeLevel allows, and TimeSpan.Zero is "0". Under
        /// DoubleIsDay, 1 day 2 hours 30 minutes is DayToMinute and prints "1." then "02:30",
        /// giving "1.02:30". Exactly 3 days prints "3", and exactly 5 hours prints "05:00".
        /// </summary>
        public static string OptimizedStringRepresentation(this TimeSpan ts, TimeSpanParseOption tspo)
        {
            // Duration() takes the absolute value, so every component formatted below is
            // non-negative.
            if (tspo == TimeSpanParseOption.OmitMinusSign)
                ts = ts.Duration();
            if (ts == TimeSpan.Zero)
                return "0";
            else
            {
                StringBuilder sb = new StringBuilder();
                switch (OptimizeLevel(ts, tspo))
                {
                    case TimeSpanSyntax.DayToSecond:
                        sb.Append(ts.ToString());
                        break;
                    case TimeSpanSyntax.DayToMinute:
                        sb.AppendFormat("{0}.", ts.Days);
                        // The goto reuses the hh:mm formatting after the day prefix, so both forms
                        // pad hours and minutes the same way.
                        goto case TimeSpanSyntax.HourToMinute;
                    case TimeSpanSyntax.DayToHour:
                        // Hours are padded to two digits because Evaluate's day-to-hour pattern
                        // requires two.
                        if (ts.Hours < 10)
                            sb.AppendFormat("{0}.0{1}", ts.Days, ts.Hours);
                        else
                            sb.AppendFormat("{0}.{1}", ts.Days, ts.Hours);
                        break;
                    case TimeSpanSyntax.HourToSecond:
                        sb.Append(ts.ToString());
                        break;
                    case TimeSpanSyntax.HourToMinute:
                        if (ts.Hours < 10)
                        {
                            if (ts.Minutes < 10)
                                sb.AppendFormat("0{0}:0{1}", ts.Hours, ts.Minutes);
                            else
                                sb.AppendFormat("0{0}:{1}", ts.Hours, ts.Minutes);
                        }
                        else
                        {
                            if (ts.Minutes < 10)
                                sb.AppendFormat("{0}:0{1}", ts.Hours, ts.Minutes);
                            else
                                sb.AppendFormat("{0}:{1}", ts.Hours, ts.Minutes);
                        }
                        break;
                    // Bare hours or bare days are only chosen when every smaller unit is zero and
                    // the option says how a bare number is read.
                    case TimeSpanSyntax.Hour:
                        sb.Append(ts.Hours);
                        break;
                    case TimeSpanSyntax.Day:
                        sb.Append(ts.Days);
                        break;
                    default:
                        sb.Append(ts.ToString());
                        break;
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Finds the largest unit present (days, otherwise hours) and the smallest nonzero unit
        /// among seconds, minutes, hours and days, then maps that pair to a syntax. Milliseconds
        /// are not examined.
        /// </summary>
        private static TimeSpanSyntax OptimizeLevel(TimeSpan ts, TimeSpanParseOption tspo)
        {
            string highestLevel = "H";
            if (ts.Days != 0)
                highestLevel = "D";

            // Steps down only while units are zero: 2 hours 0 minutes 15 seconds stays at S, while
            // exactly 2 hours ends at H.
            string lowestLevel = "S";
            if (ts.Seconds == 0)
            {
                lowestLevel = "M";
                if (ts.Minutes == 0)
                {
                    lowestLevel = "H";
                    if (ts.Hours == 0)
                        lowestLevel = "D";
                }
            }
            // The final else is reached only when days, hours, minutes and seconds are all zero,
            // such as a 500 ms span. That span then prints through ToString.
            if (highestLevel == "D" && lowestLevel == "S")
                return TimeSpanSyntax.DayToSecond;
            else if (highestLevel == "D" && lowestLevel == "M")
                return TimeSpanSyntax.DayToMinute;
            else if (highestLevel == "D" && lowestLevel == "H")
                return TimeSpanSyntax.DayToHour;
            else if (highestLevel == "H" && lowestLevel == "S")
                return TimeSpanSyntax.HourToSecond;
            else if (highestLevel == "H" && lowestLevel == "M")
                return TimeSpanSyntax.HourToMinute;
            else if (highestLevel == "H" && lowestLevel == "H")
            {
                // Whole hours print bare only under DoubleIsHour. Otherwise hh:mm is used, because
                // a bare number would be read back as days.
                if (tspo == TimeSpanParseOption.DoubleIsHour)
                    return TimeSpanSyntax.Hour;
                else
                    return TimeSpanSyntax.HourToMinute;
            }
            else if (highestLevel == "D" && lowestLevel == "D")
            {
                // Whole days print bare only under DoubleIsDay; otherwise DayToHour yields a form
                // like "3.00".
                if (tspo == TimeSpanParseOption.DoubleIsDay)
                    return TimeSpanSyntax.Day;
                else
                    return TimeSpanSyntax.DayToHour;
            }
            else
                return TimeSpanSyntax.DayToSecond;
        }

        /// <summary>
        /// Builds a comma-separated English phrase from weeks or days, hours, minutes and seconds,
        /// singular or plural per unit. Only positive components appear, milliseconds are ignored,
        /// and an empty result becomes "Zero".
        /// </summary>
        public static string ReadableValueDuration(this TimeSpan ts)
        {
            ArrayList parts = new ArrayList();
            // Days are shown as weeks only when they divide evenly by seven. For example, 14 days
            // gives "2 weeks" and 10 days gives "10 days", while 0 days takes this branch but adds
            // nothing.
            if (ts.Days % 7 == 0)
            {
                int week = ts.Days / 7;
                if (week == 1)
                {
                    parts.Add(week + " week");
                }
                else if (week > 1)
                {
                    parts.Add(week + " weeks");
                }
            }
            else
            {
                if (ts.Days == 1)
                {
                    parts.Add(ts.Days + " day");
                }
                else if (ts.Days > 1)
                {
                    parts.Add(ts.Days + " days");
                }
            }
            if (ts.Hours == 1)
                parts.Add(ts.Hours + " hour");
            if (ts.Hours > 1)
                parts.Add(ts.Hours + " hours");
            if (ts.Minutes == 1)
                parts.Add(ts.Minutes + " minute");
            if (ts.Minutes > 1)
                parts.Add(ts.Minutes + " minutes");
            if (ts.Seconds == 1)
                parts.Add(ts.Seconds + " second");
            if (ts.Seconds > 1)
                parts.Add(ts.Seconds + " seconds");
            // Example: 1 day, 1 hour and 30 seconds joins to "1 day, 1 hour, 30 seconds".
            string buffer = "";
            for (int i = 0; i < parts.Count; i++)
            {
                buffer += parts[i];
                if (i < parts.Count - 1)
                {
                    buffer += ", ";
                }
            }
            if (buffer.Length == 0)
                buffer = "Zero";
            return buffer;
        }
        /// <summary>
        /// Lists each positive component as the unit name followed by its value, with no week
        /// grouping. For example, 3 days 5 hours gives "day 3, hour 5", and an empty result becomes
        /// "Zero".
        /// </summary>
        public static string ReadableValuePoint(this TimeSpan ts)
        {
            ArrayList parts = new ArrayList();
            if (ts.Days > 0)
            {
                parts.Add("day " + ts.Days);
            }
            if (ts.Hours > 0)
                parts.Add("hour " + ts.Hours);
            if (ts.Minutes > 0)
                parts.Add("minute " + ts.Minutes);
            if (ts.Seconds > 0)
                parts.Add("second " + ts.Seconds);
            string buffer = "";
            for (int i = 0; i < parts.Count; i++)
            {
                buffer += parts[i];
                if (i < parts.Count - 1)
                {
                    buffer += ", ";
                }
            }
            if (buffer.Length == 0)
                buffer = "Zero";
            return buffer;
        }
    }
}
