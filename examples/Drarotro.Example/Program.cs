// Reads an XER file, lists its projects, calculates each schedule and prints every activity's
// calculated start and finish beside the dates stored in the file.
using Drarotro;
using Drarotro.Scheduling;
using Microsoft.FSharp.Core;

// Exit code 2 means wrong usage and 1 means the project list could not be read. Otherwise the
// program returns 0, even when single projects fail, since those failures are only printed.
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: Drarotro.Example <file.xer>");
    return 2;
}

FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError> projects = XerParser.ParseProjectInfos(args[0]);
if (projects.IsError)
{
    Console.Error.WriteLine("cannot read the projects: " + projects.ErrorValue);
    return 1;
}

// Prints "-" when the file stores no date, so the column stays filled.
string date(FSharpValueOption<DateTime> d) => d.IsSome ? d.Value.ToString("yyyy-MM-dd HH:mm") : "-";
var options = new XerParser.Options(true, false, XerParser.CalendarMode.FullCalendarData);
foreach (ProjectInfo project in projects.ResultValue)
{
    Console.WriteLine($"{project.ProjectId}  {project.ProjectName}  (data date {project.DataDate:yyyy-MM-dd HH:mm})");
    var parsed = XerParser.ParseSchedule(CancellationToken.None, options, project);
    if (parsed.IsError)
    {
        Console.WriteLine("  cannot read the schedule: " + parsed.ErrorValue);
        continue;
    }

    Schedule schedule = parsed.ResultValue.Schedule;
    var created = CalculationScheduleModule.Create(schedule);
    if (created.IsError)
    {
        // A cycle error carries the looping activities; their codes are joined in order, e.g.
        // codes A1 and A2 print as "a loop through A1 -> A2". Any other creation error is printed
        // as a schedule read without full calendar data.
        Console.WriteLine("  cannot calculate: " + (created.ErrorValue is CalculationScheduleModule.CreationError.CycleDetected cycle
            ? "a loop through " + string.Join(" -> ", cycle.Item.Select(a => a.Code)) : "the schedule was read without full calendar data"));
        continue;
    }

    CalculatedScheduleDates dates = created.ResultValue.Calculate();
    Console.WriteLine($"  {"activity",-10} {"calculated start",-17} {"calculated finish",-17}   {"stored start",-17} {"stored finish",-17}");
    foreach (Activity act in schedule.Activities)
    {
        // Calculated dates and stored fields are arrays indexed by activity Id, read directly
        // without bounds-checked lookups.
        DateTime start = dates.StartDates.rawArrayUnsafe[act.Id], finish = dates.FinishDates.rawArrayUnsafe[act.Id];
        ActivityCalculatedFields stored = schedule.ActivityCalculatedFields.rawArrayUnsafe[act.Id];
        // A row is marked "differs" when either stored date is absent or not exactly equal to the
        // calculated one.
        bool same = stored.Start.IsSome && stored.Start.Value == start && stored.Finish.IsSome && stored.Finish.Value == finish;
        Console.WriteLine($"  {act.Code,-10} {start,-17:yyyy-MM-dd HH:mm} {finish,-17:yyyy-MM-dd HH:mm}   {date(stored.Start),-17} {date(stored.Finish),-17} {(same ? "" : "differs")}");
    }
}

return 0;
