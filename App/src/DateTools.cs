/*
 * Converts and names dates in the Persian and Hijri calendars through System.Globalization, reads
 * clock parts, and spells whole numbers as Persian words. Each date or clock object keeps one
 * private startDate, which is DateTime.MinValue until SetDate or SetTime stores DateTime.Now or a
 * given value. Some getters read startDate, others take a date argument or read DateTime.Now
 * directly, so a caller must know which source each one uses. Parsing and difference methods read
 * text by fixed positions: year in characters 0-3, month in 5-6 and day in 8-9, the layout
 * PersianDate.FormatDate writes. Methods that use a calendar create their own instance, so calls
 * share no calendar state. NumberWords sends a string through ToWords, which wraps the private
 * group-by-group ConvertToWords and its three digit lookups.
 */
using System;

namespace App
{
    /// <summary>
    /// Outer container only; it holds no state, and its nested classes are created and used on
    /// their own.
    /// </summary>
    public class DateTools
    {
        #region ===== Persian ======

        /// <summary>
        /// Groups the Persian date object, the Persian clock object and the result struct that
        /// GetDifference fills.
        /// </summary>
        public class PersianDates
        {
            #region Methods

            /// <summary>
            /// Each instance carries its own startDate. GetMonthNumber reads that field, while the
            /// name, day, format and parse methods work on the argument they are given, and
            /// GetYearNumber and IsLeapYear read the current clock.
            /// </summary>
            public class PersianDate
            {
                #region ===== Properties =====

                /// <summary>
                /// Stays DateTime.MinValue until a SetDate overload runs. Only GetMonthNumber reads
                /// it, so SetDate must come before that call.
                /// </summary>
                private DateTime startDate = DateTime.MinValue;

                #endregion

                #region ===== constructor =====

                public PersianDate()
                {

                }

                #endregion

                #region ======= GetDate Functions =======

                /// <summary>
                /// تابع انتساب  زمان جاري به خاصيت
                /// شروع در تاریخ
                /// </summary>
                public void SetDate()
                {
                    startDate = DateTime.Now;
                }

                /// <summary>
                /// تابع انتساب تاريخ به خاصيت 
                /// شروع در تاریخ
                /// </summary>
                /// <param name="date">تاريخ</param>
                public void SetDate(DateTime date)
                {
                    startDate = date;
                }

                /// <summary>
                /// Get Day from date
                /// </summary>
                /// <param name="date">تاريخ</param>
                public int GetDayOfMonth(DateTime date)
                {
                    // Any exception from the calendar, such as a date outside the range
                    // PersianCalendar supports, is caught, and the method returns 1 in its place.
                    try
                    {
                        System.Globalization.PersianCalendar calendar = new System.Globalization.PersianCalendar();
                        // Returns the day within the Persian month, from 1 to 31. For example,
                        // 2023-10-07 is 1402/07/15, so the result is 15.
                        return calendar.GetDayOfMonth(date);
                    }

                    catch { return 1; }
                }

                /// <summary>
                /// Get Day Of Week from date
                /// </summary>
                /// <param name="date">تاريخ</param>
                public string GetDayOfWeekName(DateTime date)
                {
                    string result = "";
                    string value = "";
                    // Unlike GetDayOfMonth, nothing here is caught, so an exception from the
                    // calendar reaches the caller.
                    System.Globalization.PersianCalendar calendar =
                        new System.Globalization.PersianCalendar();
                    value =
                        calendar.GetDayOfWeek(date).ToString();

                    // The DayOfWeek enum value is matched by its English name string. All seven
                    // names have a case, so result keeps its initial empty string only if no case
                    // matches.
                    switch (value)
                    {
                        case "Saturday":
                            result = "شنبه";
                            break;

                        case "Sunday":
                            result = "یکشنبه";
                            break;

                        case "Monday":
                            result = "دوشنبه";
                            break;

                        case "Tuesday":
                            result = "سه شنبه";
                            break;

                        case "Wednesday":
                            result = "چهارشنبه";
                            break;

                        case "Thursday":
                            result = "پنجشنبه";
                            break;

                        case "Friday":
                            result = "جمعه";
                            break;
                    }

                    return result;
                }

                /// <summary>
                /// Get Month Name Of Date
                /// </summary>
                /// <param name="date">تاريخ</param>
                public string GetMonthName(DateTime date)
                {
                    string result = "";
                    string value = "";
                    // As in GetDayOfWeekName, nothing is caught here, so calendar exceptions reach
                    // the caller.
                    System.Globalization.PersianCalendar calendar =
                        new System.Globalization.PersianCalendar();
                    value =
                        calendar.GetMonth(date).ToString();

                    // The month number is compared as text, "1" through "12". PersianCalendar
                    // months run from 1 to 12, so every month it returns has a case here.
                    switch (value)
                    {
                        case "1":
                            result = "فروردین";
                            break;
                        case "2":
                            result = "اردیبهشت";
                            break;
                        case "3":
                            result = "خرداد";
                            break;
                        case "4":
                            result = "تیر";
                            break;
                        case "5":
                            result = "مرداد";
                            break;
                        case "6":
                            result = "شهریور";
                            break;
                        case "7":
                            result = "مهر";
                            break;
                        case "8":
                            result = "آبان";
                            break;
                        case "9":
                            result = "آذر";
                            break;
                        case "10":
                            result = "دی";
                            break;
                        case "11":
                            result = "بهمن";
                            break;
                        case "12":
                            result = "اسفند";
                            break;
                    }

                    return result;
                }

