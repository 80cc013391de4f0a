using Drarotro;
using Drarotro.Scheduling;
using Xunit;

public class CalendarTests
{
    // Monday. Day d starts at minute 1440 * d.
    static readonly DateTime Base = new DateTime(2021, 1, 4);

    static Calendar Cal(WorkShift[] day, params CalendarException[] exceptions)
    {
        var none = new WorkShift[0];
        return new Calendar(0, 1, default, CalendarType.Base, "c", new[] { none, day, day, day, day, day, none },
            exceptions, new TimeConversionFactors(8, 40, 172, 2000));
    }

    // Mon-Fri 08:00-16:00; Monday 11 Jan a holiday; Saturday 16 Jan worked 08:00-12:00.
    static Calendar Week() => Cal(new[] { new WorkShift(480, 960) },
        new CalendarException(Base.AddDays(7), new WorkShift[0], false),
        new CalendarException(Base.AddDays(12), new[] { new WorkShift(480, 720) }, false));

    static Calendars.ProcessedCalendar Processed(Calendar calendar, int domain = 30 * 1440) =>
        new Calendars.ProcessedCalendarCache(Base).GetProcessedCalendar(calendar, domain);

    [Fact]
    public void WorkingTimeSkipsWeekendAndHolidayAndCountsWorkedSaturday()
    {
        var cal = Processed(Week());
        // Five days of 480 minutes before Friday 16:00; nothing more until Tuesday 08:00.
        Assert.Equal(2400, cal.ToWorkingTime(4 * 1440 + 960));
        Assert.Equal(2400, cal.ToWorkingTime(5 * 1440 + 600));
        Assert.Equal(2460, cal.ToWorkingTime(8 * 1440 + 540));
        Assert.Equal(8 * 1440 + 480, cal.ToRealTimeStart(2400));
        Assert.Equal(4 * 1440 + 960, cal.ToRealTimeFinish(2400));
        // Tue-Fri of the second week add 1920: the Saturday shift starts at working minute 4320.
        Assert.Equal(12 * 1440 + 480, cal.ToRealTimeStart(4320));
        Assert.Equal(12 * 1440 + 720, cal.ToRealTimeFinish(4560));
        Assert.Equal(14 * 1440 + 480, cal.ToRealTimeStart(4560));
    }

    [Fact]
    public void WorkingMinutesBetweenCountOnlyWorkingTime()
    {
        var cal = Processed(Week());
        // Friday 12:00 to Tuesday 10:00 over weekend and holiday: 240 + 120.
        Assert.Equal(360, cal.GetWorkingMinutesBetween(4 * 1440 + 720, 8 * 1440 + 600));
        // Friday 12:00 to Monday 09:00 over the worked Saturday: 240 + 240 + 60.
        Assert.Equal(540, cal.GetWorkingMinutesBetween(11 * 1440 + 720, 14 * 1440 + 540));
    }

    [Fact]
    public void ShiftToNextStartOrFinishKeepsWorkAndFinishesAndSnapsGapsToNextStart()
    {
        var cal = Processed(Week());
        Assert.Equal(4 * 1440 + 500, cal.ShiftToNextStartOrFinish(4 * 1440 + 500));
        Assert.Equal(4 * 1440 + 960, cal.ShiftToNextStartOrFinish(4 * 1440 + 960));
        Assert.Equal(4 * 1440 + 480, cal.ShiftToNextStartOrFinish(4 * 1440 + 100));
        Assert.Equal(8 * 1440 + 480, cal.ShiftToNextStartOrFinish(4 * 1440 + 961));
        // Distance to where the current (or, from a gap, the next) working period ends.
        Assert.Equal(460, cal.GetRealTimeDistanceToNextNonworkingPeriod(4 * 1440 + 500));
        Assert.Equal(8 * 1440 + 960 - (5 * 1440), cal.GetRealTimeDistanceToNextNonworkingPeriod(5 * 1440));
    }

    [Fact]
    public void DistanceBeforeMinuteZeroIsCountedFromTheInput()
    {
        var cal = Processed(Week());
        // From Sunday 23:00 and Friday 1 Jan 17:00 the next working period ends Monday 16:00;
        // from Friday 09:00 it ends at 16:00.
        Assert.Equal(60 + 960, cal.GetRealTimeDistanceToNextNonworkingPeriodForNegative(-60));
        Assert.Equal(3 * 1440 - 1020 + 960, cal.GetRealTimeDistanceToNextNonworkingPeriodForNegative(1020 - 3 * 1440));
        Assert.Equal(420, cal.GetRealTimeDistanceToNextNonworkingPeriodForNegative(540 - 3 * 1440));
    }

    [Fact]
    public void TablesGrowPastTheInitialDomain()
    {
        var cal = Processed(Week(), 1440);
        Assert.Equal(14 * 1440 + 480, cal.ToRealTimeStart(4560));
        Assert.Equal(4620, cal.ToWorkingTime(14 * 1440 + 540));
        // Fifty more weeks of 2400 minutes: Monday 3 Jan 2022 09:00.
        Assert.Equal(4620 + 50 * 2400, cal.ToWorkingTime(364 * 1440 + 540));
        Assert.Equal(364 * 1440 + 540, cal.ToRealTimeStart(4620 + 50 * 2400));
    }

    [Fact]
    public void CacheGivesOneProcessedCalendarPerCalendarContent()
    {
        var cache = new Calendars.ProcessedCalendarCache(Base);
        var week = Week();
        var first = cache.GetProcessedCalendar(week, 1440);
        Assert.Same(first, cache.GetProcessedCalendar(week, 3 * 1440));
        Assert.Same(first, cache.GetProcessedCalendar(Week(), 1440));
        Assert.NotSame(first, cache.GetProcessedCalendar(Cal(new[] { new WorkShift(480, 960) }), 1440));
    }
}
