/*
 * Checks how AgeEntry reads ages from text, from year, month, day and hour numbers, and from two
 * dates, and how it prints, totals and compares them. The date cases pin down the borrowing
 * between fields and which parts are kept for a given span. The text cases show that a repeated
 * unit or blank input gives an entry with no parts, whose strings and totals are null.
 */
using System;
using EVDANO.Common;
using Xunit;

public class AgeEntryTests
{
    [Fact]
    public void AgeFromTextPrintsInEveryForm()
    {
        // Lower-case units are accepted and printed upper-case. TotalDays counts a year as 365 and
        // a month as 30 days: 365 + 2 × 30 + 3 = 428, and TotalHours is 428 × 24 + 4.
        AgeEntry age = AgeEntry.Parse("1y2M3d4H");

        Assert.Equal("1Y2M3D4H", age.ToString());
        Assert.Equal("1Y2M3D4H", age.ToHourString());
        Assert.Equal("1Y2M3D", age.ToDayString());
        // Each run of letters is padded with zeros to its length, so 4 hours print as 004.
        Assert.Equal("01-02-03 004", age.ToString("YY-MM-DD HHH"));
        Assert.Equal(428, age.TotalDays);
        Assert.Equal(428 * 24 + 4, age.TotalHours);
        Assert.Equal(1 + 2 / 12.0 + 3 / 365.0, age.TotalYear.Value, 10);
        // The three-number overload leaves hours at 0, which still print as 0H.
        Assert.Equal("1Y2M3D0H", AgeEntry.Parse(1, 2, 3).ToString());
    }

    [Fact]
    public void ChineseUnitWordsAndBareNumbers()
    {
        Assert.Equal("3Y2M5D6H", AgeEntry.Parse("3岁2个月5天6小时").ToString());
        Assert.Equal("3Y2M5D6H", AgeEntry.Parse("3年2月5日6时").ToString());
        // A bare number counts as years, and its fraction is dropped: 19.8 gives 19 years.
        Assert.Equal("19Y0M0D0H", AgeEntry.Parse("19.8").ToString());
        Assert.Equal(15, AgeEntry.Parse("15h").TotalHours);
    }

    [Fact]
    public void RepeatedUnitOrBlankGivesNoParts()
    {
        foreach (string text in new[] { "1Y2Y", "3d4D", "", "   ", null })
        {
            AgeEntry age = AgeEntry.Parse(text);
            Assert.Null(age.TotalHours);
            Assert.Null(age.ToString());
            Assert.Null(age.ToShortString());
        }
    }

    [Fact]
    public void FormatRunsArePaddedAndLongerValuesPrintInFull()
    {
        // In the full form a null day still prints as 00, and 123 is printed in full even though
        // its run is two letters wide. The short form leaves both the null day and the zero hour
        // empty.
        AgeEntry age = AgeEntry.Parse(123, 4, null, 0);

        Assert.Equal("123-04-00 0", age.ToString("YY-MM-DD H"));
        Assert.Equal("123/04//", age.ToShortString("YY/MM/DD/HH"));
    }

    [Fact]
    public void ShortFormsLeaveZeroPartsOut()
    {
        AgeEntry age = AgeEntry.Parse(1, 0, 5, 7);

        Assert.Equal("1Y5D7H", age.ToShortString());
        Assert.Equal("1Y5D7H", age.ToShortHourString());
        Assert.Equal("1Y5D", age.ToShortDayString());
        // Zero months leave an empty run between the separators.
        Assert.Equal("1--5 7", age.ToShortString("Y-M-D H"));
        Assert.Null(AgeEntry.Parse(0, 0, 0, 0).ToShortString());
        // Only hours are set, and the day form drops hours, so nothing is left to print.
        Assert.Null(AgeEntry.Parse(null, null, null, 5).ToShortDayString());
    }

    [Fact]
    public void AgeFromDates()
    {
        // The real span is 1Y2M10D1H, but an age of a year or more keeps no days or hours.
        AgeEntry age = AgeEntry.Parse(new DateTime(2020, 3, 10, 8, 0, 0), new DateTime(2021, 5, 20, 9, 0, 0));

        Assert.Equal("1Y2M0D0H", age.ToString());
        Assert.True(AgeEntry.Parse(DateTime.Now.AddDays(-400)).Years >= 1);
    }