                /// <summary>
                /// Month from 
                /// شروع در تاریخ
                /// </summary>
                public int GetMonthNumber()
                {
                    // Reads startDate, not an argument. If SetDate was never called, startDate is
                    // DateTime.MinValue, which lies before the earliest date PersianCalendar
                    // supports, and GetMonth throws with no catch here.
                    System.Globalization.PersianCalendar calendar = new System.Globalization.PersianCalendar();
                    return calendar.GetMonth(startDate);
                }

                /// <summary>
                /// Get Current Year
                /// </summary>
                public int GetYearNumber()
                {
                    // Ignores startDate and any argument, so the result is the Persian year of the
                    // machine's current local time.
                    System.Globalization.PersianCalendar calendar = new System.Globalization.PersianCalendar();
                    return calendar.GetYear(System.DateTime.Now);
                }

                /// <summary>
                /// تاريخ جاری  کبیسه می باشد
                /// </summary>
                public bool IsLeapYear()
                {
                    // The year comes from GetYearNumber, so this tests the current Persian year
                    // and never the date set with SetDate. PersianCalendar decides, so 1391, 1395
                    // and 1399 are leap years and 1392 is not.
                    int year = GetYearNumber();

                    // The if/else returns the same value as the IsLeapYear call itself.
                    if (new System.Globalization.PersianCalendar().IsLeapYear(year))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                /// <summary>
                /// تبديل تاريخ شمسي به ميلادي
                /// </summary>
                /// <param name="date">تاریخ شمسی ورودی جهت تبدیل به میلادی</param>
                public DateTime ParseDate(string date)
                {
                    // Reads the same fixed layout as FormatDate's output, e.g. "1402/07/15", and
                    // returns a valid date at midnight. Any failure (null, short text, non-digits,
                    // or a day the calendar rejects) throws a FormatException to the caller.
                    try
                    {
                        int year = int.Parse(date.Substring(0, 4));
                        // The characters at indexes 4 and 7 are skipped and never checked, so
                        // "1402-07-15" parses the same as "1402/07/15".
                        int month = int.Parse(date.Substring(5, 2));
                        int day = int.Parse(date.Substring(8, 2));
                        System.Globalization.PersianCalendar calendar = new System.Globalization.PersianCalendar();
                        // The seven-argument overload uses the calendar's current era. Month and
                        // day ranges are checked by the calendar, so day 31 in month 7 throws and
                        // is wrapped as a FormatException.
                        return calendar.ToDateTime(year, month, day, 0, 0, 0, 0);
                    }
                    catch (Exception e) { throw new FormatException("Not a Persian date: " + date, e); }
                }

                /// <summary>
                /// تبديل تاريخ میلادی به شمسي
                /// </summary>
                /// <param name="date">تاریخ ورودی جهت تبدیل به شمسی</param>
                public string FormatDate(System.DateTime date)
                {
                    System.Globalization.PersianCalendar calendar = new System.Globalization.PersianCalendar();
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    // The year is padded to four digits and the month and day to two, so
                    // ParseDate's fixed offsets can read the result back. For example, 1402/7/5
                    // becomes "1402/07/05".
                    builder.Append(calendar.GetYear(date).ToString("0000")).Append("/");
                    builder.Append(calendar.GetMonth(date).ToString("00")).Append("/");
                    builder.Append(calendar.GetDayOfMonth(date).ToString("00"));

                    // Only the date is written; the time of day is dropped.
                    return builder.ToString();
                }

                /// <summary>
                /// این تابع وظیفه محاسبه اختلاف دو تاریخ را به عهده دارد
                /// </summary>
                /// <param name="startTime">تاریخ اغاز</param>
                /// <param name="endTime">تاریخ پایان</param>
                /// <returns>تعداد ماه و روز اختلاف در یک ساختار</returns>
                public PersianDateParts
                GetDifference(string startTime, string endTime)
                {
                    // Both strings must use ParseDate's fixed layout. Nothing is caught, so a
                    // short or non-numeric string, or a day out of range, throws to the caller.
                    System.Globalization.PersianCalendar calendar =
                        new System.Globalization.PersianCalendar();

                    // The same offsets as ParseDate: year at 0-3, month at 5-6, day at 8-9.
                    int startYear = Int32.Parse(startTime.Substring(0, 4));
                    int startMonth = Int32.Parse(startTime.Substring(5, 2));
                    int startDay = Int32.Parse(startTime.Substring(8, 2));

                    int endYear = Int32.Parse(endTime.Substring(0, 4));
                    int endMonth = Int32.Parse(endTime.Substring(5, 2));
                    int endDay = Int32.Parse(endTime.Substring(8, 2));

                    // The eighth argument is the era; 0 selects the calendar's current era.
                    DateTime startDateTime = calendar.ToDateTime(
                        startYear,
                        startMonth,
                        startDay, 0, 0, 0, 0, 0);

                    DateTime endDateTime = calendar.ToDateTime(
                    endYear,
                    endMonth,
                    endDay, 0, 0, 0, 0, 0);

                    // The subtraction runs start minus end, so the values are positive only when
                    // startTime is later than endTime.
                    TimeSpan span = startDateTime - endDateTime;

                    PersianDateParts parts = new PersianDateParts();

                    // Year and Month below come from DateTime.Year and DateTime.Month, which are
                    // Gregorian. For start "1402/07/15" (2023-10-07) and end "1402/01/01"
                    // (2023-03-21), Year is 0 and Month is 0*12 + (10 - 3) = 7, although the
                    // Persian months differ by 6.
                    parts.Year =
                        startDateTime.Year - endDateTime.Year;

                    // Total months: whole years times 12 plus the month gap, which can be
                    // negative. For example, 2024-02 minus 2023-11 gives 1*12 + (2 - 11) = 3.
                    parts.Month =
                                    (parts.Year * 12)
                                    + (startDateTime.Month - endDateTime.Month);

                    // Day holds the whole span in days, not a remainder after months. In the
                    // example above it is 200, because the start lies 6*31 + 14 days after the
                    // end.
                    parts.Day = span.Days;

                    return parts;
                }

                #endregion
            }

