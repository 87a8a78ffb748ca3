namespace Cyrovio.Common.Utils
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Dates on the Persian (Solar Hijri) calendar.
    /// </summary>
    public static class DateUtil
    {
        private static readonly PersianCalendar calendar = new PersianCalendar();

        private static readonly string[] dayNames = { "شنبه", "یکشنبه", "دوشنبه", "سه شنبه", "چهارشنبه", "پنجشنبه", "جمعه" };

        /// <summary>
        /// yyyy/MM/dd
        /// </summary>
        public static string ToPersianDate(this DateTime date)
        {
            return string.Format("{0:0000}/{1:00}/{2:00}", calendar.GetYear(date), calendar.GetMonth(date), calendar.GetDayOfMonth(date));
        }

        /// <summary>
        /// yyyy/MM/dd HH:mm
        /// </summary>
        public static string ToPersianDateTime(this DateTime date)
        {
            return string.Format("{0} {1:00}:{2:00}", date.ToPersianDate(), date.Hour, date.Minute);
        }

        /// <summary>
        /// yyyyMMddHHmm: digits only, so it serves as a URL segment and a folder name.
        /// </summary>
        public static string ToPersianDateTimeNoSign(this DateTime date)
        {
            return date.ToPersianDateTime().Replace("/", "").Replace(":", "").Replace(" ", "");
        }

        /// <summary>
        /// The Persian name of the weekday.
        /// </summary>
        public static string GetPersianDay(this DateTime date)
        {
            return dayNames[date.GetPersianDayOfWeek()];
        }

        /// <summary>
        /// Saturday is 0 and Friday, the weekend, 6.
        /// </summary>
        public static int GetPersianDayOfWeek(this DateTime date)
        {
            return ((int)date.DayOfWeek + 1) % 7;
        }
    }
}
