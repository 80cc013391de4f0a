// Module Types: the application context and database metadata, Cancellable, and the schedule records (ProjectInfoSDA, unified schedule, snapshots, calendar and activity views, progress events).
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using Microsoft.Data.Sqlite;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

/// <summary>
/// F# module `Types` (top level, no namespace: callers write global::Types.X). Records compare as
/// the F# compiler would make them compare, except where a comment says a record keeps reference
/// equality.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Types
{
    /// <summary>The F# compiler's hash step: acc is the hash of the fields after this one.</summary>
    internal static int combineHash(int acc, int fieldHash) =>
        -1640531527 + (fieldHash + ((acc << 6) + (acc >> 2)));

    /// <summary>
    /// The ADO.NET connection strings of the two SQLite files: `sda` (settings, stored datasets) and
    /// `cache` (cached simulations). Database.getConnectionStrings makes them.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ConnectionStrings : IEquatable<ConnectionStrings>, IStructuralEquatable
    {
        internal readonly string _sda;
        internal readonly string _cache;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string sda => _sda;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string cache => _cache;

        public ConnectionStrings(string sda, string cache)
        {
            _sda = sda;
            _cache = cache;
        }

        public override string ToString() => $"{{ sda = {_sda}\n  cache = {_cache} }}";

        public bool Equals(ConnectionStrings obj) =>
            obj != null && string.Equals(_sda, obj._sda) && string.Equals(_cache, obj._cache);

        public override bool Equals(object obj) => obj is ConnectionStrings other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public int GetHashCode(IEqualityComparer comp) =>
            combineHash(combineHash(0, _cache?.GetHashCode() ?? 0), _sda?.GetHashCode() ?? 0);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Where local state lives (Program.run builds it once): the two connection strings, the folder of
    /// saved parsed schedules (data/cache-bin/ps) and the folder of saved simulations
    /// (data/cache-bin/sim).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class DatabaseMetadata : IEquatable<DatabaseMetadata>, IStructuralEquatable
    {
        internal readonly ConnectionStrings _connectionStrings;
        internal readonly string _savedPsDirectory;
        internal readonly string _savedSimDirectory;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public ConnectionStrings connectionStrings => _connectionStrings;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string savedPsDirectory => _savedPsDirectory;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string savedSimDirectory => _savedSimDirectory;

        public DatabaseMetadata(ConnectionStrings connectionStrings, string savedPsDirectory, string savedSimDirectory)
        {
            _connectionStrings = connectionStrings;
            _savedPsDirectory = savedPsDirectory;
            _savedSimDirectory = savedSimDirectory;
        }

        public override string ToString() =>
            $"{{ connectionStrings = {_connectionStrings}\n  savedPsDirectory = {_savedPsDirectory}\n  savedSimDirectory = {_savedSimDirectory} }}";

        public bool Equals(DatabaseMetadata obj) =>
            obj != null && Equals(_connectionStrings, obj._connectionStrings)
            && string.Equals(_savedPsDirectory, obj._savedPsDirectory)
            && string.Equals(_savedSimDirectory, obj._savedSimDirectory);

        public override bool Equals(object obj) => obj is DatabaseMetadata other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, _savedSimDirectory?.GetHashCode() ?? 0);
            h = combineHash(h, _savedPsDirectory?.GetHashCode() ?? 0);
            return combineHash(h, _connectionStrings?.GetHashCode(comp) ?? 0);
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// What every update step may reach outside the model: the application manager (licence checks,
    /// logs), the main window (owner of dialogs), the data folder and the database metadata. Kept
    /// by reference.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class ApplicationContext
    {
        internal readonly Framework.AppManager _licensing;
        internal readonly object _licensingOwner;
        internal readonly string _dataDirectory;
        internal readonly DatabaseMetadata _database;

        public ApplicationContext(Framework.AppManager licensing, object licensingOwner, string dataDirectory, DatabaseMetadata database)
        {
            _licensing = licensing;
            _licensingOwner = licensingOwner;
            _dataDirectory = dataDirectory;
            _database = database;
        }

        /// <summary>The application manager: licence checks, the telemetry prompt, the log.</summary>
        public Framework.AppManager licensing => _licensing;

        /// <summary>
        /// The main window: owner of the licence dialogs, focused after the open dialog. Held as an
        /// object and cast here, so that code which never touches the window (tests on a machine
        /// without WPF) can build a context with no window.
        /// </summary>
        public Window licensingOwner => (Window)_licensingOwner;

        /// <summary>The data folder (AppDirectory/data) that holds the database files and cache-bin.</summary>
        public string dataDirectory => _dataDirectory;

        public DatabaseMetadata database => _database;

        /// <summary>Opens a new connection to the `sda` database; the caller disposes it.</summary>
        public FSharpFunc<Unit, SqliteConnection> getConnection =>
            FuncConvert.FromFunc((Unit _) => Da.Database.openConnection(_database._connectionStrings._sda));
    }

    /// <summary>
    /// The result of work that can be cancelled: Complete with its value (tag 0) or Canceled (tag 1).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class Cancellable<T> : IEquatable<Cancellable<T>>, IStructuralEquatable
    {
        internal static readonly Cancellable<T> _unique_Canceled = new Cancellable<T>(1);

        internal readonly int _tag;

        internal Cancellable(int tag)
        {
            _tag = tag;
        }

        public int Tag => _tag;

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Cancellable<T> NewComplete(T item) => new Complete(item);

        public static Cancellable<T> Canceled
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get => _unique_Canceled;
        }

        public bool IsComplete => _tag == 0;

        public bool IsCanceled => _tag == 1;

        [Serializable]
        public sealed class Complete : Cancellable<T>
        {
            internal readonly T item;

            internal Complete(T item) : base(0)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public T Item => item;
        }

        public override string ToString() => this is Complete c ? $"Complete {c.item}" : "Canceled";

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is Cancellable<T> other) || other._tag != _tag)
                return false;
            return !(this is Complete c) || LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, c.item, ((Complete)other).item);
        }

        public bool Equals(Cancellable<T> obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        public int GetHashCode(IEqualityComparer comp) =>
            this is Complete c ? combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, c.item)) : _tag;

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// One project of a XER file as Da keeps it: the fields of Drarotro.ProjectInfo, but compared,
    /// ordered and hashed by value (ProjectInfo itself has reference equality and no ordering), so
    /// opened snapshots and SnapshotToLoad can be compared and deduplicated.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ProjectInfoSDA : IEquatable<ProjectInfoSDA>, IStructuralEquatable, IComparable<ProjectInfoSDA>, IComparable, IStructuralComparable
    {
        internal readonly int _xerId;
        internal readonly string _containingFile;
        internal readonly string _projectId;
        internal readonly string _projectName;
        internal readonly DateTime _dataDate;
        internal readonly DateTime _plannedStart;
        internal readonly FSharpValueOption<DateTime> _currentFinish;
        internal readonly FSharpValueOption<DateTime> _mustFinishBy;
        internal readonly FSharpValueOption<int> _defaultCalendarXerId;
        internal readonly Drarotro.CriticalPathType _criticalPathType;

        [CompilationMapping(SourceConstructFlags.Field, 0)] public int xerId => _xerId;
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string containingFile => _containingFile;
        [CompilationMapping(SourceConstructFlags.Field, 2)] public string projectId => _projectId;
        [CompilationMapping(SourceConstructFlags.Field, 3)] public string projectName => _projectName;
        [CompilationMapping(SourceConstructFlags.Field, 4)] public DateTime dataDate => _dataDate;
        [CompilationMapping(SourceConstructFlags.Field, 5)] public DateTime plannedStart => _plannedStart;
        [CompilationMapping(SourceConstructFlags.Field, 6)] public FSharpValueOption<DateTime> currentFinish => _currentFinish;
        [CompilationMapping(SourceConstructFlags.Field, 7)] public FSharpValueOption<DateTime> mustFinishBy => _mustFinishBy;
        [CompilationMapping(SourceConstructFlags.Field, 8)] public FSharpValueOption<int> defaultCalendarXerId => _defaultCalendarXerId;
        [CompilationMapping(SourceConstructFlags.Field, 9)] public Drarotro.CriticalPathType criticalPathType => _criticalPathType;

        public ProjectInfoSDA(int xerId, string containingFile, string projectId, string projectName, DateTime dataDate,
            DateTime plannedStart, FSharpValueOption<DateTime> currentFinish, FSharpValueOption<DateTime> mustFinishBy,
            FSharpValueOption<int> defaultCalendarXerId, Drarotro.CriticalPathType criticalPathType)
        {
            _xerId = xerId;
            _containingFile = containingFile;
            _projectId = projectId;
            _projectName = projectName;
            _dataDate = dataDate;
            _plannedStart = plannedStart;
            _currentFinish = currentFinish;
            _mustFinishBy = mustFinishBy;
            _defaultCalendarXerId = defaultCalendarXerId;
            _criticalPathType = criticalPathType;
        }

        /// <summary>The same project with value semantics.</summary>
        public static ProjectInfoSDA ofProjectInfo(Drarotro.ProjectInfo p) =>
            new ProjectInfoSDA(p.XerId, p.ContainingFile, p.ProjectId, p.ProjectName, p.DataDate, p.PlannedStart,
                p.CurrentFinish, p.MustFinishBy, p.DefaultCalendarXerId, p.CriticalPathType);

        /// <summary>The library's record, as XerParser.ParseSchedule takes it.</summary>
        public Drarotro.ProjectInfo toProjectInfo() =>
            new Drarotro.ProjectInfo(_xerId, _containingFile, _projectId, _projectName, _dataDate, _plannedStart,
                _currentFinish, _mustFinishBy, _defaultCalendarXerId, _criticalPathType);

        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ProjectInfoSDA, string>, Unit, string, string, ProjectInfoSDA>("%+A")).Invoke(this);

        /// <summary>Field by field, in declaration order, as F# compares records.</summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var other = (ProjectInfoSDA)obj;
            if (other == null)
                return 1;
            int c = _xerId.CompareTo(other._xerId);
            if (c != 0) return c;
            c = string.CompareOrdinal(_containingFile, other._containingFile);
            if (c != 0) return c;
            c = string.CompareOrdinal(_projectId, other._projectId);
            if (c != 0) return c;
            c = string.CompareOrdinal(_projectName, other._projectName);
            if (c != 0) return c;
            c = _dataDate.CompareTo(other._dataDate);
            if (c != 0) return c;
            c = _plannedStart.CompareTo(other._plannedStart);
            if (c != 0) return c;
            c = _currentFinish.CompareTo(other._currentFinish, comp);
            if (c != 0) return c;
            c = _mustFinishBy.CompareTo(other._mustFinishBy, comp);
            if (c != 0) return c;
            c = _defaultCalendarXerId.CompareTo(other._defaultCalendarXerId, comp);
            if (c != 0) return c;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, _criticalPathType, other._criticalPathType);
        }

        public int CompareTo(ProjectInfoSDA obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is ProjectInfoSDA other
            && _xerId == other._xerId
            && string.Equals(_containingFile, other._containingFile)
            && string.Equals(_projectId, other._projectId)
            && string.Equals(_projectName, other._projectName)
            && _dataDate == other._dataDate
            && _plannedStart == other._plannedStart
            && _currentFinish.Equals(other._currentFinish, comp)
            && _mustFinishBy.Equals(other._mustFinishBy, comp)
            && _defaultCalendarXerId.Equals(other._defaultCalendarXerId, comp)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _criticalPathType, other._criticalPathType);

        public bool Equals(ProjectInfoSDA obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _criticalPathType));
            h = combineHash(h, _defaultCalendarXerId.GetHashCode(comp));
            h = combineHash(h, _mustFinishBy.GetHashCode(comp));
            h = combineHash(h, _currentFinish.GetHashCode(comp));
            h = combineHash(h, _plannedStart.GetHashCode());
            h = combineHash(h, _dataDate.GetHashCode());
            h = combineHash(h, _projectName?.GetHashCode() ?? 0);
            h = combineHash(h, _projectId?.GetHashCode() ?? 0);
            h = combineHash(h, _containingFile?.GetHashCode() ?? 0);
            return combineHash(h, _xerId);
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// One version of a calendar in the unified schedule: calendars and calendarVersions of
    /// ScheduleInputs are parallel arrays indexed by an activity's calendarId. Only the fields that
    /// callers read are declared; the record's other fields, which lay between them, are left out.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UnifiedCalendarVersion : IEquatable<UnifiedCalendarVersion>, IStructuralEquatable, IComparable<UnifiedCalendarVersion>, IComparable, IStructuralComparable
    {
        internal readonly int _viewId;
        internal readonly string _calendarName;
        internal readonly int _versionId;

        /// <summary>Index of this version's CalendarView (its colour) in the dataset's calendar views.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int viewId => _viewId;

        /// <summary>The calendar's name; the versions of one calendar share it.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string calendarName => _calendarName;

        /// <summary>The version's id; the views of one calendar are listed in this order.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public int versionId => _versionId;

        public UnifiedCalendarVersion(int viewId, string calendarName, int versionId)
        {
            _viewId = viewId;
            _calendarName = calendarName;
            _versionId = versionId;
        }

        public override string ToString() => $"{{ viewId = {_viewId}\n  calendarName = {_calendarName}\n  versionId = {_versionId} }}";

        public int CompareTo(object obj, IComparer comp)
        {
            var other = (UnifiedCalendarVersion)obj;
            if (other == null)
                return 1;
            int c = _viewId.CompareTo(other._viewId);
            if (c != 0) return c;
            c = string.CompareOrdinal(_calendarName, other._calendarName);
            return c != 0 ? c : _versionId.CompareTo(other._versionId);
        }

        public int CompareTo(UnifiedCalendarVersion obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public bool Equals(UnifiedCalendarVersion obj) =>
            obj != null && _viewId == obj._viewId && string.Equals(_calendarName, obj._calendarName) && _versionId == obj._versionId;

        public override bool Equals(object obj) => obj is UnifiedCalendarVersion other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public int GetHashCode(IEqualityComparer comp) =>
            combineHash(combineHash(combineHash(0, _versionId), _calendarName?.GetHashCode() ?? 0), _viewId);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// The text tables of the unified schedule (the type of UnifiedSchedule.names), indexed by unified
    /// ids. Kept by reference.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UnifiedScheduleNames
    {
        internal readonly TypedIndexArray<string> _activityCodes;
        internal readonly TypedIndexArray<string> _activityNames;

        /// <summary>Activity ids (codes such as "A100"), indexed by unified activity id.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public TypedIndexArray<string> activityCodes => _activityCodes;

        /// <summary>Activity names, indexed by name id (ScheduleInputs.activityNames).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<string> activityNames => _activityNames;

        public UnifiedScheduleNames(TypedIndexArray<string> activityCodes, TypedIndexArray<string> activityNames)
        {
            _activityCodes = activityCodes;
            _activityNames = activityNames;
        }
    }

    /// <summary>
    /// The schedule of a dataset in one id space shared by all its revisions. TCalendar is the
    /// calendar type (ProcessedCalendar). Large and shared: kept by reference.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UnifiedSchedule<TCalendar>
    {
        internal readonly DateTime _baseDate;
        internal readonly UnifiedScheduleNames _names;
        internal readonly TypedIndexArray<TCalendar> _calendars;
        internal readonly TypedIndexArray<UnifiedCalendarVersion> _calendarVersions;

        /// <summary>The base date: instants are minutes after it (Calendars.dateTimeToMin).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public DateTime baseDate => _baseDate;

        [CompilationMapping(SourceConstructFlags.Field, 1)] public UnifiedScheduleNames names => _names;

        /// <summary>The calendars, indexed by calendar version id.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<TCalendar> calendars => _calendars;

        /// <summary>
        /// The calendar versions, indexed like calendars: a calendar (by name) has a new version in each
        /// revision where its working time differs from all its earlier versions.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)] public TypedIndexArray<UnifiedCalendarVersion> calendarVersions => _calendarVersions;

        public UnifiedSchedule(DateTime baseDate, UnifiedScheduleNames names, TypedIndexArray<TCalendar> calendars, TypedIndexArray<UnifiedCalendarVersion> calendarVersions)
        {
            _baseDate = baseDate;
            _names = names;
            _calendars = calendars;
            _calendarVersions = calendarVersions;
        }
    }

    /// <summary>
    /// One revision of the dataset in the unified id space. Per-activity arrays are indexed by
    /// unified activity id; int.MaxValue stands for "none". Only the fields that callers read are
    /// declared; the record's other fields, which lay between them, are left out. Large
    /// and shared: kept by reference. The load step (DatasetManagement.loadDataset) fills id, parsedSchedule,
    /// unifiedActivityIds, dataDate, calendarVersionIds, activityConstraints, actualStarts, actualFinishes and activitySuspendResumeDates; structure analysis (DelayCalculation.analyzeStructure)
    /// makes the snapshots the analysis uses, with activityWbsNodes, activityNames, lags, wbsNodeExists and wbsNodeNames filled too. WBS nodes
    /// are unified by their code path, links (DelayCalculation.unifiedRelationships) by predecessor,
    /// successor and type.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleSnapshot
    {
        internal readonly int _id;
        internal readonly Drarotro.Schedule _parsedSchedule;
        internal readonly TypedIndexArray<int> _unifiedActivityIds;
        internal readonly int _dataDate;
        internal readonly TypedIndexArray<int> _calendarVersionIds;
        internal readonly TypedIndexArray<Drarotro.ActivityConstraint> _activityConstraints;
        internal readonly TypedIndexArray<int> _activityWbsNodes;
        internal readonly TypedIndexArray<int> _actualStarts;
        internal readonly TypedIndexArray<int> _actualFinishes;
        internal readonly TypedIndexArray<int> _activityNames;
        internal readonly TypedIndexArray<int> _lags;
        internal readonly System.Collections.Generic.Dictionary<int, (int, int)> _activitySuspendResumeDates;
        internal readonly TypedIndexArray<bool> _wbsNodeExists;
        internal readonly TypedIndexArray<int> _wbsNodeNames;

        /// <summary>The snapshot's id: its index among the dataset's snapshots.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int id => _id;

        /// <summary>The revision as XerParser.ParseSchedule read it (its own activity and calendar ids).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public Drarotro.Schedule parsedSchedule => _parsedSchedule;

        /// <summary>The unified id of each of parsedSchedule's activities (activities are unified by their code).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<int> unifiedActivityIds => _unifiedActivityIds;

        /// <summary>The data date, in minutes after the unified base date.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)] public int dataDate => _dataDate;

        /// <summary>The calendar version id (UnifiedSchedule.calendars / calendarVersions) of each of parsedSchedule's calendars.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)] public TypedIndexArray<int> calendarVersionIds => _calendarVersionIds;

        /// <summary>Each activity's constraint.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 5)] public TypedIndexArray<Drarotro.ActivityConstraint> activityConstraints => _activityConstraints;

        /// <summary>Each activity's WBS node (unified WBS id; ScheduleInputs.activityWbsNodes).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 6)] public TypedIndexArray<int> activityWbsNodes => _activityWbsNodes;

        /// <summary>Each activity's actual start (int.MaxValue: not started).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 7)] public TypedIndexArray<int> actualStarts => _actualStarts;

        /// <summary>Each activity's actual finish (int.MaxValue: not finished).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 8)] public TypedIndexArray<int> actualFinishes => _actualFinishes;

        /// <summary>Each activity's name id (UnifiedSchedule.names.activityNames; ScheduleInputs.activityNames).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 9)] public TypedIndexArray<int> activityNames => _activityNames;

        /// <summary>Each link's lag in minutes, by unified link id (int.MinValue: the revision lacks the link).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 10)] public TypedIndexArray<int> lags => _lags;

        /// <summary>Suspend and resume dates by activity id (ScheduleInputs.activitySuspendResumeDates).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 11)] public System.Collections.Generic.Dictionary<int, (int, int)> activitySuspendResumeDates => _activitySuspendResumeDates;

        /// <summary>Whether each WBS node exists in this revision (ScheduleInputs.wbsNodeExists).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 12)] public TypedIndexArray<bool> wbsNodeExists => _wbsNodeExists;

        /// <summary>Each WBS node's id in parsedSchedule.WbsNodes (its name and code are there; ScheduleInputs.wbsNodeNames).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 13)] public TypedIndexArray<int> wbsNodeNames => _wbsNodeNames;

        public ScheduleSnapshot(int id, Drarotro.Schedule parsedSchedule, TypedIndexArray<int> unifiedActivityIds, int dataDate, TypedIndexArray<int> calendarVersionIds,
            TypedIndexArray<Drarotro.ActivityConstraint> activityConstraints, TypedIndexArray<int> activityWbsNodes,
            TypedIndexArray<int> actualStarts, TypedIndexArray<int> actualFinishes, TypedIndexArray<int> activityNames, TypedIndexArray<int> lags,
            System.Collections.Generic.Dictionary<int, (int, int)> activitySuspendResumeDates, TypedIndexArray<bool> wbsNodeExists, TypedIndexArray<int> wbsNodeNames)
        {
            _id = id;
            _parsedSchedule = parsedSchedule;
            _unifiedActivityIds = unifiedActivityIds;
            _dataDate = dataDate;
            _calendarVersionIds = calendarVersionIds;
            _activityConstraints = activityConstraints;
            _activityWbsNodes = activityWbsNodes;
            _actualStarts = actualStarts;
            _actualFinishes = actualFinishes;
            _activityNames = activityNames;
            _lags = lags;
            _activitySuspendResumeDates = activitySuspendResumeDates;
            _wbsNodeExists = wbsNodeExists;
            _wbsNodeNames = wbsNodeNames;
        }
    }

    /// <summary>A calendar version as the views show it, with its colour (calendar colour mode).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CalendarView : IEquatable<CalendarView>, IStructuralEquatable
    {
        internal readonly UnifiedCalendarVersion _version;
        internal readonly Da.Shared.Color _color;

        [CompilationMapping(SourceConstructFlags.Field, 0)] public UnifiedCalendarVersion version => _version;

        [CompilationMapping(SourceConstructFlags.Field, 1)] public Da.Shared.Color color => _color;

        public CalendarView(UnifiedCalendarVersion version, Da.Shared.Color color)
        {
            _version = version;
            _color = color;
        }

        public override string ToString() => $"{{ version = {_version}\n  color = {_color} }}";

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is CalendarView other
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _version, other._version)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _color, other._color);

        public bool Equals(CalendarView obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        public int GetHashCode(IEqualityComparer comp) =>
            combineHash(combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _color)),
                LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _version));

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// The view of one activity across the dataset's revisions (Annotations.GlobalActivityViews
    /// hands these out). id: the activity's unified id, ValueNone for a view that stands for no
    /// activity; Color: the colour of the current colour mode, set on each network redraw and
    /// announced through PropertyChanged. Kept by reference.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class GlobalActivityView : INotifyPropertyChanged
    {
        internal readonly FSharpValueOption<int> _id;
        internal Da.Shared.Color color;

        public GlobalActivityView(FSharpValueOption<int> id, Da.Shared.Color color)
        {
            _id = id;
            this.color = color;
        }

        public FSharpValueOption<int> id => _id;

        public Da.Shared.Color Color
        {
            get => color;
            set
            {
                color = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Color)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>An activity's actual start that the simulation records (a synthetic actual).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityStartedEvent : IEquatable<ActivityStartedEvent>, IStructuralEquatable
    {
        internal readonly int _activityId;
        internal readonly int _instant;

        [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId => _activityId;

        /// <summary>The actual start, in minutes after the unified base date.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int instant => _instant;

        public ActivityStartedEvent(int activityId, int instant)
        {
            _activityId = activityId;
            _instant = instant;
        }

        public override string ToString() => $"{{ activityId = {_activityId}\n  instant = {_instant} }}";

        public bool Equals(ActivityStartedEvent obj) => obj != null && _activityId == obj._activityId && _instant == obj._instant;

        public override bool Equals(object obj) => obj is ActivityStartedEvent other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(0, _instant), _activityId);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>An activity's actual finish that the simulation records (a synthetic actual).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityFinishedEvent : IEquatable<ActivityFinishedEvent>, IStructuralEquatable
    {
        internal readonly int _activityId;
        internal readonly int _instant;

        [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId => _activityId;

        /// <summary>The actual finish, in minutes after the unified base date.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int instant => _instant;

        public ActivityFinishedEvent(int activityId, int instant)
        {
            _activityId = activityId;
            _instant = instant;
        }

        public override string ToString() => $"{{ activityId = {_activityId}\n  instant = {_instant} }}";

        public bool Equals(ActivityFinishedEvent obj) => obj != null && _activityId == obj._activityId && _instant == obj._instant;

        public override bool Equals(object obj) => obj is ActivityFinishedEvent other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(0, _instant), _activityId);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// A revision changed an activity's actual start (an ActualStartImproperlyChanged revision):
    /// activityId the activity id, then the actual start before and after, in minutes after the unified
    /// base date (int.MaxValue: none).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActualStartImproperlyChangedEvent : IEquatable<ActualStartImproperlyChangedEvent>, IStructuralEquatable
    {
        internal readonly int _activityId;
        internal readonly int _oldActualStart;
        internal readonly int _newActualStart;

        [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId => _activityId;

        [CompilationMapping(SourceConstructFlags.Field, 1)] public int oldActualStart => _oldActualStart;

        [CompilationMapping(SourceConstructFlags.Field, 2)] public int newActualStart => _newActualStart;

        public ActualStartImproperlyChangedEvent(int activityId, int oldActualStart, int newActualStart)
        {
            _activityId = activityId;
            _oldActualStart = oldActualStart;
            _newActualStart = newActualStart;
        }

        public override string ToString() =>
            $"{{ activityId = {_activityId}\n  oldActualStart = {_oldActualStart}\n  newActualStart = {_newActualStart} }}";

        public bool Equals(ActualStartImproperlyChangedEvent obj) =>
            obj != null && _activityId == obj._activityId && _oldActualStart == obj._oldActualStart && _newActualStart == obj._newActualStart;

        public override bool Equals(object obj) => obj is ActualStartImproperlyChangedEvent other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public int GetHashCode(IEqualityComparer comp) =>
            combineHash(combineHash(combineHash(0, _newActualStart), _oldActualStart), _activityId);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}