            /// <summary>
            /// Reads hour, minute and second from its own startDate and tests how the current
            /// culture formats DateTime.Now. The time parts do not depend on the calendar used to
            /// read them.
            /// </summary>
            public class PersianClock
            {
                #region ===== Properties =====

                /// <summary>
                /// DateTime.MinValue until a SetTime overload runs. Its time of day is 00:00:00, so
                /// the getters return 0 if they are called first.
                /// </summary>
                private DateTime startDate = DateTime.MinValue;

                #endregion

                #region ===== constructor =====

                public PersianClock()
                {

                }

                #endregion

                #region ======= GetMilliDateTime Functions =======

                /// <summary>
                /// تابع انتساب  زمان جاري به خاصيت
                /// شروع در تاریخ
                /// </summary>
                public void SetTime()
                {
                    startDate = DateTime.Now;
                }

                /// <summary>
                /// تابع انتساب تاريخ به خاصيت 
                /// شروع در تاریخ
                /// </summary>
                /// <param name="date">تاريخ</param>
                public void SetTime(DateTime date)
                {
                    startDate = date;
                }

                /// <summary>
                /// Get Hour from 
                /// شروع در تاریخ
                /// </summary>
                public int GetHour()
                {
                    // Any exception from the calendar is caught and turned into 0, which is also a
                    // valid hour. Callers cannot tell a failure from midnight.
                    try
                    {
                        System.Globalization.PersianCalendar calendar =
                            new System.Globalization.PersianCalendar();
                        return calendar.GetHour(startDate);
                    }

                    catch
                    {
                        return 0;
                    }
                }

                /// <summary>
                /// Get Minute from 
                /// شروع در تاریخ
                /// </summary>
                public int GetMinute()
                {
                    try
                    {
                        System.Globalization.PersianCalendar calendar =
                            new System.Globalization.PersianCalendar();
                        // Minute is 0 to 59; a failure also yields 0.
                        return calendar.GetMinute(startDate);
                    }

                    catch
                    {
                        return 0;
                    }
                }

                /// <summary>
                /// Get Second from 
                /// شروع در تاریخ
                /// </summary>
                public int GetSecond()
                {
                    try
                    {
                        System.Globalization.PersianCalendar calendar =
                            new System.Globalization.PersianCalendar();
                        // Second is 0 to 59; a failure also yields 0.
                        return calendar.GetSecond(startDate);
                    }

                    catch
                    {
                        return 0;
                    }
                }

                /// <summary>
                /// MillDateTime
                /// </summary>
                public DateTime GetCurrentDateTime()
                {
                    // Returns today's date combined with startDate's time. It is built from text,
                    // so the result depends on the current culture's time parsing.
                    DateTime MillDateTime = DateTime.MinValue;
                    try
                    {

                        // Set before the parse so that, if Convert.ToDateTime throws, the catch
                        // leaves the current local time as the result rather than
                        // DateTime.MinValue.
                        MillDateTime = DateTime.Now;
                        // The parts are joined without padding, for example "14:5:9". Parsing text
                        // that holds only a time fills in today's date, which gives today at
                        // 14:05:09.
                        MillDateTime =
                            Convert.ToDateTime(
                            Convert.ToString(GetHour()) + ":" +
                            Convert.ToString(GetMinute()) + ":" +
                            Convert.ToString(GetSecond()));
                    }
                    catch { }

                    return MillDateTime;
                }

                /// <summary>
                /// تابع بررسی زمان سرور شمسی
                /// </summary>
                /// <returns>True زمان سرور شمسی : False زمان سرور میلادی</returns>
                public bool IsPersianTimeByColon()
                {
                    // Formats DateTime.Now with the current culture's default pattern and looks
                    // for the first ':'. It returns false only when that colon is at index 11, and
                    // true otherwise, including when there is no colon (IndexOf returns -1).
                    bool Result = true;
                    int byStat = 0;
                    // This text comes from the thread's current culture, so the same instant can
                    // give different results on machines with different regional settings.
                    string strTime = Convert.ToString(System.DateTime.Now);

                    try
                    {
                        byStat = strTime.IndexOf(":");
                        if ((byStat == 11))
                        {
                            Result = false;
                        }
                        else
                        {
                            Result = true;
                        }
                    }

                    catch { }

                    return Result;
                }

