/*
 * Holds an age as four optional parts (years, months, days and hours) and builds it from text,
 * from two DateTime values, or from the parts directly. Every builder goes through the private
 * constructor, so an entry with all four parts null stands for "no age", and most members return
 * null for it. The Total properties turn the parts into one number using a 365-day year and a
 * 30-day month, and comparison and equality are built on those totals. The output methods write
 * the parts in a fixed Y/M/D/H form, in a short form that drops zero parts, or through a caller's
 * pattern of Y, M, D and H runs.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace EVDANO.Common
{
    /// <summary>
    /// 年龄描述对象
    /// </summary>
    public class AgeEntry
    {
        #region 构造

        /// <summary>
        /// Leaves all four parts null; the Parse methods reach it and return it unchanged as their
        /// empty result for blank, duplicated or future input.
        /// </summary>
        private AgeEntry()
        { }

        #endregion

        #region 运算

        /// <summary>
        /// Orders by TotalDays first and falls back to TotalHours on a tie. TotalHours is TotalDays
        /// times 24 plus Hours, so the tie-break decides on the hour part: 2D5H against 2D3H is 2
        /// days each, then 53 against 51 hours, so it is not less. When either total is null, each
        /// nullable comparison is false.
        /// </summary>
        public static bool operator <(AgeEntry left, AgeEntry right)
        {
            if (left.TotalDays < right.TotalDays)
            {
                return true;
            }
            else if (left.TotalDays > right.TotalDays)
            {
                return false;
            }
            else
            {
                return left.TotalHours < right.TotalHours;
            }
        }

        /// <summary>
        /// Mirrors the less-than operator with the same day-then-hour order: 3D0H &gt; 2D23H holds
        /// because 3 days beat 2 before hours are looked at.
        /// </summary>
        public static bool operator >(AgeEntry left, AgeEntry right)
        {
            if (left.TotalDays > right.TotalDays)
            {
                return true;
            }
            else if (left.TotalDays < right.TotalDays)
            {
                return false;
            }
            else
            {
                return left.TotalHours > right.TotalHours;
            }
        }

        public static bool operator ==(AgeEntry left, AgeEntry right)
        {
            // A null left side equals only null.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(AgeEntry left, AgeEntry right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Two entries are equal when their hash codes match, and the hash comes from TotalHours.
        /// So entries with different parts but the same total compare equal; for example, 1D0H and
        /// 0D24H are both 24 hours.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return GetHashCode() == obj.GetHashCode();
        }

        /// <summary>
        /// Hashes the text of TotalHours with an "H" added, so 36 hours hashes "36H". An entry with
        /// all parts null falls back to the object's own hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.TotalHours == null)
            {
                return base.GetHashCode();
            }
            else
            {
                return ((TotalHours.ToString() + "H").GetHashCode());
            }
        }

        #endregion

        #region 解析方法

        /// <summary>
        /// 把字符串转换为年龄对象
        /// </summary>
        /// <param name="str">
        /// <para>字符串样式, 不区分大小写.</para>
        /// <para>19y10m8d12h[19年10月8日12小时]、123d15h[123天15小时]、15H[15小时]默认</para>
        /// </param>
        /// <returns></returns>
        public static AgeEntry Parse(string str)
        {
            // Null, empty or all-blank text gives an entry with every part null rather than
            // throwing.
            if (string.IsNullOrEmpty(str) || str.Trim().Length == 0)
            {
                return new AgeEntry();
            }

            // Upper-casing makes the letters case-insensitive, and the Chinese unit words are
            // mapped onto Y, M, D and H. The two-character words 个月 and 小时 are replaced before the
            // single 月 and 时; the other order would leave a stray 个 or 小 before the letter, and
            // that unit's number would then fail to parse.
            str = str.ToUpper().Replace('年', 'Y').Replace('岁', 'Y')
                .Replace("个月", "M").Replace('月', 'M')
                .Replace('日', 'D').Replace('天', 'D')
                .Replace("小时", "H").Replace('时', 'H');
            // Each unit letter may appear at most once. The length drop when a letter is removed
            // counts its occurrences, so "1Y2Y" loses two characters and yields an empty entry.
            if (str.Length - str.Replace("Y", "").Length > 1
                || str.Length - str.Replace("M", "").Length > 1
                || str.Length - str.Replace("D", "").Length > 1
                || str.Length - str.Replace("H", "").Length > 1)
            {
                return new AgeEntry();
            }

            decimal num;
            // A bare number is taken as years and cut to a whole number by the cast, so "15" gives
            // 15 years and "3.7" gives 3 years.
            if (decimal.TryParse(str, out num))
            {
                return AgeEntry.Parse((int)num, null, null, null);
            }
            string pattern = @"(Y|D|M|H)";
            // Splitting on a captured group keeps the letters in the result, so "19Y10M8D12H"
            // becomes 19, Y, 10, M, 8, D, 12, H and a trailing empty string.
            string[] arr = Regex.Split(str, pattern);

            string[] units = new string[arr.Length];
            int index = 0;

            // Pairs each number with the letter after it, giving 19Y, 10M, 8D and 12H. A final
            // piece with no letter after it, such as the 5 in "2Y5", is dropped, and the unused
            // slots of units stay null.
            for (int i = 0; i < arr.Length; i += 2)
            {
                if ((i + 1) < arr.Length)
                {
                    units[index] = arr[i] + arr[i + 1];
                    index++;
                }
            }

            string year = null;
            string month = null;
            string day = null;
            string hour = null;
            foreach (string a in units)
            {
                if (string.IsNullOrEmpty(a)) continue;

                if (a.Contains("Y") && year == null)
                {
                    year = a.Replace("Y", "");
                }

                if (a.Contains("M") && month == null)
                {
                    month = a.Replace("M", "");
                }

                if (a.Contains("D") && day == null)
                {
                    day = a.Replace("D", "");
                }

                if (a.Contains("H") && hour == null)
                {
                    hour = a.Replace("H", "");
                }
            }

            int?y = null;
            int?m = null;
            int?d = null;
            int?h = null;
            int out_y;
            // int.TryParse fails on a null, blank or fractional number, so that part stays null.
            // "1.5Y" therefore gives an entry with every part null, while "2Y" gives only Years =
            // 2.
            if (int.TryParse(year, out out_y))
            {
                y = out_y;
            }
            int out_m;
            if (int.TryParse(month, out out_m))
            {
                m = out_m;
            }
            int out_d;
            if (int.TryParse(day, out out_d))
            {
                d = out_d;
            }
            int out_h;
            if (int.TryParse(hour, out out_h))
            {
                h = out_h;
            }

            return AgeEntry.Parse(y, m, d, h);
        }

        /// <summary>
        /// 把时间差转换为年龄描述
        /// </summary>
        /// <param name="dateBorn">生日</param>
        /// <param name="dateNow">null默认：当前时间</param>
        /// <returns></returns>
        public static AgeEntry Parse(DateTime dateBorn, DateTime? dateNow)
        {
            AgeEntry entry = new AgeEntry();

            DateTime now = DateTime.Now;
            // A null reference time means the current local time.
            if (dateNow != null)
            {
                now = (DateTime)dateNow;
            }

            TimeSpan span = now - dateBorn;
            // A birth time after the reference time gives an entry with every part null.
            if (span.TotalSeconds < 0)
            {
                return entry;
            }

            // Fields are subtracted one by one, then borrowed from the next larger unit, smallest
            // first; a borrowed month always counts as 30 days.
            int year = now.Year - dateBorn.Year;
            int month = now.Month - dateBorn.Month;
            int day = now.Day - dateBorn.Day;
            int hour = now.Hour - dateBorn.Hour;
            int minute = now.Minute - dateBorn.Minute;
            int second = now.Second - dateBorn.Second;

            // Each borrow takes one from the next larger unit and adds that unit's size. For
            // example, born 10:30:50 and now 11:30:20 gives second -30, which becomes 30, then
            // minute -1, which becomes 59 with hour 0.
            if (second < 0)
            {
                minute -= 1;
                second += 60;
            }
            if (minute < 0)
            {
                hour -= 1;
                minute += 60;
            }
            if (hour < 0)
            {
                day -= 1;
                hour += 24;
            }
            while (day < 0)
            {
                // Born 2000-01-31, now 2000-03-01 gives month 2 and day -30; the borrow makes it
                // 1M0D. An hour's borrow on top of that needs a second month.
                month -= 1;
                day += 30;
            }
            // Only one year is borrowed here, so when the day borrow ran twice the month count can
            // still be negative afterwards.
            if (month < 0)
            {
                year -= 1;
                month += 12;
            }

            // Years is always set, possibly to 0. Months is set only for ages under three years
            // and only if the month count is not negative, so 5 years 4 months comes out as Years
            // = 5 with Months null.
            entry.Years = year;
            if (month >= 0 && year < 3)
            {
                entry.Months = month;
            }

            // Days and Hours are kept only for ages under one year. With no whole months both are
            // set (0Y0M5D3H); with some months only Days is set (0Y2M5D); from one year on neither
            // is set.
            if (year == 0 && month == 0)
            {
                if (day >= 0)
                {
                    entry.Days = day;
                }
                if (hour >= 0)
                {
                    entry.Hours = hour;
                }
            }
            else if (year == 0 && month != 0)
            {
                if (day >= 0)
                {
                    entry.Days = day;
                }
            }

            return entry;
        }

        /// <summary>
        /// 把时间差转换为年龄描述
        /// </summary>
        /// <param name="dateBorn">出生时间</param>
        /// <returns></returns>
        public static AgeEntry Parse(DateTime dateBorn)
        {
            return AgeEntry.Parse(dateBorn, DateTime.Now);
        }

        /// <summary>
        /// 把时间差转换为年龄描述
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="day">日</param>
        /// <param name="hour">小时</param>
        /// <returns></returns>
        public static AgeEntry Parse(int? year, int? month, int? day, int? hour)
        {
            // The parts are stored as given, with no range check or carrying, so Parse(0, 14, 40,
            // 30) keeps 14 months, 40 days and 30 hours.
            return new AgeEntry()
            {
                Years = year,
                Months = month,
                Days = day,
                Hours = hour
            };
        }

        /// <summary>
        /// 把时间差转换为年龄描述
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="day">日</param>
        /// <returns></returns>
        public static AgeEntry Parse(int? year, int? month, int? day)
        {
            return AgeEntry.Parse(year, month, day, null);
        }

        #endregion

        #region 属性

        /// <summary>
        /// 年
        /// </summary>
        public int? Years { get; private set; }

        /// <summary>
        /// 月
        /// </summary>
        public int? Months { get; private set; }

        /// <summary>
        /// 日
        /// </summary>
        public int? Days { get; private set; }

        /// <summary>
        /// 总年数
        /// </summary>
        public double? TotalYear
        {
            // Adds months as twelfths and days as 365ths of a year and ignores Hours. So 1Y6M
            // gives 1.5, and an entry holding only hours gives 0 rather than null.
            get
            {
                if (Years == null && Months == null && Days == null && Hours == null)
                {
                    return null;
                }

                double total = 0;
                if (Years != null)
                {
                    total += (int)Years;
                }
                if (Months != null)
                {
                    total += (double)((int)Months / 12.00);
                }
                if (Days != null)
                {
                    total += (double)((int)Days / 365.00);
                }

                return total;
            }
        }

        /// <summary>
        /// 总天数
        /// </summary>
        public int? TotalDays
        {
            // Counts a year as 365 days and a month as 30 and ignores Hours; 1Y2M3D gives 365 + 60
            // + 3 = 428.
            get
            {
                if (Years == null && Months == null && Days == null && Hours == null)
                {
                    return null;
                }

                int total = 0;
                if (Years != null)
                {
                    total += (int)Years * 365;
                }
                if (Months != null)
                {
                    total += (int)Months * 30;
                }
                if (Days != null)
                {
                    total += (int)Days;
                }

                return total;
            }
        }

        /// <summary>
        /// 小时
        /// </summary>
        public int? Hours { get; private set; }


        /// <summary>
        /// 总小时
        /// </summary>
        public int? TotalHours
        {
            // Uses the same 365-day year and 30-day month with 24 hours a day, so 1D12H gives 36
            // and 1Y gives 8760. It is null only when all four parts are null.
            get
            {
                if (Years == null && Months == null && Days == null && Hours == null)
                {
                    return null;
                }

                int total = 0;
                if (Years != null)
                {
                    total += (int)Years * 365 * 24;
                }
                if (Months != null)
                {
                    total += (int)Months * 30 * 24;
                }
                if (Days != null)
                {
                    total += (int)Days * 24;
                }
                if (Hours != null)
                {
                    total += (int)Hours;
                }

                return total;
            }
        }

        #endregion

        #region 输出

        public override string ToString()
        {
            return ToHourString();
        }

        /// <summary>
        /// Writes every part, with null ones as 0, so an entry holding only Years = 2 prints
        /// 2Y0M0D0H.
        /// </summary>
        public string ToHourString()
        {
            if (Years == null && Months == null && Days == null && Hours == null)
            {
                return null;
            }

            return string.Format("{0}Y{1}M{2}D{3}H",
                Years == null ? 0 : Years,
                Months == null ? 0 : Months,
                Days == null ? 0 : Days,
                Hours == null ? 0 : Hours);
        }

        /// <summary>
        /// Same as ToHourString without the hour part; 0Y0M5D3H prints 0Y0M5D.
        /// </summary>
        public string ToDayString()
        {
            if (Years == null && Months == null && Days == null && Hours == null)
            {
                return null;
            }

            return string.Format("{0}Y{1}M{2}D",
                Years == null ? 0 : Years,
                Months == null ? 0 : Months,
                Days == null ? 0 : Days);
        }

        /// <summary>
        /// Each run of one capital letter is a placeholder, and the run length is the minimum
        /// width: with 3 years and 5 months, "YY岁MM月" gives "03岁05月". Wider values are written in
        /// full, a null part becomes zeros of the run length, and other text, lowercase letters
        /// included, is copied as is.
        /// </summary>
        public string ToString(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return ToString();
            }
            // Capturing the runs keeps them in the split result beside the literal pieces. A
            // literal piece therefore never holds a capital Y, M, D or H, and the Contains tests
            // below pick out placeholders.
            string pattern = @"(Y+|M+|D+|H+)";
            string[] pieces = Regex.Split(format, pattern);
            StringBuilder sb = new StringBuilder();
            foreach (string a in pieces)
            {
                if (string.IsNullOrEmpty(a))
                {
                    continue;
                }

                if (a.Contains("Y"))
                {
                    if (Years == null)
                    {
                        sb.Append("".PadLeft(a.Length, '0'));
                    }
                    else
                    {
                        if (Years.ToString().Length > a.Length)
                        {
                            sb.Append(Years);
                        }
                        else
                        {
                            sb.Append(Years.ToString().PadLeft(a.Length, '0'));
                        }
                    }
                }
                else if (a.Contains("M"))
                {
                    if (Months == null)
                    {
                        sb.Append("".PadLeft(a.Length, '0'));
                    }
                    else
                    {
                        if (Months.ToString().Length > a.Length)
                        {
                            sb.Append(Months);
                        }
                        else
                        {
                            sb.Append(Months.ToString().PadLeft(a.Length, '0'));
                        }
                    }
                }
                else if (a.Contains("D"))
                {
                    if (Days == null)
                    {
                        sb.Append("".PadLeft(a.Length, '0'));
                    }
                    else
                    {
                        if (Days.ToString().Length > a.Length)
                        {
                            sb.Append(Days);
                        }
                        else
                        {
                            sb.Append(Days.ToString().PadLeft(a.Length, '0'));
                        }
                    }
                }
                else if (a.Contains("H"))
                {
                    if (Hours == null)
                    {
                        sb.Append("".PadLeft(a.Length, '0'));
                    }
                    else
                    {
                        if (Hours.ToString().Length > a.Length)
                        {
                            sb.Append(Hours);
                        }
                        else
                        {
                            sb.Append(Hours.ToString().PadLeft(a.Length, '0'));
                        }
                    }
                }
                else
                {
                    sb.Append(a);
                }
            }

            return sb.ToString();
        }

        public string ToShortString()
        {
            return ToShortHourString();
        }

        /// <summary>
        /// Omits zero and null parts, so 1Y0M3D gives "1Y3D". It returns null only when all four
        /// parts are null or all four are zero. A mix such as Years = 0 with the rest null passes
        /// both checks and returns an empty string.
        /// </summary>
        public string ToShortHourString()
        {
            if (Years == null && Months == null && Days == null && Hours == null)
            {
                return null;
            }

            if (Years == 0 && Months == 0 && Days == 0 && Hours == 0)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();
            if (Years != null)
            {
                if (Years != 0)
                {
                    sb.Append(string.Format("{0}Y", Years));
                }
            }
            if (Months != null)
            {
                if (Months != 0)
                {
                    sb.Append(string.Format("{0}M", Months));
                }
            }
            if (Days != null)
            {
                if (Days != 0)
                {
                    sb.Append(string.Format("{0}D", Days));
                }
            }
            if (Hours != null)
            {
                if (Hours != 0)
                {
                    sb.Append(string.Format("{0}H", Hours));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Works like ToShortHourString over years, months and days alone, so an entry with only
        /// Hours set, or 0Y0M0D5H, returns null.
        /// </summary>
        public string ToShortDayString()
        {
            if (Years == null && Months == null && Days == null)
            {
                return null;
            }

            if (Years == 0 && Months == 0 && Days == 0)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();
            if (Years != null)
            {
                if (Years != 0)
                {
                    sb.Append(string.Format("{0}Y", Years));
                }
            }
            if (Months != null)
            {
                if (Months != 0)
                {
                    sb.Append(string.Format("{0}M", Months));
                }
            }
            if (Days != null)
            {
                if (Days != 0)
                {
                    sb.Append(string.Format("{0}D", Days));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the same placeholders as ToString(string), but writes nothing for a zero or null
        /// part while keeping the literal text around it, so "Y岁M月" with 3 years and 0 months gives
        /// "3岁月".
        /// </summary>
        public string ToShortString(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return ToShortString();
            }
            string pattern = @"(Y+|M+|D+|H+)";
            string[] pieces = Regex.Split(format, pattern);
            StringBuilder sb = new StringBuilder();
            foreach (string a in pieces)
            {
                if (string.IsNullOrEmpty(a))
                {
                    continue;
                }

                if (a.Contains("Y"))
                {
                    if (Years != null)
                    {
                        if (Years != 0)
                        {
                            if (Years.ToString().Length > a.Length)
                            {
                                sb.Append(Years);
                            }
                            else
                            {
                                sb.Append(Years.ToString().PadLeft(a.Length, '0'));
                            }
                        }
                    }
                }
                else if (a.Contains("M"))
                {
                    if (Months != null)
                    {
                        if (Months != 0)
                        {
                            if (Months.ToString().Length > a.Length)
                            {
                                sb.Append(Months);
                            }
                            else
                            {
                                sb.Append(Months.ToString().PadLeft(a.Length, '0'));
                            }
                        }
                    }
                }
                else if (a.Contains("D"))
                {
                    if (Days != null)
                    {
                        if (Days != 0)
                        {
                            if (Days.ToString().Length > a.Length)
                            {
                                sb.Append(Days);
                            }
                            else
                            {
                                sb.Append(Days.ToString().PadLeft(a.Length, '0'));
                            }
                        }
                    }
                }
                else if (a.Contains("H"))
                {
                    if (Hours != null)
                    {
                        if (Hours != 0)
                        {
                            if (Hours.ToString().Length > a.Length)
                            {
                                sb.Append(Hours);
                            }
                            else
                            {
                                sb.Append(Hours.ToString().PadLeft(a.Length, '0'));
                            }
                        }
                    }
                }
                else
                {
                    sb.Append(a);
                }
            }

            return sb.ToString();
        }

        #endregion
    }
}
