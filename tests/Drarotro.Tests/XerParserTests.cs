/*
 * Checks the XER reader against a two-project test file: the project list, each schedule's
 * activities, links, WBS, codes and calendars, constraint pairing, parse options and error
 * results. Error cases come from Variant, which writes a copy of the file with one text edit
 * beside the test binaries and parses that copy. The same path name is overwritten on each run.
 */
using System.Text;
using Drarotro;
using Microsoft.FSharp.Core;
using Xunit;

public class XerParserTests
{
    static readonly string TwoProjects = Path.Combine(AppContext.BaseDirectory, "data", "two-projects.xer");
    /// <summary>
    /// Both flags are on and full calendar data is read. The options test shows that turning both
    /// flags off leaves calculated fields and resource counts empty.
    /// </summary>
    static readonly XerParser.Options All = new XerParser.Options(true, true, XerParser.CalendarMode.FullCalendarData);
    /// <summary>
    /// For example, D(4, 8) is Monday 4 Jan 2021 08:00.
    /// </summary>
    static DateTime D(int day, int hour) => new DateTime(2021, 1, day, hour, 0, 0);

    static ProjectInfo[] Projects(string path) => XerParser.ParseProjectInfos(path).ResultValue;

    static Schedule Parse(ProjectInfo project, XerParser.Options options = null) =>
        XerParser.ParseSchedule(CancellationToken.None, options ?? All, project).ResultValue.Schedule;

    /// <summary>A copy of the test file with one text replaced (Latin-1 keeps the bytes as they are).</summary>
    static string Variant(string name, string oldText, string newText)
    {
        // Replace changes every occurrence, so oldText must be specific enough to hit only the
        // intended spot.
        string path = Path.Combine(AppContext.BaseDirectory, name + ".xer");
        File.WriteAllText(path, File.ReadAllText(TwoProjects, Encoding.Latin1).Replace(oldText, newText), Encoding.Latin1);
        return path;
    }

    /// <summary>
    /// Converting to tuples makes Assert.Equal compare shift values pairwise.
    /// </summary>
    static (int, int)[] Shifts(WorkShift[] shifts) => shifts.Select(s => (s.StartMinute, s.FinishMinute)).ToArray();

    [Fact]
    public void ListsTheProjectsOfAFile()
    {
        ProjectInfo[] infos = Projects(TwoProjects);
        // Projects come back in file order, with the short name as ProjectId.
        Assert.Equal(new[] { ("PRJ-A", "Project A"), ("PRJ-B", "Project B") }, infos.Select(p => (p.ProjectId, p.ProjectName)));
        ProjectInfo a = infos[0];
        Assert.Equal((1001, TwoProjects, D(4, 8), D(4, 8), D(7, 16), 500), (a.XerId, a.ContainingFile, a.DataDate, a.PlannedStart, a.CurrentFinish.Value, a.DefaultCalendarXerId.Value));
        Assert.True(a.MustFinishBy.IsNone);
        // The two projects use different critical-path rules: a float threshold of zero for A and
        // longest path for B.
        Assert.Equal(CriticalPathType.NewTotalFloatMinutesAtMost(0), a.CriticalPathType);
        Assert.Equal(CriticalPathType.LongestPath, infos[1].CriticalPathType);
    }