                /// <summary>
                /// تابع بررسی زمان سرور شمسی
                /// </summary>
                /// <returns>True زمان سرور شمسی : False زمان سرور میلادی</returns>
                public bool IsPersianTimeByDash()
                {
                    bool Result = true;
                    int byStat = 0;
                    string strTime = Convert.ToString(System.DateTime.Now);

                    try
                    {
                        // Same test as IsPersianTimeByColon, using '-': false only when the first '-'
                        // in the culture-formatted current time is at index 11.
                        byStat = strTime.IndexOf("-");
                        if ((byStat == 11))
                        {
                            Result = false;
                        }
                        else
                        {
                            Result = true;
                        }
                    }

                    catch { }

                    return Result;
                }

                /// <summary>
                /// تابع بررسی زمان سرور شمسی
                /// </summary>
                /// <returns>True زمان سرور شمسی : False زمان سرور میلادی</returns>
                public bool IsPersianTimeBySpace()
                {
                    bool Result = true;
                    int byStat = 0;
                    // Same index-11 test with a space. In "1402/07/15 10:05:07" the first space is
                    // at index 10, so the result is true.
                    string strTime = Convert.ToString(System.DateTime.Now);

                    try
                    {
                        byStat = strTime.IndexOf(" ");
                        if ((byStat == 11))
                        {
                            Result = false;
                        }
                        else
                        {
                            Result = true;
                        }
                    }

                    catch { }

                    return Result;
                }

                /// <summary>
                /// تابع بررسی زمان سرور شمسی
                /// </summary>
                /// <returns>True زمان سرور شمسی : False زمان سرور میلادی</returns>
                public bool IsPersianTimeBySlash()
                {
                    bool Result = true;
                    int byStat = 0;
                    // Same index-11 test with '/'. In "1402/07/15 10:05:07" the first slash is at
                    // index 4, so the result is true.
                    string strTime = Convert.ToString(System.DateTime.Now);

                    try
                    {
                        byStat = strTime.IndexOf("/");
                        if ((byStat == 11))
                        {
                            Result = false;
                        }
                        else
                        {
                            Result = true;
                        }
                    }

                    catch { }

                    return Result;
                }



                #endregion
            }

            /// <summary>
            /// ساختار نگهداری سال، ماه و روز
            /// </summary>
            public struct PersianDateParts
            {
                /// <summary>
                /// Filled by PersianDate.GetDifference. Year and Month are Gregorian differences,
                /// Month includes Year*12, and Day is the total day span. None of them is a
                /// remainder.
                /// </summary>
                public int Year;
                public int Month;
                public int Day;
            }

            #endregion
        }

        #endregion

        #region ===== Arabic ======

        /// <summary>
        /// Mirror of PersianDates using HijriCalendar. Here every HijriDate getter reads startDate
        /// instead of taking a date argument.
        /// </summary>
        public class HijriDates
        {
            #region Methods

            /// <summary>
            /// All name and number getters read startDate, so SetDate must come first. FormatDate,
            /// ParseDate and GetDifference work only on their arguments.
            /// </summary>
            public class HijriDate
            {
                #region ===== Properties =====

                /// <summary>
                /// DateTime.MinValue until a SetDate overload runs. That value lies before
                /// HijriCalendar's supported range, so reading it can throw from the calendar.
                /// </summary>
                private DateTime startDate = DateTime.MinValue;

                #endregion

                #region ===== constructor =====

                public HijriDate()
                {

                }

                #endregion

                #region ======= GetDate Functions =======

                /// <summary>
                /// تابع انتساب  زمان جاري به خاصيت
                /// شروع در تاریخ
                /// </summary>
                public void SetDate()
                {
                    startDate = DateTime.Now;
                }

                /// <summary>
                /// تابع انتساب تاريخ به خاصيت 
                /// شروع در تاریخ
                /// </summary>
                /// <param name="date">تاريخ</param>
                public void SetDate(DateTime date)
                {
                    startDate = date;
                }

                /// <summary>
                /// Get Day from 
                /// شروع در تاریخ
                /// </summary>
                public int GetDayOfMonth()
                {
                    // Any calendar exception, for example when startDate is still
                    // DateTime.MinValue, is caught, and the method returns 1.
                    try
                    {
                        System.Globalization.HijriCalendar calendar = new System.Globalization.HijriCalendar();
                        return calendar.GetDayOfMonth(startDate);
                    }

                    catch { return 1; }
                }

