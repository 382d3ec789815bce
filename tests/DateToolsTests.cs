using System;
using App;
using Xunit;

namespace Tests
{
    public class DateToolsTests
    {
        // 21 March 2023 is 1 Farvardin 1402, a Tuesday, and 29 Sha'ban 1444.
        private static readonly DateTime Nowruz = new DateTime(2023, 3, 21);

        [Fact]
        public void PersianDate_FormatsParsesAndNamesDates()
        {
            var persian = new DateTools.PersianDates.PersianDate();

            Assert.Equal("1402/01/01", persian.FormatDate(Nowruz));
            Assert.Equal(Nowruz, persian.ParseDate(persian.FormatDate(Nowruz)));
            Assert.Equal("فروردین", persian.GetMonthName(Nowruz));
            Assert.Equal("سه شنبه", persian.GetDayOfWeekName(Nowruz));

            var difference = persian.GetDifference("1402/01/01", "1401/01/01");
            Assert.Equal(1, difference.Year);
            Assert.Equal(12, difference.Month);
            Assert.Equal(365, difference.Day);
        }

        [Fact]
        public void PersianDate_BadTextOrInvalidDayThrows()
        {
            var persian = new DateTools.PersianDates.PersianDate();

            Assert.Throws<FormatException>(() => persian.ParseDate("not a date"));
            // Mehr, the seventh month, has 30 days.
            Assert.Throws<FormatException>(() => persian.ParseDate("1402/07/31"));
        }

        [Fact]
        public void PersianClock_ReadsTheSetTime()
        {
            var clock = new DateTools.PersianDates.PersianClock();
            clock.SetTime(new DateTime(2023, 3, 21, 14, 5, 9));

            Assert.Equal(14, clock.GetHour());
            Assert.Equal(5, clock.GetMinute());
            Assert.Equal(9, clock.GetSecond());
            Assert.Equal(DateTime.Today.AddHours(14).AddMinutes(5).AddSeconds(9), clock.GetCurrentDateTime());
        }

        [Fact]
        public void HijriDate_FormatsParsesAndNamesDates()
        {
            var hijri = new DateTools.HijriDates.HijriDate();
            hijri.SetDate(Nowruz);

            Assert.Equal("29/8/1444", hijri.FormatDate(Nowruz));
            Assert.Equal(Nowruz, hijri.ParseDate("1444/08/29"));
            Assert.Equal("شعبان", hijri.GetMonthName());
            Assert.Equal("الثلاثاء", hijri.GetDayOfWeekName());
            Assert.Equal(354, hijri.GetDifference("1444/09/01", "1443/09/01").Day);

            var clock = new DateTools.HijriDates.HijriClock();
            clock.SetTime(new DateTime(2023, 3, 21, 14, 5, 9));
            Assert.Equal(5, clock.GetMinute());
        }

        [Theory]
        [InlineData("5", "پنج")]
        [InlineData("13", "سیزده")]
        [InlineData("47", "چهل و هفت")]
        [InlineData("234", "دویست و سی و چهار")]
        [InlineData("1015", "یک هزار و پانزده")]
        [InlineData("12345", "دوازده هزار و سیصد و چهل و پنج")]
        [InlineData("2000000", "دو میلیون")]
        [InlineData("0", "")]
        [InlineData("twelve", "")]
        public void NumberWords_SpellsEachKindOfGroup(string number, string words)
        {
            Assert.Equal(words, new DateTools.NumberWords().ToWords(number));
        }
    }
}