    [Fact]
    public void ReadsTheScheduleOfEachProject()
    {
        ProjectInfo[] infos = Projects(TwoProjects);
        Schedule a = Parse(infos[0]), b = Parse(infos[1]);
        // Id is a dense index in file order and separate from XerId. Milestones carry zero
        // remaining duration.
        Assert.Equal(new[] { (0, 3001, "A1000", ActivityType.StartMilestone, 0, 1), (1, 3002, "A1010", ActivityType.TaskDependent, 960, 1),
            (2, 3003, "A1020", ActivityType.TaskDependent, 1440, 1), (3, 3004, "A1030", ActivityType.FinishMilestone, 0, 0) },
            a.Activities.Select(x => (x.Id, x.XerId, x.Code, x.ActivityType, x.RemainingDuration, x.WbsId)));
        // Checks that non-ASCII characters in names survive decoding.
        Assert.Equal("Design \u2013 caf\u00e9", a.Activities.rawArrayUnsafe[1].Name);
        // Links refer to activities by dense Id, and lags are in minutes.
        Assert.Equal(new[] { (0, 1, RelationshipType.FS, 0), (1, 2, RelationshipType.SS, 480), (2, 3, RelationshipType.FF, 0) },
            a.Predecessors.SelectMany(r => r).Select(r => (r.PredecessorId, r.SuccessorId, r.Type, r.Lag)));
        // Successors hold the same links grouped the other way. Sorting by successor restores the
        // predecessor-side order so the sequences compare equal.
        Assert.Equal(a.Predecessors.SelectMany(r => r), a.Successors.SelectMany(r => r).OrderBy(r => r.SuccessorId));
        // ActivitiesWithExternalPredecessors maps an activity Id to a count. Here only A1030 has
        // an external predecessor, and it has one.
        Assert.Equal((4, 3, 1, 1), (a.Statistics.NumActivities, a.Statistics.NumRelationships, a.ActivitiesWithExternalPredecessors[3], a.ActivitiesWithExternalPredecessors.Count));
        // A missing parent option is shown as -1, so the project node is the only root.
        Assert.Equal(new[] { (0, 2001, -1, "Project A"), (1, 2002, 0, "Phase 1") }, a.WbsNodes.Select(w => (w.Id, w.XerId, w.ParentNodeId.IsSome ? w.ParentNodeId.Value : -1, w.Name)));
        Assert.Equal(0, a.WbsRootNodeId);
        Assert.Equal(("Discipline", "ENG", "Engineering"), (a.ActivityCodes.rawArrayUnsafe[0].Name, a.ActivityCodes.rawArrayUnsafe[0].Values.rawArrayUnsafe[0].ShortName, a.ActivityCodes.rawArrayUnsafe[0].Values.rawArrayUnsafe[0].Name));
        // Each activity has one slot per code type, and -1 means no value assigned. Only A1010 has
        // the first value.
        Assert.Equal(new[] { -1, 0, -1, -1 }, a.ActivityCodeAssignments.Select(codes => codes.rawArrayUnsafe[0]));
        Assert.Equal((ProgressedSchedulingMode.RetainedLogic, StartToStartLagMode.EarlyStart, LagCalendarMode.PredActivity, false),
            (a.SchedulingOptions.ProgressedSchedulingMode, a.SchedulingOptions.StartToStartLagMode, a.SchedulingOptions.LagCalendarMode, a.SchedulingOptions.IgnoreExternalRelationships));
        Assert.Equal(new[] { "B1000", "B1010" }, b.Activities.Select(x => x.Code));
        Assert.Equal((1, 1, 1), (b.Statistics.NumRelationships, b.ActivitiesWithExternalSuccessors[0], b.Calendars.rawArrayUnsafe.Length));
        // The external link appears in the parse result's statistics, not in the schedule's
        // relationship count.
        Assert.Equal(1, XerParser.ParseSchedule(CancellationToken.None, All, infos[1]).ResultValue.AdvancedFeatureStats.NumExternalRelationships);
    }

    [Fact]
    public void CalendarInheritsDaysAndExceptionsFromItsBase()
    {
        // The German culture uses a comma decimal separator, so reading 9.5 hours per day proves
        // culture-independent number parsing. The culture is reset before asserting.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // XER numbers use '.' whatever the culture
        Calendar own = Parse(Projects(TwoProjects)[0]).Calendars.rawArrayUnsafe[1];
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Assert.Equal((501, 0, CalendarType.Project, "Project 4x10", 9.5), (own.XerId, own.BaseCalendarId.Value, own.CalendarType, own.Name, own.ConversionFactors.HoursPerDay));
        // StandardShifts is indexed by DayOfWeek, Sunday first; Monday to Thursday have one shift
        // each.
        Assert.Equal(new[] { 0, 1, 1, 1, 1, 0, 0 }, own.StandardShifts.Select(day => day.Length));
        Assert.Equal(new[] { (420, 1020) }, Shifts(own.StandardShifts[(int)DayOfWeek.Monday]));
        Assert.Equal(new[] { (480, 960) }, Shifts(own.StandardShifts[(int)DayOfWeek.Tuesday]));
        // The 18 Jan exception is inherited and has no shifts; the 19 Jan one belongs to this
        // calendar and has one shift, 08:00 to 12:00.
        Assert.Equal(new[] { (D(18, 0), true, 0), (D(19, 0), false, 1) }, own.Exceptions.Select(e => (e.Date, e.IsInherited, e.Shifts.Length)));
        Assert.Equal(new[] { (480, 720) }, Shifts(own.Exceptions[1].Shifts));
    }