                /// <summary>
                /// Get Day Of Week from 
                /// شروع در تاریخ
                /// </summary>
                public string GetDayOfWeekName()
                {
                    string result = "";
                    string value = "";
                    System.Globalization.HijriCalendar calendar = new System.Globalization.HijriCalendar();
                    // Not inside a try, so a calendar exception reaches the caller. The switch
                    // covers all seven DayOfWeek names, with Arabic names as the result.
                    value = calendar.GetDayOfWeek(startDate).ToString();

                    switch (value)
                    {
                        case "Saturday":
                            result = "السبت";
                            break;

                        case "Sunday":
                            result = "الأحد";
                            break;

                        case "Monday":
                            result = "الأثنين";
                            break;

                        case "Tuesday":
                            result = "الثلاثاء";
                            break;

                        case "Wednesday":
                            result = "الأربعاء";
                            break;

                        case "Thursday":
                            result = "الخميس";
                            break;

                        case "Friday":
                            result = "الجمعة";
                            break;
                    }

                    return result;
                }

                /// <summary>
                /// Get Month Name Of Date
                /// شروع در تاریخ
                /// </summary>
                public string GetMonthName()
                {
                    string result = "";
                    string value = "";
                    System.Globalization.HijriCalendar calendar = new System.Globalization.HijriCalendar();
                    // Not caught. HijriCalendar months are 1 to 12, and every one has a case
                    // below, matched as text.
                    value = calendar.GetMonth(startDate).ToString();

                    switch (value)
                    {
                        case "1":
                            result = "محرم";
                            break;
                        case "2":
                            result = "صفر";
                            break;
                        case "3":
                            result = "ربیع الاول";
                            break;
                        case "4":
                            result = "ربیع الثانی";
                            break;
                        case "5":
                            result = "جمادی الاول";
                            break;
                        case "6":
                            result = "جمادی الثانی";
                            break;
                        case "7":
                            result = "رجب";
                            break;
                        case "8":
                            result = "شعبان";
                            break;
                        case "9":
                            result = "رمضان";
                            break;
                        case "10":
                            result = "شوال";
                            break;
                        case "11":
                            result = "ذوالقعده";
                            break;
                        case "12":
                            result = "ذوالحجه";
                            break;
                    }

                    return result;
                }

                /// <summary>
                /// Month from 
                /// شروع در تاریخ
                /// </summary>
                public int GetMonthNumber()
                {
                    System.Globalization.HijriCalendar calendar = new System.Globalization.HijriCalendar();
                    // Unlike PersianDate.GetMonthNumber, this reads the same startDate that the
                    // other Hijri getters use.
                    return calendar.GetMonth(startDate);
                }

                /// <summary>
                /// Get Year from 
                /// شروع در تاریخ
                /// </summary>
                public int GetYearNumber()
                {
                    System.Globalization.HijriCalendar calendar = new System.Globalization.HijriCalendar();
                    // Unlike PersianDate.GetYearNumber, this reads startDate and not the current
                    // clock.
                    return calendar.GetYear(startDate);
                }

                /// <summary>
                /// تبديل تاريخ قمری به ميلادي
                /// </summary>
                /// <param name="date">تاریخ قمری ورودی جهت تبدیل به میلادی</param>
                public DateTime ParseDate(string date)
                {
                    // Same fixed offsets as PersianDate.ParseDate, but nothing is caught or
                    // wrapped. Substring, Convert.ToInt32 or ToDateTime exceptions reach the
                    // caller as their own types.
                    System.Globalization.HijriCalendar calendar = new System.Globalization.HijriCalendar();
                    int year = Convert.ToInt32(date.Substring(0, 4));
                    int month = Convert.ToInt32(date.Substring(5, 2));
                    int day = Convert.ToInt32(date.Substring(8, 2));
                    // Range checks come from HijriCalendar. A day past the length of the given
                    // Hijri month throws here.
                    return calendar.ToDateTime(year, month, day, 0, 0, 0, 0);
                }

                /// <summary>
                /// تبديل تاريخ میلادی به قمری
                /// </summary>
                /// <param name="date">تاریخ ورودی جهت تبدیل به قمری</param>
                public string FormatDate(System.DateTime date)
                {
                    System.Globalization.HijriCalendar calendar = new System.Globalization.HijriCalendar();
                    // Writes day/month/year with no padding, for example "5/9/1445". This is the
                    // reverse order of the year-first layout that ParseDate and GetDifference
                    // read.
                    return
                        calendar.GetDayOfMonth(date).ToString() + "/" +
                        calendar.GetMonth(date).ToString() + "/" +
                        calendar.GetYear(date).ToString();
                }

