/*
 * Reads XER schedule exports. readXer loads the requested tables from the text file, XerTable cuts
 * tab-separated entries out of whichever record line is selected, and ParseProjectInfos and
 * parseScheduleInternal turn those rows into project summaries and full schedules.
 * parseScheduleInternal works in a fixed order because later stages look up the id maps of earlier
 * ones: calendars and WBS nodes before activities, and activities before relationships, code
 * assignments and resource counts. Along the way it adds feature counts to a RunningStatistics
 * object. It also records each schedule's calendar mode in a weak table, which
 * wasReadWithFullCalendarData reads. Calendar text is read by a small recursive-descent parser
 * over clndr_data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Drarotro
{
    public static partial class XerParser
    {
        /// <summary>An XER id: a plain integer, parsed as parseInt does.</summary>
        internal static int parseId(ReadOnlySpan<char> entry) => parseInt(entry);

        /// <summary>Compares fields 2 to 8 of the statistics; the caller has compared the first.</summary>
        internal static int compareStatsAfterFirstField(XerParser.AdvancedScheduleFeatureStats @this, XerParser.AdvancedScheduleFeatureStats obj, Unit unitVar)
        {
            // Fields are compared in a fixed order and the first nonzero result decides, so each
            // later field only breaks ties left by the ones before it.
            int order = @this.numExternalRelationships.CompareTo(obj.numExternalRelationships);
            if (order == 0) order = @this.numActivitiesWithExternalStartOrFinish.CompareTo(obj.numActivitiesWithExternalStartOrFinish);
            if (order == 0) order = @this.numSuspendedActivities.CompareTo(obj.numSuspendedActivities);
            if (order == 0) order = @this.usesNonstandardProgressedSchedulingMode.CompareTo(obj.usesNonstandardProgressedSchedulingMode);
            if (order == 0) order = @this.usesNonstandardStartToStartLagMode.CompareTo(obj.usesNonstandardStartToStartLagMode);
            if (order == 0) order = @this.usesNonstandardLagCalendarMode.CompareTo(obj.usesNonstandardLagCalendarMode);
            // usesExternalRelationships is the last tiebreaker; when every compared field is equal
            // the result is 0.
            return order != 0 ? order : @this.usesExternalRelationships.CompareTo(obj.usesExternalRelationships);
        }

        /// <summary>A positive prior result of the first field stands; otherwise fields 2 to 8 decide.</summary>
        internal static int compareStatsGivenFirstFieldOrder(XerParser.AdvancedScheduleFeatureStats @this, XerParser.AdvancedScheduleFeatureStats obj, int prior, Unit unitVar) =>
            prior > 0 ? prior : compareStatsAfterFirstField(@this, obj, null);

        /// <summary>Real exports are Windows-1252 text; Latin-1 stands in where code pages are missing.</summary>
        static readonly System.Text.Encoding windows1252 = System.Text.CodePagesEncodingProvider.Instance.GetEncoding(1252) ?? System.Text.Encoding.Latin1;

        /// <summary>
        /// One table of an XER file: its column indexes and its record lines (without the leading
        /// "%R" and TAB). Select makes a row current; the indexer then cuts entries out of it.
        /// </summary>
        internal sealed class XerTable
        {
            /// <summary>
            /// Maps a column name to its position in each record line, filled from the %F line; a
            /// name repeated there keeps its last position.
            /// </summary>
            internal readonly Dictionary<string, int> fields = new Dictionary<string, int>();
            /// <summary>
            /// Record lines in file order; the row number given to Select indexes this list.
            /// </summary>
            internal readonly List<string> rows = new List<string>();
            string line;
            /// <summary>
            /// Entry i starts at offsets[i], and offsets[i + 1] - 1 is its end, the tab or line
            /// end; the extra value line.Length + 1 keeps this true for the last entry.
            /// </summary>
            int[] offsets;
            /// <summary>
            /// Number of entries in the current line; before any Select it is 0, so the indexer
            /// returns empty for every column.
            /// </summary>
            int count;

            /// <summary>
            /// Scans the line once for tabs. For example, "a\tbc\t" gives starts 0, 2 and 5, count
            /// 3 and a final offset of 6, so its third entry is empty.
            /// </summary>
            internal void Select(int row)
            {
                // Each call replaces the current row; the indexer and Text read whichever row was
                // selected last.
                line = rows[row];
                var starts = new List<int> { 0 };
                for (int p = 0; p < line.Length; p++)
                    if (line[p] == '\t') starts.Add(p + 1);
                // Taken before the final offset is appended, so count is one more than the number
                // of tabs, which is the entry count.
                count = starts.Count;
                starts.Add(line.Length + 1);
                offsets = starts.ToArray();
            }

            /// <summary>An absent column, or an entry missing at the end of the line, reads as empty.</summary>
            internal ReadOnlySpan<char> this[string name] =>
                fields.TryGetValue(name, out int i) && i < count ? getRecordEntryUsingOffsetTable(offsets, line.AsSpan(), i) : ReadOnlySpan<char>.Empty;

            /// <summary>Selects each row in turn and yields the table at the rows where the test holds.</summary>
            internal IEnumerable<XerTable> RowsWhere(Func<XerTable, bool> test)
            {
                // Lazy, and it yields the same XerTable object each time: a yielded row is valid
                // only until the loop moves on or something else calls Select.
                for (int i = 0; i < rows.Count; i++)
                {
                    Select(i);
                    if (test(this)) yield return this;
                }
            }

            /// <summary>
            /// Copies the current entry into a string; an absent column gives an empty string.
            /// </summary>
            internal string Text(string name) => this[name].ToString();

            /// <summary>Fails on the first required column that a present table lacks ("x field missing from T fields line").</summary>
            internal void Require(string table, FSharpFunc<KeyValuePair<string, int>, bool> isMissing, params string[] names)
            {
                // A table the file never declared has no fields, so it passes every check and its
                // rows read as none at all.
                if (fields.Count == 0) return;
                // PROJECT has its own handler; every other table throws a plain Exception naming
                // the column and the table.
                FSharpFunc<KeyValuePair<string, int>, Unit> fail = table == "PROJECT" ? FailOnMissingProjectField.Instance
                    : FSharpFunc<KeyValuePair<string, int>, Unit>.FromConverter(kvp => throw new Exception(kvp.Key + " field missing from " + table + " fields line"));
                // Pairs each required name with its column index, or -1 when the column is absent,
                // keeps the pairs isMissing accepts, and runs the handler on them in order.
                SeqModule.Iterate(fail, SeqModule.Filter(isMissing, names.Select(n => new KeyValuePair<string, int>(n, fields.TryGetValue(n, out int i) ? i : -1))));
            }
        }

        /// <summary>Reads the named tables of an XER file (ERMHDR line; %T table, %F fields, %R records, %E end); others are skipped.</summary>
        static Dictionary<string, XerTable> readXer(string path, CancellationToken token, params string[] names)
        {
            // A missing path surfaces as FileNotFoundException, which both callers turn into their
            // FileNotFound error.
            if (!File.Exists(path)) throw new FileNotFoundException("XER file not found", path);
            // Every requested name gets a table up front, so callers can index tables[name] even
            // when the file lacks that table; such a table stays empty.
            var tables = names.ToDictionary(n => n, n => new XerTable());
            using var reader = new StreamReader(path, windows1252);
            // The first line must begin with ERMHDR; an empty file is rejected here as well.
            string line = reader.ReadLine();
            if (line == null || !line.StartsWith("ERMHDR")) throw new Exception("not an XER file: the ERMHDR line is missing");
            // The table being filled, or null inside a table that was not requested, so that
            // table's %F and %R lines are dropped.
            XerTable table = null;
            // Reading ends at the first %E line or at end of file, whichever comes first.
            while ((line = reader.ReadLine()) != null && !line.StartsWith("%E"))
            {
                // Cancellation is checked once per line, so a large file can be abandoned midway.
                token.ThrowIfCancellationRequested();
                // TryGetValue sets table to null for a name not requested, which switches
                // collection off until the next %T line.
                if (line.StartsWith("%T\t")) tables.TryGetValue(line.Substring(3).Trim(), out table);
                else if (table != null && line.StartsWith("%F\t"))
                {
                    // Position i among the %F columns matches entry i of each %R line, since both
                    // are counted after the three-character tag.
                    string[] columns = line.Substring(3).Split('\t');
                    for (int i = 0; i < columns.Length; i++) table.fields[columns[i].Trim()] = i;
                }
                else if (table != null && line.StartsWith("%R\t")) table.rows.Add(line.Substring(3));
            }
            return tables;
        }

        /// <summary>
        /// When parseOptionalBool yields no value, as for an absent column, the given absent
        /// default is returned.
        /// </summary>
        static bool flag(XerTable table, string name, bool absent) => UtilFs.ValueOption.getOrElse(absent, parseOptionalBool(table[name]));

        /// <summary>
        /// No value reads as 0.0; this is used for any numeric column that defaults to zero, not
        /// only hour counts.
        /// </summary>
        static double hours(XerTable table, string name) => UtilFs.ValueOption.getOrElse(0.0, parseOptionalDouble(table[name]));

        /// <summary>
        /// Throws when the date has no value, since .Value of an empty value option throws.
        /// </summary>
        static DateTime requiredDate(XerTable table, string name) => parseOptionalDateTime(table[name]).Value;

        static FSharpValueOption<int> optionalMinutes(XerTable table, string name)
        {
            FSharpValueOption<double> value = parseOptionalDouble(table[name]);
            // Converts hours to minutes through HoursToMinutes but keeps no value as no value,
            // unlike hours, which turns it into 0.
            return value.Tag == 0 ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(HoursToMinutes.Instance.Invoke(value.Item));
        }

        /// <summary>Lists the projects of an XER file: PROJECT rows, named after their root WBS node (proj_node_flag Y).</summary>
        [CompilationSourceName("parseProjectInfos")]
        public static FSharpResult<ProjectInfo[], ParseProjectInfosError> ParseProjectInfos(string path)
        {
            // Every exception, a missing file or anything else, comes back as an Error result
            // instead of being thrown to the caller.
            try
            {
                // Only the two tables needed for the summaries are read here.
                Dictionary<string, XerTable> tables = readXer(path, CancellationToken.None, "PROJECT", "PROJWBS");
                XerTable project = tables["PROJECT"], wbs = tables["PROJWBS"];
                // Missing PROJECT columns are reported before any row is read, through the PROJECT
                // handler.
                project.Require("PROJECT", IsMissingProjectField.Instance, "proj_id", "proj_short_name", "clndr_id", "plan_start_date", "plan_end_date", "scd_end_date", "last_recalc_date", "critical_path_type", "critical_drtn_hr_cnt");
                var rootNames = new Dictionary<int, string>();
                // Maps each project's XER id to its root WBS node's name; if a project has two
                // root rows, the later one wins.
                foreach (XerTable row in wbs.RowsWhere(row => flag(row, "proj_node_flag", false))) rootNames[parseId(row["proj_id"])] = row.Text("wbs_name");
                var infos = new List<ProjectInfo>();
                // Every PROJECT row is listed, whatever its project.
                foreach (XerTable row in project.RowsWhere(_ => true))
                {
                    int xerId = parseId(row["proj_id"]);
                    string shortName = row.Text("proj_short_name");
                    // Only CT_DrivPath means longest path; any other value, including empty, uses
                    // critical_drtn_hr_cnt in minutes as the float limit, which is 0 when that
                    // column has no value.
                    CriticalPathType criticalPathType = row.Text("critical_path_type") == "CT_DrivPath" ? CriticalPathType.LongestPath
                        : CriticalPathType.NewTotalFloatMinutesAtMost(HoursToMinutes.Instance.Invoke(hours(row, "critical_drtn_hr_cnt")));
                    // A project without a root WBS row is named by its short name; the path is
                    // made absolute because reading the schedule later opens ContainingFile. A
                    // missing last_recalc_date or plan_start_date throws here, which becomes an
                    // Unknown error.
                    infos.Add(new ProjectInfo(xerId, Path.GetFullPath(path), shortName, rootNames.TryGetValue(xerId, out string name) ? name : shortName,
                        requiredDate(row, "last_recalc_date"), requiredDate(row, "plan_start_date"), parseOptionalDateTime(row["scd_end_date"]),
                        parseOptionalDateTime(row["plan_end_date"]), parseOptionalId(row["clndr_id"]), criticalPathType));
                }
                return FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewOk(infos.ToArray());
            }
            catch (FileNotFoundException e)
            {
                return FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewError(ParseProjectInfosError.NewFileNotFound(e));
            }
            catch (Exception e)
            {
                return FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewError(ParseProjectInfosError.NewUnknown(e));
            }
        }

        /// <summary>A node of clndr_data: "(0||name(attribute|value|...)(children))".</summary>
        internal sealed class CalendarNode
        {
            /// <summary>
            /// The text after the header's last '|'; for example, the header "0||DaysOfWeek" gives
            /// DaysOfWeek.
            /// </summary>
            internal string name;
            /// <summary>
            /// The text inside the node's first parentheses, split on '|' and read by the indexer
            /// as key, value pairs.
            /// </summary>
            internal string[] attributes;
            internal readonly List<CalendarNode> children = new List<CalendarNode>();

            internal string this[string key]
            {
                get
                {
                    // Walks the pairs from the start, and the first matching key wins; for
                    // example, {"s","08:00","f","16:00"} gives this["f"] = "16:00". A trailing
                    // unpaired item is never read.
                    for (int i = 0; i + 1 < attributes.Length; i += 2)
                        if (attributes[i].Trim() == key) return attributes[i + 1].Trim();
                    throw new FormatException(key + " missing from clndr_data node " + name);
                }
            }
        }

        /// <summary>Skips blanks (and the DEL characters some exports put in clndr_data) and returns the next character.</summary>
        static char peek(string s, ref int p)
        {
            while (p < s.Length && (char.IsWhiteSpace(s[p]) || s[p] == '\x7f')) p++;
            // Throws instead of returning a marker character, so any caller that runs past the end
            // of the text gets a FormatException.
            return p < s.Length ? s[p] : throw new FormatException("clndr_data ends early");
        }

        static void expect(string s, ref int p, char c)
        {
            // Consumes exactly one expected character after skipping blanks; p then points just
            // past it.
            if (peek(s, ref p) != c) throw new FormatException("'" + c + "' expected at " + p + " in clndr_data");
            p++;
        }

        static CalendarNode parseCalendarNode(string s, ref int p)
        {
            // Grammar: '(' header '(' attributes ')' '(' children ')' ')'. For example,
            // "(0||7()())" gives node 7 with attributes [""] and no children, and p ends past the
            // last ')'.
            expect(s, ref p, '(');
            // The attributes close at the first ')' after the header's '(', so neither the header
            // nor the attributes may contain parentheses; if either bracket is missing, close is
            // -1 and the node is rejected.
            int open = s.IndexOf('(', p), close = open < 0 ? -1 : s.IndexOf(')', open);
            if (close < 0) throw new FormatException("bad clndr_data node at " + p);
            string header = s.Substring(p, open - p);
            var node = new CalendarNode { name = header.Substring(header.LastIndexOf('|') + 1).Trim(), attributes = s.Substring(open + 1, close - open - 1).Split('|') };
            p = close + 1;
            // Opens the child list; each loop step parses one nested node, starting at the next
            // non-blank '(', until a ')' is seen.
            expect(s, ref p, '(');
            while (peek(s, ref p) != ')') node.children.Add(parseCalendarNode(s, ref p));
            // Steps over the ')' that ended the child list; the node's own ')' must follow.
            p++;
            expect(s, ref p, ')');
            return node;
        }

        /// <summary>"hh:mm" as minutes from midnight.</summary>
        static int clockMinutes(string hhmm)
        {
            // For example, "08:30" gives 8 * 60 + 30 = 510; a text without ':' or with a
            // non-integer part throws, which the caller reports as bad calendar data.
            string[] parts = hhmm.Split(':');
            return int.Parse(parts[0], CultureInfo.InvariantCulture) * 60 + int.Parse(parts[1], CultureInfo.InvariantCulture);
        }

        /// <summary>Shifts s..f in start order; a finish at 00:00 is midnight at the end of the day (1440).</summary>
        static WorkShift[] shiftsOf(CalendarNode node) => node.children
            .Select(shift => new WorkShift(clockMinutes(shift["s"]), clockMinutes(shift["f"]) switch { 0 => 1440, int finish => finish }))
            .OrderBy(w => w.StartMinute).ToArray();

        /// <summary>
        /// The calendar's own week, indexed by DayOfWeek (clndr_data days 1 = Sunday .. 7 = Saturday; a
        /// day not listed stays null, to be inherited), and its own exceptions (days from 1899-12-30).
        /// </summary>
        static (WorkShift[][], List<CalendarException>) parseCalendarData(string data)
        {
            // Seven slots, all null until a DaysOfWeek entry fills one.
            var days = new WorkShift[7][];
            var exceptions = new List<CalendarException>();
            // Blank clndr_data gives an all-null week, so every day of such a calendar must come
            // from a base calendar.
            if (data.Trim().Length == 0) return (days, exceptions);
            int p = 0;
            // Only the root's grandchildren are read, under sections named DaysOfWeek or
            // Exceptions; other sections are ignored. A day node named 2 fills days[1], which is
            // DayOfWeek.Monday.
            foreach (CalendarNode section in parseCalendarNode(data, ref p).children)
                foreach (CalendarNode node in section.children)
                    if (section.name == "DaysOfWeek") days[int.Parse(node.name, CultureInfo.InvariantCulture) - 1] = shiftsOf(node);
                    else if (section.name == "Exceptions")
                        exceptions.Add(new CalendarException(exceptionDayBaseDate.AddDays(int.Parse(node["d"], CultureInfo.InvariantCulture)), shiftsOf(node), false));
            return (days, exceptions);
        }

        /// <summary>
        /// An unknown or empty task_type throws out of parseScheduleInternal and ends the read.
        /// </summary>
        static ActivityType activityType(string code) => code switch
        {
            "TT_Task" => ActivityType.TaskDependent,
            "TT_Mile" => ActivityType.StartMilestone,
            "TT_FinMile" => ActivityType.FinishMilestone,
            "TT_LOE" => ActivityType.LevelOfEffort,
            "TT_WBS" => ActivityType.WBSSummary,
            "TT_Rsrc" => ActivityType.ResourceDependent,
            _ => throw new Exception("unknown task_type " + code)
        };

        /// <summary>
        /// Every caller passes CS_MSOA or CS_MEOA, so anything but CS_MSOA means finish on or
        /// after.
        /// </summary>
        static EarlyDateConstraint earlyDate(string code, DateTime date) =>
            code == "CS_MSOA" ? EarlyDateConstraint.NewStartOnOrAfter(date) : EarlyDateConstraint.NewFinishOnOrAfter(date);

        /// <summary>
        /// Every caller passes CS_MSOB or CS_MEOB, so anything but CS_MSOB means finish on or
        /// before.
        /// </summary>
        static LateDateConstraint lateDate(string code, DateTime date) =>
            code == "CS_MSOB" ? LateDateConstraint.NewStartOnOrBefore(date) : LateDateConstraint.NewFinishOnOrBefore(date);

        /// <summary>
        /// cstr_type with cstr_date; an on-or-after primary takes an on-or-before cstr_type2 as its
        /// optional late part and the other way round. Other secondaries are not modelled.
        /// </summary>
        static ActivityConstraint activityConstraint(XerTable task)
        {
            // Both codes are read up front; cstr_type2 matters only for the on-or-after and
            // on-or-before cases.
            string code = task.Text("cstr_type"), code2 = task.Text("cstr_type2");
            // Deferred, so cstr_date is required, and may throw, only for constraints that carry a
            // date.
            Func<DateTime> date = () => requiredDate(task, "cstr_date");
            switch (code)
            {
                // An empty cstr_type means as soon as possible, and no date is read.
                case "": return ActivityConstraint.AsSoonAsPossible;
                case "CS_ALAP": return ActivityConstraint.AsLateAsPossible;
                case "CS_MSO": return ActivityConstraint.NewStartOn(date());
                case "CS_MEO": return ActivityConstraint.NewFinishOn(date());
                case "CS_MANDSTART": return ActivityConstraint.NewMandatoryStart(date());
                case "CS_MANDFIN": return ActivityConstraint.NewMandatoryFinish(date());
                case "CS_MSOA":
                case "CS_MEOA":
                    // For example, CS_MSOA with CS_MEOB gives start on or after cstr_date plus
                    // finish on or before cstr_date2, while a cstr_type2 of CS_MEOA here is
                    // dropped.
                    return ActivityConstraint.NewEarlyDate((earlyDate(code, date()), code2 is "CS_MSOB" or "CS_MEOB"
                        ? FSharpValueOption<LateDateConstraint>.NewValueSome(lateDate(code2, requiredDate(task, "cstr_date2"))) : FSharpValueOption<LateDateConstraint>.ValueNone));
                case "CS_MSOB":
                case "CS_MEOB":
                    return ActivityConstraint.NewLateDate((lateDate(code, date()), code2 is "CS_MSOA" or "CS_MEOA"
                        ? FSharpValueOption<EarlyDateConstraint>.NewValueSome(earlyDate(code2, requiredDate(task, "cstr_date2"))) : FSharpValueOption<EarlyDateConstraint>.ValueNone));
                // An unrecognised code ends the read, like an unknown task_type.
                default: throw new Exception("unknown cstr_type " + code);
            }
        }

        /// <summary>
        /// Uses the second column only when the first has no value; for example, with
        /// act_start_date empty, early_start_date is used.
        /// </summary>
        static FSharpValueOption<DateTime> firstDate(XerTable table, string name, string otherwise)
        {
            FSharpValueOption<DateTime> date = parseOptionalDateTime(table[name]);
            return date.Tag != 0 ? date : parseOptionalDateTime(table[otherwise]);
        }

        /// <summary>
        /// Reads one project of ProjectInfo.ContainingFile. Activities, calendars, WBS nodes and
        /// activity codes get dense ids 0..n-1 in file order and keep their XER ids; links to
        /// activities outside the project are only counted, per activity, in
        /// ActivitiesWithExternalPredecessors / ActivitiesWithExternalSuccessors.
        /// </summary>
        internal static Schedule parseScheduleInternal(CancellationToken token, XerParser.RunningStatistics running, XerParser.Options options, ProjectInfo projectInfo)
        {
            Dictionary<string, XerTable> tables;
            try
            {
                // Only readXer's FileNotFoundException is wrapped; a bad header, a cancellation or
                // any other exception propagates unchanged.
                tables = readXer(projectInfo.ContainingFile, token, "PROJECT", "CALENDAR", "PROJWBS", "TASK", "TASKPRED", "ACTVTYPE", "ACTVCODE", "TASKACTV", "TASKRSRC");
            }
            catch (FileNotFoundException e)
            {
                throw new ParseScheduleErrorException(ParseScheduleError.NewFileNotFound(e));
            }
            int projectXerId = projectInfo.XerId;
            // A row of this project; with global = true also a row of no project (global calendars and codes).
            bool ours(XerTable table, bool global)
            {
                // A row with no proj_id value counts only when global is true, so ours(row, true)
                // takes global calendars and codes and ours(row, false) skips them.
                FSharpValueOption<int> id = parseOptionalId(table["proj_id"]);
                return id.Tag == 0 ? global : id.Item == projectXerId;
            }

            // Scheduling options (absent flags take P6's defaults).
            XerTable project = tables["PROJECT"];
            project.Require("PROJECT", IsMissingProjectField.Instance, "proj_id", "sched_outer_depend_type", "sched_lag_early_start_flag", "sched_retained_logic", "sched_progress_override", "sched_use_expect_end_flag", "sched_calendar_on_relationship_lag");
            // Any stops at the first match, which stays selected.
            if (!project.RowsWhere(row => parseId(row["proj_id"]) == projectXerId).Any()) throw new Exception("project " + projectXerId + " is not in the file");
            // The reads below use the project row left selected by the search above. For example,
            // an absent sched_retained_logic counts as true, giving RetainedLogic whatever
            // sched_progress_override says, and an unknown lag calendar value throws.
            var schedulingOptions = new SchedulingOptions(
                project.Text("sched_outer_depend_type") == "SD_None",
                flag(project, "sched_use_expect_end_flag", false),
                flag(project, "sched_retained_logic", true) ? ProgressedSchedulingMode.RetainedLogic
                    : flag(project, "sched_progress_override", false) ? ProgressedSchedulingMode.ProgressOverride : ProgressedSchedulingMode.ActualDates,
                flag(project, "sched_lag_early_start_flag", true) ? StartToStartLagMode.EarlyStart : StartToStartLagMode.ActualStart,
                project.Text("sched_calendar_on_relationship_lag") switch
                {
                    "" or "rcal_Predecessor" => LagCalendarMode.PredActivity,
                    "rcal_Successor" => LagCalendarMode.SuccActivity,
                    "rcal_24Hour" => LagCalendarMode.TwentyFourHour,
                    "rcal_ProjDefault" => LagCalendarMode.ProjectDefault,
                    string other => throw new Exception("unknown sched_calendar_on_relationship_lag " + other)
                });
            // These four are assigned, not added to, so they reflect the most recently read
            // project, while the counters below accumulate.
            running.usesNonstandardProgressedSchedulingMode = schedulingOptions.ProgressedSchedulingMode != ProgressedSchedulingMode.RetainedLogic;
            running.usesNonstandardStartToStartLagMode = schedulingOptions.StartToStartLagMode != StartToStartLagMode.EarlyStart;
            running.usesNonstandardLagCalendarMode = schedulingOptions.LagCalendarMode != LagCalendarMode.PredActivity;
            running.usesExternalRelationships = !schedulingOptions.IgnoreExternalRelationships;

            // Calendars: the global ones and this project's. A day missing from clndr_data comes from
            // the base calendars in turn, and (full mode) their exceptions come along, marked inherited.
            // Basic mode leaves out exceptions; with no calendar data StandardShifts is empty.
            XerTable calendarTable = tables["CALENDAR"];
            calendarTable.Require("CALENDAR", IsMissingCalendarField.Instance, "clndr_id", "clndr_name", "proj_id", "base_clndr_id", "clndr_type", "day_hr_cnt", "week_hr_cnt", "month_hr_cnt", "year_hr_cnt", "clndr_data");
            // baseId and the loop below use a dense id from calendarIds as an index into ownData,
            // so both are filled together, one row at a time.
            var calendarIds = new Helpers.AutoIncrementDictionary<int>(0);
            // Each calendar as written in the file, before inheritance: its week with null days,
            // and only its own exceptions.
            var ownData = new List<(int xerId, FSharpValueOption<int> baseXerId, CalendarType type, string name, TimeConversionFactors factors, WorkShift[][] days, List<CalendarException> exceptions)>();
            foreach (XerTable row in calendarTable.RowsWhere(row => ours(row, true)))
            {
                string name = row.Text("clndr_name");
                (WorkShift[][] days, List<CalendarException> exceptions) data;
                try
                {
                    // In NoCalendarData mode, clndr_data is not parsed at all and the week stays
                    // all null.
                    data = options.CalendarMode.IsNoCalendarData ? (new WorkShift[7][], new List<CalendarException>()) : parseCalendarData(row.Text("clndr_data"));
                }
                catch (Exception e)
                {
                    // Any parse error, including a bad hh:mm, is reported with the calendar's
                    // name.
                    throw new ParseScheduleErrorException(ParseScheduleError.NewBadCalendarData(name, e));
                }
                CalendarType type = row.Text("clndr_type") switch
                {
                    "CA_Base" => CalendarType.Base,
                    "CA_Project" => CalendarType.Project,
                    "CA_Rsrc" => CalendarType.Resource,
                    string other => throw new Exception("unknown clndr_type " + other)
                };
                calendarIds.GetOrIncrement(parseId(row["clndr_id"]));
                ownData.Add((parseId(row["clndr_id"]), parseOptionalId(row["base_clndr_id"]), type, name,
                    new TimeConversionFactors(hours(row, "day_hr_cnt"), hours(row, "week_hr_cnt"), hours(row, "month_hr_cnt"), hours(row, "year_hr_cnt")), data.days, data.exceptions));
            }
            // Turns a calendar's base XER id into a dense id; no base, or a base that is not among
            // the calendars read, gives no value and ends the chain.
            FSharpValueOption<int> baseId(int id) => ownData[id].baseXerId.Tag == 0 ? ownData[id].baseXerId : calendarIds.TryGet(ownData[id].baseXerId.Item);
            var calendars = new Calendar[ownData.Count];
            for (int id = 0; id < calendars.Length; id++)
            {
                var own = ownData[id];
                // The calendar followed by its bases, nearest first; for example, calendar 2 based
                // on 0, which has no base, gives the chain 2, 0.
                var chain = new List<int> { id };
                FSharpFunc<int, Unit> addBase = new AddBaseCalendarId(chain);
                // The walk stops at a calendar with no base here, or at one whose base is already
                // in chain.
                for (FSharpValueOption<int> baseCalendarId = baseId(id); baseCalendarId.Tag != 0 && !chain.Contains(baseCalendarId.Item); baseCalendarId = baseId(baseCalendarId.Item)) addBase.Invoke(baseCalendarId.Item);
                // Left empty in NoCalendarData mode, so such calendars carry no days.
                WorkShift[][] days = System.Array.Empty<WorkShift[]>();
                var exceptions = new List<CalendarException>();
                if (!options.CalendarMode.IsNoCalendarData)
                {
                    // Each weekday takes the first non-null entry along the chain, so a calendar's
                    // own day overrides its bases; for example, a calendar that lists only Monday
                    // takes the other six days from its base.
                    days = Enumerable.Range(0, 7).Select(d => chain.Select(c => ownData[c].days[d]).FirstOrDefault(s => s != null)).ToArray();
                    // A weekday left null across the whole chain is reported as bad calendar data,
                    // naming the first such day.
                    if (ArrayModule.Exists(IsMissingWorkShifts.Instance, days))
                        throw new ParseScheduleErrorException(ParseScheduleError.NewBadCalendarData(own.name, new Exception("no work shifts for " + (DayOfWeek)System.Array.FindIndex(days, d => d == null))));
                }
                if (options.CalendarMode.IsFullCalendarData)
                {
                    // A date already taken keeps the earlier entry; the calendar's own exceptions
                    // come first, so they override its bases, and nearer bases override farther
                    // ones.
                    var dates = new HashSet<DateTime>();
                    foreach (int c in chain)
                        foreach (CalendarException e in ownData[c].exceptions)
                            if (dates.Add(e.Date)) exceptions.Add(c == id ? e : new CalendarException(e.Date, e.Shifts, true));
                }
                // Exceptions are stored sorted by date; the calendar keeps its dense id, its XER
                // id and its dense base id.
                calendars[id] = new Calendar(id, own.xerId, baseId(id), own.type, own.name, days, ArrayModule.SortBy(CalendarExceptionDate.Instance, exceptions.ToArray()), own.factors);
            }

            // WBS nodes of the project; the root (proj_node_flag Y) has no parent inside it.
            XerTable wbs = tables["PROJWBS"];
            wbs.Require("PROJWBS", IsMissingWbsField.Instance, "wbs_id", "proj_id", "parent_wbs_id", "seq_num", "proj_node_flag", "wbs_short_name", "wbs_name");
            var wbsIds = new Helpers.AutoIncrementDictionary<int>(0);
            // This first pass gives every WBS row of the project a dense id, so the second pass
            // can resolve a parent listed after its child.
            foreach (XerTable row in wbs.RowsWhere(row => ours(row, false))) wbsIds.GetOrIncrement(parseId(row["wbs_id"]));
            var wbsNodes = new List<WbsNode>();
            // Stays -1 when no row is flagged as root; if several are flagged, the last one wins.
            int wbsRootNodeId = -1;
            foreach (XerTable row in wbs.RowsWhere(row => ours(row, false)))
            {
                FSharpValueOption<int> parent = parseOptionalId(row["parent_wbs_id"]);
                if (flag(row, "proj_node_flag", false)) wbsRootNodeId = wbsNodes.Count;
                // An absent parent, or one that is not among this project's nodes, gives no
                // parent; an empty seq_num gives 0.
                wbsNodes.Add(new WbsNode(wbsNodes.Count, parseId(row["wbs_id"]), parent.Tag == 0 ? parent : wbsIds.TryGet(parent.Item), row.Text("wbs_short_name"), row.Text("wbs_name"),
                    UtilFs.ValueOption.getOrElse(0, parseOptionalInt(row["seq_num"]))));
            }

            // Activities, with their calculated fields when asked.
            XerTable task = tables["TASK"];
            task.Require("TASK", IsMissingTaskField.Instance, "task_id", "proj_id", "wbs_id", "clndr_id", "task_code", "task_name", "task_type", "complete_pct_type", "phys_complete_pct", "remain_drtn_hr_cnt", "target_drtn_hr_cnt", "cstr_type", "cstr_date", "act_start_date", "act_end_date", "target_start_date", "target_end_date");
            var activityIds = new Helpers.AutoIncrementDictionary<int>(0);
            var activities = new List<Activity>();
            var calculatedFields = new List<ActivityCalculatedFields>();
            // Maps a task's XER calendar id to its dense id, so calendars must be read before
            // activities.
            FSharpFunc<int, int> calendarId = new CalendarIdLookup(calendarIds);
            foreach (XerTable row in task.RowsWhere(row => ours(row, false)))
            {
                token.ThrowIfCancellationRequested();
                int xerId = parseId(row["task_id"]);
                // Both this call and activityConstraint throw on an unknown code, ending the whole
                // read.
                ActivityType type = activityType(row.Text("task_type"));
                ActivityConstraint constraint = activityConstraint(row);
                FSharpValueOption<DateTime> expected = parseOptionalDateTime(row["expect_end_date"]), externalStart = parseOptionalDateTime(row["external_early_start_date"]),
                    externalFinish = parseOptionalDateTime(row["external_late_end_date"]), suspend = parseOptionalDateTime(row["suspend_date"]);
                // Counters are added to, never reset here, so running totals cover every schedule
                // read with the same object.
                if (type == ActivityType.ResourceDependent) running.numResourceDependentActivities++;
                if (type == ActivityType.WBSSummary) running.numWbsSummaryActivities++;
                if (type == ActivityType.LevelOfEffort) running.numLoeActivities++;
                if (constraint.Tag == 7) running.numAlapActivities++;
                if (expected.Tag != 0) running.numActivitiesWithExpectedFinish++;
                if (externalStart.Tag != 0 || externalFinish.Tag != 0) running.numActivitiesWithExternalStartOrFinish++;
                if (suspend.Tag != 0) running.numSuspendedActivities++;
                PercentCompleteType percentCompleteType = row.Text("complete_pct_type") switch
                {
                    "" or "CP_Drtn" => PercentCompleteType.Duration,
                    "CP_Phys" => PercentCompleteType.Physical,
                    "CP_Units" => PercentCompleteType.Units,
                    string other => throw new Exception("unknown complete_pct_type " + other)
                };
                // The dense id comes from GetOrIncrement as each row is added, in file order.
                // Durations go through DurationHoursToMinutes, and phys_complete_pct goes through
                // hours only to parse a number with 0 as the default.
                activities.Add(new Activity(activityIds.GetOrIncrement(xerId), xerId, calendarId.Invoke(parseId(row["clndr_id"])), wbsIds[parseId(row["wbs_id"])], row.Text("task_code"), row.Text("task_name"),
                    type, constraint, percentCompleteType, DurationHoursToMinutes.Instance.Invoke(hours(row, "remain_drtn_hr_cnt")), DurationHoursToMinutes.Instance.Invoke(hours(row, "target_drtn_hr_cnt")),
                    hours(row, "phys_complete_pct"), parseOptionalDateTime(row["target_start_date"]), parseOptionalDateTime(row["target_end_date"]), parseOptionalDateTime(row["act_start_date"]),
                    parseOptionalDateTime(row["act_end_date"]), expected, externalStart, externalFinish,
                    suspend.Tag == 0 ? FSharpValueOption<(DateTime, FSharpValueOption<DateTime>)>.ValueNone
                        : FSharpValueOption<(DateTime, FSharpValueOption<DateTime>)>.NewValueSome((suspend.Item, parseOptionalDateTime(row["resume_date"])))));
                // Only when asked; otherwise calculatedFields stays empty instead of holding one
                // entry per activity.
                if (options.ParseActivityCalculatedFields)
                    calculatedFields.Add(new ActivityCalculatedFields(parseOptionalDateTime(row["restart_date"]), parseOptionalDateTime(row["reend_date"]),
                        firstDate(row, "act_start_date", "early_start_date"), firstDate(row, "act_end_date", "early_end_date"),
                        optionalMinutes(row, "free_float_hr_cnt"), optionalMinutes(row, "total_float_hr_cnt"), parseOptionalBool(row["driving_path_flag"])));
            }
            int numActivities = activities.Count;

            // Relationships inside the project; a link with one end outside it is only counted.
            XerTable links = tables["TASKPRED"];
            links.Require("TASKPRED", IsMissingRelationshipField.Instance, "task_id", "pred_task_id", "pred_type", "lag_hr_cnt");
            // One list per activity, indexed by dense id; each internal link is added both to its
            // successor's predecessors and to its predecessor's successors.
            var predecessors = Enumerable.Range(0, numActivities).Select(_ => new List<Relationship>()).ToArray();
            var successors = Enumerable.Range(0, numActivities).Select(_ => new List<Relationship>()).ToArray();
            var externalPredecessors = new Dictionary<int, int>();
            var externalSuccessors = new Dictionary<int, int>();
            int numRelationships = 0;
            // All TASKPRED rows are scanned, since a link belongs to this project only through its
            // activities.
            foreach (XerTable row in links.RowsWhere(_ => true))
            {
                token.ThrowIfCancellationRequested();
                // An activity not read above, that is one outside this project, gives no value.
                FSharpValueOption<int> successor = activityIds.TryGet(parseId(row["task_id"])), predecessor = activityIds.TryGet(parseId(row["pred_task_id"]));
                if (successor.Tag != 0 && predecessor.Tag != 0)
                {
                    RelationshipType type = row.Text("pred_type") switch
                    {
                        "PR_FS" => RelationshipType.FS,
                        "PR_SS" => RelationshipType.SS,
                        "PR_FF" => RelationshipType.FF,
                        "PR_SF" => RelationshipType.SF,
                        string other => throw new Exception("unknown pred_type " + other)
                    };
                    // Lag hours become minutes through LagHoursToMinutes; a lag_hr_cnt with no
                    // value counts as 0 hours.
                    var link = new Relationship(predecessor.Item, successor.Item, type, LagHoursToMinutes.Instance.Invoke(hours(row, "lag_hr_cnt")));
                    predecessors[successor.Item].Add(link);
                    successors[predecessor.Item].Add(link);
                    numRelationships++;
                }
                else if (successor.Tag != 0 || predecessor.Tag != 0)
                {
                    // A link with one end here is counted once, against its inside end; for
                    // example, an outside predecessor of activity 4 adds 1 to
                    // externalPredecessors[4]. Links with neither end here are skipped.
                    running.numExternalRelationships++;
                    if (successor.Tag != 0) externalPredecessors[successor.Item] = externalPredecessors.GetValueOrDefault(successor.Item) + 1;
                    else externalSuccessors[predecessor.Item] = externalSuccessors.GetValueOrDefault(predecessor.Item) + 1;
                }
            }

            // Activity codes (global and this project's) with their values, and per activity the value
            // id of each code (-1 when unassigned).
            XerTable codeTypes = tables["ACTVTYPE"], codeValues = tables["ACTVCODE"], codeAssignments = tables["TASKACTV"];
            codeTypes.Require("ACTVTYPE", IsMissingActivityCodeField.Instance, "actv_code_type_id", "proj_id", "seq_num", "actv_code_type");
            codeValues.Require("ACTVCODE", IsMissingActivityCodeField.Instance, "actv_code_id", "parent_actv_code_id", "actv_code_type_id", "actv_code_name", "short_name", "seq_num", "color");
            codeAssignments.Require("TASKACTV", IsMissingActivityCodeField.Instance, "task_id", "actv_code_id");
            // Dense ids for code types, global ones included, in row order; codes holds each type
            // at the matching position.
            var codeIds = new Helpers.AutoIncrementDictionary<int>(0);
            var codes = new List<(int seqNum, string name, List<ActivityCodeValue> values)>();
            foreach (XerTable row in codeTypes.RowsWhere(row => ours(row, true)))
            {
                codeIds.GetOrIncrement(parseId(row["actv_code_type_id"]));
                codes.Add((UtilFs.ValueOption.getOrElse(0, parseOptionalInt(row["seq_num"])), row.Text("actv_code_type"), new List<ActivityCodeValue>()));
            }
            // Maps a value's XER id to its code's dense id and its index among that code's values;
            // values of codes not read are left out.
            var valueIds = new Dictionary<int, (int code, int value)>();
            var valueCounts = new int[codes.Count];
            // This first pass numbers the values of each code, so the second pass can link a value
            // to a parent listed after it; for example, two values of code 0 and then one of code
            // 1 get (0,0), (0,1) and (1,0).
            foreach (XerTable row in codeValues.RowsWhere(row => codeIds.TryGet(parseId(row["actv_code_type_id"])).Tag != 0))
            {
                int code = codeIds[parseId(row["actv_code_type_id"])];
                valueIds[parseId(row["actv_code_id"])] = (code, valueCounts[code]++);
            }
            // Runs over the same rows in the same order, so each value is appended at the index
            // that the first pass gave it.
            foreach (XerTable row in codeValues.RowsWhere(row => valueIds.ContainsKey(parseId(row["actv_code_id"]))))
            {
                (int code, int value) = valueIds[parseId(row["actv_code_id"])];
                FSharpValueOption<int> parent = parseOptionalId(row["parent_actv_code_id"]);
                // A parent counts only if it is a value of the same code; otherwise the value has
                // no parent.
                codes[code].values.Add(new ActivityCodeValue(value, parent.Tag != 0 && valueIds.TryGetValue(parent.Item, out var p) && p.code == code ? FSharpValueOption<int>.NewValueSome(p.value) : FSharpValueOption<int>.ValueNone,
                    row.Text("actv_code_name"), row.Text("short_name"), UtilFs.ValueOption.getOrElse(0, parseOptionalInt(row["seq_num"])), UtilFs.ValueOption.getOrElse(0, parseOptionalInt(row["color"]))));
            }
            // One slot per code for each activity, with -1 meaning unassigned; a later assignment
            // of the same code replaces an earlier one.
            int[][] assignments = Enumerable.Range(0, numActivities).Select(_ => Enumerable.Repeat(-1, codes.Count).ToArray()).ToArray();
            foreach (XerTable row in codeAssignments.RowsWhere(_ => true))
            {
                FSharpValueOption<int> activity = activityIds.TryGet(parseId(row["task_id"]));
                if (activity.Tag != 0 && valueIds.TryGetValue(parseId(row["actv_code_id"]), out var v)) assignments[activity.Item][v.code] = v.value;
            }

            // Resource assignments per activity, when asked.
            var resourceCounts = new int[options.ParseActivityAssignedResourceCounts ? numActivities : 0];
            // When not asked, the array stays empty and TASKRSRC is not checked.
            if (options.ParseActivityAssignedResourceCounts)
            {
                XerTable resources = tables["TASKRSRC"];
                resources.Require("TASKRSRC", IsMissingResourceAssignmentField.Instance, "task_id");
                // Adds one per TASKRSRC row of this project's activities; rows for other tasks are
                // skipped.
                foreach (XerTable row in resources.RowsWhere(row => activityIds.TryGet(parseId(row["task_id"])).Tag != 0)) resourceCounts[activityIds[parseId(row["task_id"])]]++;
            }

            // The predecessor and successor lists become arrays, and the external counts keep
            // dense activity ids as keys.
            var parsed = new Schedule(projectInfo, new ScheduleStatistics(numActivities, numRelationships), new TypedIndexArray<Activity>(activities.ToArray()),
                new TypedIndexArray<ActivityCalculatedFields>(calculatedFields.ToArray()), new TypedIndexArray<int>(resourceCounts),
                new TypedIndexArray<Relationship[]>(predecessors.Select(l => l.ToArray()).ToArray()), new TypedIndexArray<Relationship[]>(successors.Select(l => l.ToArray()).ToArray()),
                externalPredecessors, externalSuccessors, new TypedIndexArray<Calendar>(calendars), new TypedIndexArray<WbsNode>(wbsNodes.ToArray()), wbsRootNodeId,
                new TypedIndexArray<ActivityCode>(codes.Select((c, id) => new ActivityCode(id, c.seqNum, c.name, new TypedIndexArray<ActivityCodeValue>(c.values.ToArray()))).ToArray()),
                new TypedIndexArray<TypedIndexArray<int>>(assignments.Select(a => new TypedIndexArray<int>(a)).ToArray()), schedulingOptions);
            // Recorded against the schedule object so that wasReadWithFullCalendarData can answer
            // later; AddOrUpdate replaces any earlier entry for the same object.
            calendarModes.AddOrUpdate(parsed, options.CalendarMode);
            return parsed;
        }

        /// <summary>The calendar mode each schedule was read in (Basic and Full look alike when a file has no exceptions).</summary>
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Schedule, CalendarMode> calendarModes = new System.Runtime.CompilerServices.ConditionalWeakTable<Schedule, CalendarMode>();

        /// <summary>Whether this parser read the schedule with full calendar data, exceptions included, as a calculation needs.</summary>
        internal static bool wasReadWithFullCalendarData(Schedule schedule) => calendarModes.TryGetValue(schedule, out CalendarMode mode) && mode.IsFullCalendarData;
    }
}