    [Fact]
    public void ConstraintPairGivesAnEarlyDateWithItsLatePart()
    {
        var expected = ActivityConstraint.NewEarlyDate((EarlyDateConstraint.NewStartOnOrAfter(D(5, 8)),
            FSharpValueOption<LateDateConstraint>.NewValueSome(LateDateConstraint.NewFinishOnOrBefore(D(8, 16)))));
        // A start-on-or-after and a finish-on-or-before on the same activity become one early-date
        // constraint carrying the late part.
        Assert.Equal(expected, Parse(Projects(TwoProjects)[0]).Activities.rawArrayUnsafe[2].ActivityConstraint);
    }

    [Fact]
    public void OptionsSwitchCalculatedFieldsResourceCountsAndCalendarData()
    {
        ProjectInfo project = Projects(TwoProjects)[0];
        Schedule on = Parse(project);
        // Resource counts are per activity Id; only A1010 has an assignment.
        Assert.Equal(new[] { 0, 1, 0, 0 }, on.ActivityAssignedResourceCounts);
        ActivityCalculatedFields design = on.ActivityCalculatedFields.rawArrayUnsafe[1];
        Assert.Equal((D(4, 8), D(5, 16), 960, 0, true), (design.Start.Value, design.Finish.Value, design.TotalFloat.Value, design.FreeFloat.Value, design.IsOnLongestPath.Value));
        Schedule basic = Parse(project, new XerParser.Options(false, false, XerParser.CalendarMode.BasicCalendarData));
        Assert.Empty(basic.ActivityCalculatedFields);
        Assert.Empty(basic.ActivityAssignedResourceCounts);
        // Basic mode keeps the seven day slots but drops exceptions. The next line shows
        // no-calendar mode leaves the days empty.
        Assert.Equal((7, 0), (basic.Calendars.rawArrayUnsafe[1].StandardShifts.Length, basic.Calendars.rawArrayUnsafe[1].Exceptions.Length));
        Assert.Empty(Parse(project, new XerParser.Options(false, false, XerParser.CalendarMode.NoCalendarData)).Calendars.rawArrayUnsafe[1].StandardShifts);
    }

    [Fact]
    public void ProjectListErrors()
    {
        Assert.True(XerParser.ParseProjectInfos(TwoProjects + ".missing").ErrorValue.IsFileNotFound);
        // Removing the column name from the PROJECT header yields an Unknown error whose message
        // names the field.
        var error = XerParser.ParseProjectInfos(Variant("no-short-name", "\tproj_short_name\t", "\t")).ErrorValue;
        Assert.Equal("proj_short_name field missing from PROJECT fields line", ((XerParser.ParseProjectInfosError.Unknown)error).Item.Message);
    }

    [Fact]
    public void ScheduleErrors()
    {
        // Replacing text with itself just copies the file. Deleting it after listing shows
        // ParseSchedule reopens ContainingFile rather than reusing earlier data.
        string path = Variant("gone", "PRJ-A", "PRJ-A");
        ProjectInfo gone = Projects(path)[0];
        File.Delete(path);
        Assert.True(XerParser.ParseSchedule(CancellationToken.None, All, gone).ErrorValue.IsFileNotFound);
        // Dropping one day entry from a calendar's data is reported as BadCalendarData with the
        // calendar's name.
        var badCalendar = XerParser.ParseSchedule(CancellationToken.None, All, Projects(Variant("no-saturday", "(0||7()())", ""))[0]).ErrorValue;
        Assert.Equal("Standard 5x8", ((XerParser.ParseScheduleError.BadCalendarData)badCalendar).calendarName);
        // A flag value other than Y or N at that position gives an Unknown error.
        Assert.True(XerParser.ParseSchedule(CancellationToken.None, All, Projects(Variant("bad-flag", "\tY\tY\tN\tN\trcal", "\tY\tX\tN\tN\trcal"))[0]).ErrorValue.IsUnknown);
        // An already-cancelled token stops parsing with an exception, not an error result.
        Assert.ThrowsAny<OperationCanceledException>(() => XerParser.ParseSchedule(new CancellationToken(true), All, Projects(TwoProjects)[0]));
    }
}
