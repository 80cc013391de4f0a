// DatasetManagement, the dialog's work: opening XER files (their projects), loading the chosen revisions into a DelayCalculation.LoadedDataset, and the WPF file and folder pickers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Drarotro;
using Drarotro.Scheduling;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>The XER files among paths: a folder stands for the .xer files directly in it, by name.</summary>
        internal static string[] xerFilesOf(string[] paths) =>
            paths.SelectMany(path => Directory.Exists(path)
                ? Directory.GetFiles(path, "*.xer", new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive }).OrderBy(file => file, StringComparer.OrdinalIgnoreCase)
                : (IEnumerable<string>)new[] { path }).ToArray();

        /// <summary>
        /// Lists the projects of each file (XerParser.ParseProjectInfos). Files and their projects get
        /// node ids from firstNodeId on. A file that cannot be read, or lists no project, is left out
        /// and reported in failures, one line per file.
        /// </summary>
        internal static Tuple<OpenedXerFile[], string[]> openXerFiles(string[] paths, int firstNodeId)
        {
            int nodeId = firstNodeId;
            var files = new List<OpenedXerFile>();
            var failures = new List<string>();
            foreach (string path in paths)
            {
                FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError> result = XerParser.ParseProjectInfos(path);
                if (result.IsError)
                    failures.Add(path + ": " + (result.ErrorValue is XerParser.ParseProjectInfosError.FileNotFound notFound ? notFound.Item.Message
                        : ((XerParser.ParseProjectInfosError.Unknown)result.ErrorValue).Item.Message));
                else if (result.ResultValue.Length == 0)
                    failures.Add(path + ": the file lists no project");
                else
                {
                    int fileNodeId = nodeId++;
                    files.Add(new OpenedXerFile(fileNodeId, Path.GetFullPath(path), Path.GetFileName(path),
                        result.ResultValue.Select(info => new OpenedSnapshot(nodeId++, global::Types.ProjectInfoSDA.ofProjectInfo(info))).ToArray()));
                }
            }
            foreach (string failure in failures)
                Serilog.Log.Warning("could not open {failure}", failure);
            return Tuple.Create(files.ToArray(), failures.ToArray());
        }

        /// <summary>
        /// How revisions are read for the analysis: activities, links, calendars with their full data
        /// (exceptions, inherited ones included), WBS; no calculated fields or resource counts, as
        /// the analysis calculates its own dates.
        /// </summary>
        internal static readonly XerParser.Options loadOptions = new XerParser.Options(false, false, XerParser.CalendarMode.FullCalendarData);

        /// <summary>
        /// The project a stored revision names, as its file lists it now (same XER id, project id and
        /// data date); an error when the file cannot be read or no longer holds it.
        /// </summary>
        internal static FSharpResult<global::Types.ProjectInfoSDA, XerParser.ParseScheduleError> findStoredRevision(global::Types.ProjectInfoSDA stored)
        {
            FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError> result = XerParser.ParseProjectInfos(stored.containingFile);
            if (result.IsError)
                return FSharpResult<global::Types.ProjectInfoSDA, XerParser.ParseScheduleError>.NewError(
                    result.ErrorValue is XerParser.ParseProjectInfosError.FileNotFound notFound ? XerParser.ParseScheduleError.NewFileNotFound(notFound.Item)
                        : XerParser.ParseScheduleError.NewUnknown(((XerParser.ParseProjectInfosError.Unknown)result.ErrorValue).Item));
            ProjectInfo found = result.ResultValue.FirstOrDefault(info => info.XerId == stored.xerId && info.ProjectId == stored.projectId && info.DataDate == stored.dataDate);
            return found != null
                ? FSharpResult<global::Types.ProjectInfoSDA, XerParser.ParseScheduleError>.NewOk(global::Types.ProjectInfoSDA.ofProjectInfo(found))
                : FSharpResult<global::Types.ProjectInfoSDA, XerParser.ParseScheduleError>.NewError(XerParser.ParseScheduleError.NewUnknown(
                    new Exception("the file no longer holds project " + stored.projectId + " with data date " + stored.dataDate.ToString("g"))));
        }

        /// <summary>A load failure in words.</summary>
        internal static string describeFailure(DelayCalculation.LoadFailure failure) =>
            failure is DelayCalculation.LoadFailure.ParseError { Item: var error }
                ? error switch
                {
                    XerParser.ParseScheduleError.FileNotFound notFound => notFound.Item.Message,
                    XerParser.ParseScheduleError.BadCalendarData bad => "bad data in calendar " + bad.calendarName + ": " + bad.Item2.Message,
                    XerParser.ParseScheduleError.Unknown unknown => unknown.Item.Message,
                    _ => error.ToString(),
                }
                : failure.ToString();

        /// <summary>
        /// Reads each revision (XerParser.ParseSchedule with loadOptions; a stored revision's project
        /// is found in its file again first) and puts them, in data-date order, into one id space:
        /// activities unified by their code, names by their text, calendars by name and working time
        /// (a version per distinct definition, one ProcessedCalendar per definition). The base date
        /// is the midnight before the earliest project start, data date or actual start. Throws, with
        /// every revision's failure in the message, when any revision cannot be read or calculated (a loop in its links).
        /// </summary>
        internal static DelayCalculation.LoadedDataset loadDataset(CancellationToken token, DelayCalculation.SnapshotToLoad[] revisions, bool findInFiles)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            var schedules = new List<Schedule>();
            var failures = new List<Tuple<DelayCalculation.SnapshotToLoad, DelayCalculation.LoadFailure>>();
            foreach (DelayCalculation.SnapshotToLoad revision in revisions)
            {
                FSharpResult<global::Types.ProjectInfoSDA, XerParser.ParseScheduleError> info = findInFiles
                    ? findStoredRevision(revision.projectInfo)
                    : FSharpResult<global::Types.ProjectInfoSDA, XerParser.ParseScheduleError>.NewOk(revision.projectInfo);
                FSharpResult<XerParser.Output, XerParser.ParseScheduleError> parsed = info.IsOk
                    ? XerParser.ParseSchedule(token, loadOptions, info.ResultValue.toProjectInfo())
                    : FSharpResult<XerParser.Output, XerParser.ParseScheduleError>.NewError(info.ErrorValue);
                if (parsed.IsOk && CalculationScheduleModule.Create(parsed.ResultValue.Schedule) is { IsError: true } created)
                    failures.Add(Tuple.Create(revision, DelayCalculation.LoadFailure.NewScheduleCreationError(created.ErrorValue)));
                else if (parsed.IsOk)
                    schedules.Add(parsed.ResultValue.Schedule);
                else
                    failures.Add(Tuple.Create(revision, DelayCalculation.LoadFailure.NewParseError(parsed.ErrorValue)));
            }
            if (failures.Count > 0)
                throw new Exception("Could not read " + string.Join("; ", failures.Select(f =>
                    f.Item1.projectInfo.projectId + " (" + f.Item1.projectInfo.containingFile + "): " + describeFailure(f.Item2))));

            Schedule[] ordered = schedules.OrderBy(schedule => schedule.ProjectInfo.DataDate).ToArray();
            DateTime baseDate = ordered.SelectMany(schedule => schedule.Activities
                    .Where(activity => activity.ActualStart.IsSome).Select(activity => activity.ActualStart.Value)
                    .Append(schedule.ProjectInfo.PlannedStart).Append(schedule.ProjectInfo.DataDate))
                .Min().Date;
            int domain = Calendars.dateTimeToMin(baseDate, ordered[ordered.Length - 1].ProjectInfo.DataDate);
            var activityIds = new Drarotro.Helpers.AutoIncrementDictionary<string>(0);
            var names = new Drarotro.Helpers.AutoIncrementDictionary<string>(0);
            var calendarCache = new Calendars.ProcessedCalendarCache(baseDate);
            var calendarVersions = new Drarotro.Helpers.AutoIncrementDictionary<(string, Calendars.ProcessedCalendar)>(0);
            var unifiedIds = new TypedIndexArray<int>[ordered.Length];
            var versionIds = new TypedIndexArray<int>[ordered.Length];
            for (int i = 0; i < ordered.Length; i++)
            {
                unifiedIds[i] = new TypedIndexArray<int>(ordered[i].Activities.Select(activity => activityIds.GetOrIncrement(activity.Code)).ToArray());
                foreach (Activity activity in ordered[i].Activities)
                    names.GetOrIncrement(activity.Name);
                versionIds[i] = new TypedIndexArray<int>(ordered[i].Calendars
                    .Select(calendar => calendarVersions.GetOrIncrement((calendar.Name, calendarCache.GetProcessedCalendar(calendar, domain)))).ToArray());
            }

            var snapshots = new global::Types.ScheduleSnapshot[ordered.Length];
            for (int i = 0; i < ordered.Length; i++)
            {
                var constraints = Enumerable.Repeat(ActivityConstraint.AsSoonAsPossible, activityIds.Count).ToArray();
                var actualStarts = Enumerable.Repeat(int.MaxValue, activityIds.Count).ToArray();
                var actualFinishes = Enumerable.Repeat(int.MaxValue, activityIds.Count).ToArray();
                var suspendResume = new Dictionary<int, (int, int)>();
                foreach (Activity activity in ordered[i].Activities)
                {
                    int id = unifiedIds[i].rawArrayUnsafe[activity.Id];
                    constraints[id] = activity.ActivityConstraint;
                    if (activity.ActualStart.IsSome)
                        actualStarts[id] = Calendars.dateTimeToMin(baseDate, activity.ActualStart.Value);
                    if (activity.ActualFinish.IsSome)
                        actualFinishes[id] = Calendars.dateTimeToMin(baseDate, activity.ActualFinish.Value);
                    if (activity.SuspendResume.IsSome)
                        suspendResume[id] = (Calendars.dateTimeToMin(baseDate, activity.SuspendResume.Value.Item1),
                            activity.SuspendResume.Value.Item2.IsSome ? Calendars.dateTimeToMin(baseDate, activity.SuspendResume.Value.Item2.Value) : int.MaxValue);
                }
                snapshots[i] = new global::Types.ScheduleSnapshot(i, ordered[i], unifiedIds[i], Calendars.dateTimeToMin(baseDate, ordered[i].ProjectInfo.DataDate), versionIds[i],
                    new TypedIndexArray<ActivityConstraint>(constraints), null, new TypedIndexArray<int>(actualStarts), new TypedIndexArray<int>(actualFinishes),
                    null, null, suspendResume, null, null);
            }

            var versions = calendarVersions.GetInvertedArray().rawArrayUnsafe;
            var schedule = new global::Types.UnifiedSchedule<Calendars.ProcessedCalendar>(baseDate,
                new global::Types.UnifiedScheduleNames(activityIds.GetInvertedArray(), names.GetInvertedArray()),
                new TypedIndexArray<Calendars.ProcessedCalendar>(versions.Select(version => version.Item2).ToArray()),
                new TypedIndexArray<global::Types.UnifiedCalendarVersion>(versions.Select((version, id) => new global::Types.UnifiedCalendarVersion(id, version.Item1, id)).ToArray()));
            return new DelayCalculation.LoadedDataset(watch.Elapsed, schedule, new TypedIndexArray<global::Types.ScheduleSnapshot>(snapshots),
                ordered.Select(s => global::Types.ProjectInfoSDA.ofProjectInfo(s.ProjectInfo)).ToArray());
        }

        /// <summary>The XER files the user picks (none when the picker is cancelled). Names WPF types: not run in tests.</summary>
        internal static string[] pickXerFiles(Unit unitVar)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "XER files (*.xer)|*.xer|All files (*.*)|*.*", Multiselect = true };
            return dialog.ShowDialog() == true ? dialog.FileNames : System.Array.Empty<string>();
        }

        /// <summary>The folder the user picks (none when the picker is cancelled). Names WPF types: not run in tests.</summary>
        internal static string[] pickXerFolder(Unit unitVar)
        {
            var dialog = new Microsoft.Win32.OpenFolderDialog();
            return dialog.ShowDialog() == true ? new[] { dialog.FolderName } : System.Array.Empty<string>();
        }
    }
}