                /// <summary>
                /// این تابع وظیفه محاسبه اختلاف دو تاریخ را به عهده دارد
                /// </summary>
                /// <param name="startTime">تاریخ اغاز</param>
                /// <param name="endTime">تاریخ پایان</param>
                /// <returns>تعداد ماه و روز اختلاف در یک ساختار</returns>
                public HijriDateParts
                GetDifference(string startTime, string endTime)
                {
                    // Same steps as PersianDate.GetDifference, with Hijri input text. The parts
                    // come from the Gregorian DateTime properties, and Day is the total day span.
                    System.Globalization.HijriCalendar calendar =
                        new System.Globalization.HijriCalendar();

                    int startYear = Int32.Parse(startTime.Substring(0, 4));
                    int startMonth = Int32.Parse(startTime.Substring(5, 2));
                    int startDay = Int32.Parse(startTime.Substring(8, 2));

                    int endYear = Int32.Parse(endTime.Substring(0, 4));
                    int endMonth = Int32.Parse(endTime.Substring(5, 2));
                    int endDay = Int32.Parse(endTime.Substring(8, 2));

                    DateTime startDateTime = calendar.ToDateTime(
                        startYear,
                        startMonth,
                        startDay, 0, 0, 0, 0, 0);

                    DateTime endDateTime = calendar.ToDateTime(
                    endYear,
                    endMonth,
                    endDay, 0, 0, 0, 0, 0);

                    // Start minus end, so a later startTime gives positive values.
                    TimeSpan span = startDateTime - endDateTime;

                    HijriDateParts parts = new HijriDateParts();

                    // Years and months are Gregorian here as well, because DateTime.Year and
                    // DateTime.Month do not follow HijriCalendar.
                    parts.Year =
                        startDateTime.Year - endDateTime.Year;

                    parts.Month =
                                    (parts.Year * 12)
                                    + (startDateTime.Month - endDateTime.Month);

                    parts.Day = span.Days;

                    return parts;
                }

                #endregion
            }

            /// <summary>
            /// The time parts behave as in PersianClock, since the hour, minute and second of a
            /// DateTime do not depend on the calendar. Of the index tests, only IsPersianTimeByColon
            /// and IsPersianTimeByDash are here.
            /// </summary>
            public class HijriClock
            {
                #region ===== Properties =====

                /// <summary>
                /// DateTime.MinValue until SetTime. The getters read only its time of day.
                /// </summary>
                private DateTime startDate = DateTime.MinValue;

                #endregion

                #region ===== constructor =====

                public HijriClock()
                {

                }

                #endregion

                #region ======= GetMilliDateTime Functions =======

                /// <summary>
                /// تابع انتساب  زمان جاري به خاصيت
                /// شروع در تاریخ
                /// </summary>
                public void SetTime()
                {
                    // Captures the local time once. Later getter calls return that instant until
                    // SetTime is called again.
                    startDate = DateTime.Now;
                }

                /// <summary>
                /// تابع انتساب تاريخ به خاصيت 
                /// شروع در تاریخ
                /// </summary>
                /// <param name="date">تاريخ</param>
                public void SetTime(DateTime date)
                {
                    startDate = date;
                }

                /// <summary>
                /// Get Hour from 
                /// شروع در تاریخ
                /// </summary>
                public int GetHour()
                {
                    // As in PersianClock, any exception is turned into 0, the same value as
                    // midnight.
                    try
                    {
                        System.Globalization.HijriCalendar calendar =
                            new System.Globalization.HijriCalendar();
                        return calendar.GetHour(startDate);
                    }

                    catch
                    {
                        return 0;
                    }
                }

                /// <summary>
                /// Get Minute from 
                /// شروع در تاریخ
                /// </summary>
                public int GetMinute()
                {
                    try
                    {
                        System.Globalization.HijriCalendar calendar =
                            new System.Globalization.HijriCalendar();
                        return calendar.GetMinute(startDate);
                    }

                    catch
                    {
                        return 0;
                    }
                }

                /// <summary>
                /// Get Second from 
                /// شروع در تاریخ
                /// </summary>
                public int GetSecond()
                {
                    try
                    {
                        System.Globalization.HijriCalendar calendar =
                            new System.Globalization.HijriCalendar();
                        return calendar.GetSecond(startDate);
                    }

                    catch
                    {
                        return 0;
                    }
                }

                /// <summary>
                /// MillDateTime
                /// </summary>
                public DateTime GetCurrentDateTime()
                {
                    // Same construction as PersianClock.GetCurrentDateTime: today's date with
                    // startDate's time. The current local time is returned if parsing the built
                    // text fails.
                    DateTime MillDateTime = DateTime.MinValue;
                    try
                    {

                        MillDateTime = DateTime.Now;
                        // The unpadded "h:m:s" text is parsed with the current culture, so a
                        // string like "9:5:7" becomes 09:05:07 today.
                        MillDateTime =
                            Convert.ToDateTime(
                                Convert.ToString(GetHour()) + ":" +
                                Convert.ToString(GetMinute()) + ":" +
                                Convert.ToString(GetSecond()));
                    }
                    catch { }

                    return MillDateTime;
                }

                /// <summary>
                /// تابع بررسی زمان سرور شمسی
                /// </summary>
                /// <returns>True زمان سرور شمسی : False زمان سرور میلادی</returns>
                public bool IsPersianTimeByColon()
                {
                    bool Result = true;
                    int byStat = 0;
                    string strTime = Convert.ToString(System.DateTime.Now);

                    try
                    {
                        byStat = strTime.IndexOf(":");
                        // Same index-11 test on the current time text as
                        // PersianClock.IsPersianTimeByColon; startDate is not used.
                        if ((byStat == 11))
                        {
                            Result = false;
                        }
                        else
                        {
                            Result = true;
                        }
                    }

                    catch { }

                    return Result;
                }

