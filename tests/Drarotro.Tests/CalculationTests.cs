using System.Text;
using Drarotro;
using Drarotro.Scheduling;
using Xunit;
using static Drarotro.Scheduling.CalculationScheduleModule;

public class CalculationTests
{
    // calc.xer: data date Wed 6 Jan 2021 08:00, Mon-Fri 08:00-16:00, Monday 11 Jan a holiday. A100 is
    // finished, A110 in progress; FS, SS, FF and SF links with lags; A170 starts on or after 18 Jan.
    static string Data(string name) => Path.Combine(AppContext.BaseDirectory, "data", name);

    static Schedule Parse(string path, XerParser.CalendarMode mode = null) =>
        XerParser.ParseSchedule(CancellationToken.None, new XerParser.Options(true, false, mode ?? XerParser.CalendarMode.FullCalendarData),
            XerParser.ParseProjectInfos(path).ResultValue[0]).ResultValue.Schedule;

    static int Id(Schedule schedule, string code) => schedule.Activities.Single(a => a.Code == code).Id;

    [Fact]
    public void CalculatedDatesAreTheStoredEarlyDates()
    {
        Schedule schedule = Parse(Data("calc.xer"));
        CalculatedScheduleDates dates = Create(schedule).ResultValue.Calculate();
        foreach (Activity act in schedule.Activities)
        {
            ActivityCalculatedFields stored = schedule.ActivityCalculatedFields.rawArrayUnsafe[act.Id];
            Assert.Equal((act.Code, stored.Start.Value, stored.Finish.Value), (act.Code, dates.StartDates.rawArrayUnsafe[act.Id], dates.FinishDates.rawArrayUnsafe[act.Id]));
        }
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void FloatsToATargetActivityComeFromTheActivitiesThatDriveIt(int forwardPassMode)
    {
        Schedule schedule = Parse(Data("calc.xer"));
        CalculationSchedule calc = Create(schedule).ResultValue;
        calc.Inputs.currentForwardPassMode = forwardPassMode == 0 ? ForwardPassMode.P6 : ForwardPassMode.SDA;
        int inputsId(string code) => calc.ActScheduleIdToInputsId[Id(schedule, code)];
        calc.Calculate();
        Engine.schedule(Engine.BackwardPassTarget.NewActivity(inputsId("A130")), calc.Inputs, calc.Buffers, calc.ForwardPass, calc.BackwardPass);
        int totalFloat(string code) => Math.Min(calc.BackwardPass.actStartTotalFloats.rawArrayUnsafe[inputsId(code)], calc.BackwardPass.actFinishTotalFloats.rawArrayUnsafe[inputsId(code)]);
        // A110 -> A120 -> A130 drive the target; A105 finishes Wed 16:00, three working days (Mon a
        // holiday) before the target starts; the others do not lead to it.
        Assert.Equal(new[] { 0, 0, 0, 3 * 480 }, new[] { "A110", "A120", "A130", "A105" }.Select(totalFloat));
        Assert.All(new[] { "A140", "A150", "A160", "A170", "A180" }, code => Assert.Equal(int.MaxValue, totalFloat(code)));
        // A link into an activity with unbounded float has unbounded driving float (A100 -> A170 has 7 days' free float).
        ActivityInputs a170 = calc.Inputs.activities.rawArrayUnsafe[inputsId("A170")];
        RelationshipInputs link = Helpers.getActivityPredecessorRelationships(calc.Inputs, a170).ToArray().Single();
        Assert.Equal(int.MaxValue, calc.BackwardPass.relDrivingFloats.rawArrayUnsafe[link.numericPayloadX1 & 0x1FFFFFF]);
    }

    [Fact]
    public void ACycleIsReportedWithItsActivities()
    {
        string path = Data("cycle.xer");
        File.WriteAllText(path, File.ReadAllText(Data("calc.xer"), Encoding.Latin1).Replace("%E", "%R\t4299\t3204\t3205\t1101\t1101\tPR_FS\t0\r\n%E"), Encoding.Latin1);
        var error = (CreationError.CycleDetected)Create(Parse(path)).ErrorValue;
        Assert.Equal(new[] { "A130", "A120" }, error.Item.Select(a => a.Code));
    }

    [Fact]
    public void AScheduleReadWithoutFullCalendarDataIsRefused()
    {
        Assert.True(Create(Parse(Data("calc.xer"), XerParser.CalendarMode.BasicCalendarData)).ErrorValue.IsScheduleParsedWithoutFullCalendarDataMode);
        Assert.True(Create(Parse(Data("calc.xer"), XerParser.CalendarMode.NoCalendarData)).ErrorValue.IsScheduleParsedWithoutFullCalendarDataMode);
    }
}