    [Fact]
    public void BorrowingCarriesThroughEveryField()
    {
        // The day borrows from the month, which then borrows from the year.
        AgeEntry age = AgeEntry.Parse(new DateTime(2000, 1, 31), new DateTime(2001, 1, 1));
        // Trace: months 0 and days 1 − 31 = −30. A borrowed month adds 30 days, which gives 0 days
        // and −1 month, and the borrowed year turns that into 11 months.
        Assert.Equal("0Y11M0D0H", age.ToString());

        // The hour borrows from the day, which then borrows from the month.
        age = AgeEntry.Parse(new DateTime(2000, 1, 1, 10, 0, 0), new DateTime(2000, 2, 1, 9, 0, 0));
        // 9 − 10 = −1 hour becomes 23 and leaves days at −1. The borrowed month of 30 days makes
        // that 29 days, with months 0.
        Assert.Equal("0Y0M29D23H", age.ToString());

        age = AgeEntry.Parse(new DateTime(2000, 1, 31), new DateTime(2000, 3, 1));
        Assert.Equal("0Y1M0D0H", age.ToString());

        // The hour's borrow leaves the day short of a whole month, so the day borrows twice.
        age = AgeEntry.Parse(new DateTime(2001, 1, 31, 23, 0, 0), new DateTime(2001, 3, 1, 1, 0, 0));
        // Trace: hours 1 − 23 = −22 become 2, and days go to −30 − 1 = −31. One borrowed month of
        // 30 days leaves −1, a second leaves 29, and months fall from 2 to 0.
        Assert.Equal("0Y0M29D2H", age.ToString());
    }

    [Fact]
    public void PartsKeptDependOnTheAge()
    {
        DateTime born = new DateTime(2000, 1, 1, 0, 0, 0);

        // Under a month, both days and hours are kept.
        Assert.Equal("0Y0M5D6H", AgeEntry.Parse(born, born.AddDays(5).AddHours(6)).ToString());
        // From two months, hours are dropped.
        Assert.Equal("0Y2M5D0H", AgeEntry.Parse(born, new DateTime(2000, 3, 6, 6, 0, 0)).ToString());
        // From two years, days are dropped as well.
        Assert.Equal("2Y2M0D0H", AgeEntry.Parse(born, new DateTime(2002, 3, 6, 6, 0, 0)).ToString());
        // From three years, only years remain.
        Assert.Equal("3Y0M0D0H", AgeEntry.Parse(born, new DateTime(2003, 3, 6, 6, 0, 0)).ToString());
        // An end one second before birth gives an entry with no parts.
        Assert.Null(AgeEntry.Parse(born, born.AddSeconds(-1)).ToString());
    }

    [Fact]
    public void ComparingAges()
    {
        AgeEntry oneDay = AgeEntry.Parse("1D");

        // Equality and ordering go by the total, so one day equals 24 hours.
        Assert.True(oneDay == AgeEntry.Parse("24H"));
        Assert.True(oneDay.Equals(AgeEntry.Parse("24h")));
        Assert.Equal(oneDay.GetHashCode(), AgeEntry.Parse("24H").GetHashCode());
        Assert.True(oneDay != AgeEntry.Parse("1D1H"));
        Assert.True(oneDay < AgeEntry.Parse("1D1H"));
        Assert.True(AgeEntry.Parse("2D") > AgeEntry.Parse("1D23H"));
        // A month counts as 30 days, 720 hours, so it is not less than 29 days.
        Assert.False(AgeEntry.Parse("1M") < AgeEntry.Parse("29D"));
        Assert.False(oneDay.Equals(null));
        // Entries with no parts are never equal, not even to each other.
        Assert.False(AgeEntry.Parse("") == AgeEntry.Parse(""));

        // The operators take null on either side without throwing.
        AgeEntry none = null;
        Assert.True(none == null);
        Assert.False(none != null);
        Assert.False(none == oneDay);
        Assert.True(oneDay != null);
    }
}