                /// <summary>
                /// تابع بررسی زمان سرور شمسی
                /// </summary>
                /// <returns>True زمان سرور شمسی : False زمان سرور میلادی</returns>
                public bool IsPersianTimeByDash()
                {
                    // Like PersianClock.IsPersianTimeByDash, this returns false only when the
                    // first '-' in the culture-formatted current time is at index 11.
                    bool Result = true;
                    int byStat = 0;
                    string strTime = Convert.ToString(System.DateTime.Now);

                    try
                    {
                        byStat = strTime.IndexOf("-");
                        if ((byStat == 11))
                        {
                            Result = false;
                        }
                        else
                        {
                            Result = true;
                        }
                    }

                    catch { }

                    return Result;
                }

                #endregion
            }

            /// <summary>
            /// ساختار نگهداری سال، ماه و روز
            /// </summary>
            public struct HijriDateParts
            {
                /// <summary>
                /// Filled by HijriDate.GetDifference with the same meanings as PersianDateParts:
                /// Gregorian year and month gaps, and a total day count.
                /// </summary>
                public int Year;
                public int Month;
                public int Day;
            }

            #endregion
        }

        #endregion

        #region ===== Convert Numbers ======

        /// <summary>
        /// Turns an integer written as digits into Persian words. Only ToWords is public; it
        /// catches every exception from the private helpers and returns an empty string in that
        /// case.
        /// </summary>
        public class NumberWords
        {
            #region ======= ConvertNumberToString Properties Functions =======

            /// <summary>
            /// Maps a single digit to its word. 0 and any other value give an empty string, so zero
            /// digits add no word. A non-numeric string throws from Convert.ToInt32.
            /// </summary>
            private string OnesToWords(string digit)
            {
                string result = "";
                int number = Convert.ToInt32(digit);
                switch (number)
                {
                    case 1:
                        result = "یک";
                        break;
                    case 2:
                        result = "دو";
                        break;
                    case 3:
                        result = "سه";
                        break;
                    case 4:
                        result = "چهار";
                        break;
                    case 5:
                        result = "پنج";
                        break;
                    case 6:
                        result = "شش";
                        break;
                    case 7:
                        result = "هفت";
                        break;
                    case 8:
                        result = "هشت";
                        break;
                    case 9:
                        result = "نه";
                        break;
                    default:
                        result = "";
                        break;
                }
                return result;
            }

            /// <summary>
            /// Called in two ways: with one tens digit ("2" to "9"), or with a full two-character
            /// value from "10" to "19" when the tens digit is 1.
            /// </summary>
            private string TensToWords(string digit)
            {
                string result = "";
                int number = Convert.ToInt32(digit);
                switch (number)
                {
                    // 10 and 1 share one word, so a tens digit of 1 and the full value "10" spell
                    // the same way.
                    case 10:
                    case 1:
                        result = "ده";
                        break;
                    case 2:
                        result = "بیست";
                        break;
                    case 3:
                        result = "سی";
                        break;
                    case 4:
                        result = "چهل";
                        break;
                    case 5:
                        result = "پنجاه";
                        break;
                    case 6:
                        result = "شصت";
                        break;
                    case 7:
                        result = "هفتاد";
                        break;
                    case 8:
                        result = "هشتاد";
                        break;
                    case 9:
                        result = StringTable.GetString(6386);
                        break;
                    case 11:
                        result = "یازده";
                        break;
                    case 12:
                        result = "دوازده";
                        break;
                    case 13:
                        result = "سیزده";
                        break;
                    case 14:
                        result = "چهارده";
                        break;
                    case 15:
                        result = "پانزده";
                        break;
                    case 16:
                        result = "شانزده";
                        break;
                    case 17:
                        result = "هفده";
                        break;
                    case 18:
                        result = "هجده";
                        break;
                    case 19:
                        result = "نوزده";
                        break;
                    default:
                        result = "";
                        break;
                }
                return result;
            }

            /// <summary>
            /// Takes one hundreds digit. 0 gives an empty string, so a group such as "045" starts
            /// with no hundreds word.
            /// </summary>
            private string HundredsToWords(string digit)
            {
                string result = "";
                int number = Convert.ToInt32(digit);
                switch (number)
                {
                    case 1:
                        result = "صد";
                        break;
                    case 2:
                        result = "دویست";
                        break;
                    case 3:
                        result = "سیصد";
                        break;
                    case 4:
                        result = "چهارصد";
                        break;
                    case 5:
                        result = "پانصد";
                        break;
                    case 6:
                        result = "ششصد";
                        break;
                    case 7:
                        result = "هفتصد";
                        break;
                    case 8:
                        result = "هشتصد";
                        break;
                    case 9:
                        result = "نهصد";
                        break;
                    default:
                        result = "";
                        break;
                }
                return result;
            }

