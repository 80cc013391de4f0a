/*
 * Tests three helpers against a base of Monday 4 Jan 2021: actual dates become minute offsets,
 * constraints become one packed integer, and a calendar becomes explicit shifts over a date range.
 * Each test builds its inputs inline.
 */
using Drarotro;
using Drarotro.Scheduling;
using Microsoft.FSharp.Core;
using Xunit;

public class HelpersTests
{
    static readonly DateTime Base = new DateTime(2021, 1, 4);

    /// <summary>
    /// Only the actual start and finish vary between calls; every other activity field is fixed, so
    /// each assertion isolates how those two options map.
    /// </summary>
    static Activity Act(FSharpValueOption<DateTime> start, FSharpValueOption<DateTime> finish) =>
        new Activity(0, 1, 0, 0, "A", "A", ActivityType.TaskDependent, ActivityConstraint.AsSoonAsPossible,
            PercentCompleteType.Duration, 480, 480, 0, default, default, start, finish, default, default, default, default);

    [Fact]
    public void MapActualDatesGivesMinutesFromBaseAndMaxForMissing()
    {
        var start = FSharpValueOption<DateTime>.NewValueSome(Base.AddHours(8));
        var finish = FSharpValueOption<DateTime>.NewValueSome(Base.AddHours(16));
        // Offsets are minutes from the base: 08:00 gives 480 and 16:00 gives 960. A missing date
        // maps to int.MaxValue.
        Assert.Equal((480, 960), Helpers.mapActualDates(Base, Act(start, finish)));
        Assert.Equal((480, int.MaxValue), Helpers.mapActualDates(Base, Act(start, default)));
        Assert.Equal((int.MaxValue, int.MaxValue), Helpers.mapActualDates(Base, Act(default, default)));
        // A finish without a start is rejected with an exception rather than mapped.
        Assert.Throws<Exception>(() => Helpers.mapActualDates(Base, Act(default, finish)));
    }

    [Fact]
    public void MapActivityConstraintPacksMinutesAndType()
    {
        var date = Base.AddHours(1);
        // The minute offset goes above the low three bits, which hold the constraint type: 60 << 3
        // is 480, and the type is OR'd in. A constraint with no date, such as as-late-as-possible,
        // is the type alone.
        Assert.Equal((60 << 3) | (int)ActivityConstraintType.MS, Helpers.mapActivityConstraint(Base, ActivityConstraint.NewMandatoryStart(date)));
        var early = ActivityConstraint.NewEarlyDate((EarlyDateConstraint.NewFinishOnOrAfter(date), FSharpValueOption<LateDateConstraint>.ValueNone));
        Assert.Equal((60 << 3) | (int)ActivityConstraintType.FOOA, Helpers.mapActivityConstraint(Base, early));
        Assert.Equal((int)ActivityConstraintType.ALAP, Helpers.mapActivityConstraint(Base, ActivityConstraint.AsLateAsPossible));
    }

    [Fact]
    public void CalendarIntervalShiftsUseExceptionsOnTheirDay()
    {
        var day = new[] { new WorkShift(480, 960) };
        var week = new[] { new WorkShift[0], day, day, day, day, day, new WorkShift[0] };
        var holiday = new CalendarException(Base.AddDays(1), new WorkShift[0], false);
        var calendar = new Calendar(0, 1, default, CalendarType.Base, "5x8", week, new[] { holiday },
            new TimeConversionFactors(8, 40, 172, 2000));
        // The range is inclusive, so Monday to Wednesday counts three days. The Tuesday holiday
        // drops that day's shift, and Wednesday's shift is offset by 2 * 1440 minutes.
        var output = Calendars.getCalendarIntervalShifts(calendar, Base, Base.AddDays(2));
        Assert.Equal(3, output.numDaysInInterval);
        Assert.Equal(new[] { new WorkShift(480, 960), new WorkShift(2 * 1440 + 480, 2 * 1440 + 960) }, output.shifts);
    }
}