            /// <summary>
            /// Splits the number into groups of three digits from the right and builds the text
            /// from right to left. Each group's words and its scale word are put in front of what
            /// was already built.
            /// </summary>
            private string ConvertToWords(string number)
            {
                // The length check runs on the raw text, before trimming. An empty string or one
                // longer than 21 characters returns "" at once, and a null string throws here,
                // which ToWords catches.
                if (number.Length > 21 || number.Length < 1) return "";
                // Normalizes through long: " 007 " becomes "7". Text that is not a long, or lies
                // outside its range, returns "".
                try { number = Convert.ToInt64(number.Trim()).ToString(); }
                catch { return ""; }

                string part = "";
                string pos = Convert.ToInt64(number.Trim()).ToString();
                // Scale words by group index: index 0 is the units group with no word, index 1 the
                // thousands group, and so on.
                string[] scaleWords = { "", "هزار", "میلیون", "میلیارد", "تریلیارد", StringTable.GetString(6641) };
                // i counts the groups already handled. All-zero groups also advance it, so a later
                // group still gets the scale word for its position.
                int i = 0;
                // Each pass handles either the last three digits, or a remaining one- or two-digit
                // head, which ends the loop by clearing number.
                while (number.Length > 0)
                {
                    pos = number;
                    // A one-digit head is the last and leftmost group. "0" can reach here only
                    // when the whole input is zero, which gives an empty result.
                    if (pos.Length == 1)
                    {
                        if (pos != "0")
                        {
                            // The " و " joiner is added only when lower groups have already
                            // produced text. Otherwise a single space is added, and TrimEnd
                            // removes it at the end.
                            part = OnesToWords(pos) + " " + scaleWords[i++] + ((part != "") ? " و " : " ") + part;
                        }
                        else i += 1;
                        number = "";
                        continue;
                    }

                    // A two-digit head, or a whole two-digit number. No group after this one is
                    // left to handle.
                    if (pos.Length == 2)
                    {
                        pos = number;
                        if (pos != "00")
                        {
                            // For 10 to 19 the whole pair is looked up as one word, for example
                            // "13" in a single call.
                            if (pos[0] == '1')
                                part = TensToWords(pos) + " " + scaleWords[i++] + ((part != "") ? " و " : " ") + part;
                            else
                            {
                                // Other pairs are spelled as tens word, " و ", ones word. For "40"
                                // the ones word is empty and a space replaces the joiner, giving
                                // the tens word alone.
                                part = TensToWords(pos[0].ToString()) + ((pos[1] != '0') ? " و " : " ") +
                                       OnesToWords(pos[1].ToString()) + " " + scaleWords[i++] + ((part != "") ? " و " : " ") + part;
                            }
                        }
                        else i += 1;
                        number = "";
                        continue;
                    }
                    if (pos.Length >= 3)
                    {
                        // Takes the last three characters. For "1250", x is 3 and pos becomes
                        // "250".
                        int x = number.Length - 1;
                        pos = number[x - 2].ToString() + number[x - 1].ToString() + number[x].ToString();
                        // An all-zero group adds nothing but still moves i on. For "1000250" the
                        // middle "000" is skipped, and the leading "1" gets the scale word at
                        // index 2.
                        if (pos != "000")
                        {
                            // The middle digit is 1, so the last two digits form 10 to 19 and are
                            // passed to TensToWords as one value, for example "15" from "215".
                            if (pos[1] == '1')
                            {
                                part = HundredsToWords(pos[0].ToString()) + ((pos[0] != '0') ? " و " : "") + TensToWords(pos[1] + "" + pos[2]) + " " + scaleWords[i++] + ((part != "") ? " و " : " ") + part;
                            }
                            else
                            {
                                // The joiner after the hundreds word appears only when a tens or
                                // ones digit follows, and the joiner between tens and ones only
                                // when both are non-zero. For "250" this gives hundreds word for
                                // 2, " و ", tens word for 5.
                                part = HundredsToWords(pos[0].ToString()) + ((pos[0] != '0' && (pos[1] != '0' || pos[2] != '0')) ? " و " : "") + TensToWords(pos[1].ToString()) + ((pos[1] != '0' && pos[2] != '0') ? " و " : "") + OnesToWords(pos[2].ToString()) + " " + scaleWords[i++] + ((part != "") ? " و " : " ") + part;
                            }
                        }
                        else i += 1;
                        // Keeps everything except the last three digits: "1250" becomes "1", which
                        // the next pass handles as a one-digit head with the scale word at index
                        // 1.
                        pos = "";
                        for (int n = 0; n < number.Length - 3; n++) pos += number[n].ToString();
                        number = pos;
                        continue;
                    }
                }

                // Every step adds a space after a scale word, even the empty one at index 0.
                // Trimming removes these trailing spaces, leaving, for "1250", the ones word, the
                // thousands word, " و " and the text for 250.
                return part.TrimEnd(' ');
            }

            #endregion

            #region Methods

            #region ======= ConvertNumberToString Functions =======

            /// <summary>
            /// تبدیل دقیق اعداد به حروف
            /// </summary>
            /// <param name="number">عدد به حروف مورد نظر</param>
            public string ToWords(string number)
            {
                // Stays empty when ConvertToWords throws. Empty is also what zero, empty text and
                // text that is not a number produce, so "" does not tell these cases apart.
                string result = string.Empty;
                try
                {
                    // A minus sign survives the long normalization and then reaches
                    // Convert.ToInt32 in a digit lookup, which throws. Negative input therefore
                    // comes back as an empty string through this catch.
                    result = ConvertToWords(number);
                }
                catch { }
                return result;
            }

            #endregion

            #endregion
        }

        #endregion
    }
}
