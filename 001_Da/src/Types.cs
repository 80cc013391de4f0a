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
            int num = combineHash(0, _savedSimDirectory?.GetHashCode() ?? 0);
            num = combineHash(num, _savedPsDirectory?.GetHashCode() ?? 0);
            return combineHash(num, _connectionStrings?.GetHashCode(comp) ?? 0);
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
            int num = combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _criticalPathType));
            num = combineHash(num, _defaultCalendarXerId.GetHashCode(comp));
            num = combineHash(num, _mustFinishBy.GetHashCode(comp));
            num = combineHash(num, _currentFinish.GetHashCode(comp));
            num = combineHash(num, _plannedStart.GetHashCode());
            num = combineHash(num, _dataDate.GetHashCode());
            num = combineHash(num, _projectName?.GetHashCode() ?? 0);
            num = combineHash(num, _projectId?.GetHashCode() ?? 0);
            num = combineHash(num, _containingFile?.GetHashCode() ?? 0);
            return combineHash(num, _xerId);
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// One version of a calendar in the unified schedule: calendars and calendarVersions of
    /// ScheduleInputs are parallel arrays indexed by an activity's calendarId. Short names as the
    /// callers read them; the names between them (cyy..cza, czc) are positions no caller reads.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UnifiedCalendarVersion : IEquatable<UnifiedCalendarVersion>, IStructuralEquatable, IComparable<UnifiedCalendarVersion>, IComparable, IStructuralComparable
    {
        internal readonly int _cyx;
        internal readonly string _czb;
        internal readonly int _czd;

        /// <summary>Index of this version's CalendarView (its colour) in the dataset's calendar views.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int cyx => _cyx;

        /// <summary>The calendar's name; the versions of one calendar share it.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string czb => _czb;

        /// <summary>The version's id; the views of one calendar are listed in this order.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public int czd => _czd;

        public UnifiedCalendarVersion(int cyx, string czb, int czd)
        {
            _cyx = cyx;
            _czb = czb;
            _czd = czd;
        }

        public override string ToString() => $"{{ cyx = {_cyx}\n  czb = {_czb}\n  czd = {_czd} }}";

        public int CompareTo(object obj, IComparer comp)
        {
            var other = (UnifiedCalendarVersion)obj;
            if (other == null)
                return 1;
            int c = _cyx.CompareTo(other._cyx);
            if (c != 0) return c;
            c = string.CompareOrdinal(_czb, other._czb);
            return c != 0 ? c : _czd.CompareTo(other._czd);
        }

        public int CompareTo(UnifiedCalendarVersion obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public bool Equals(UnifiedCalendarVersion obj) =>
            obj != null && _cyx == obj._cyx && string.Equals(_czb, obj._czb) && _czd == obj._czd;

        public override bool Equals(object obj) => obj is UnifiedCalendarVersion other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public int GetHashCode(IEqualityComparer comp) =>
            combineHash(combineHash(combineHash(0, _czd), _czb?.GetHashCode() ?? 0), _cyx);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// The text tables of the unified schedule (the type of UnifiedSchedule.dao), indexed by unified
    /// ids. Kept by reference.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UnifiedScheduleNames
    {
        internal readonly TypedIndexArray<string> _daj;
        internal readonly TypedIndexArray<string> _dal;

        /// <summary>Activity ids (codes such as "A100"), indexed by unified activity id.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public TypedIndexArray<string> daj => _daj;

        /// <summary>Activity names, indexed by name id (ScheduleInputs.activityNames).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<string> dal => _dal;

        public UnifiedScheduleNames(TypedIndexArray<string> daj, TypedIndexArray<string> dal)
        {
            _daj = daj;
            _dal = dal;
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
        internal readonly DateTime _dan;
        internal readonly UnifiedScheduleNames _dao;
        internal readonly TypedIndexArray<TCalendar> _dap;
        internal readonly TypedIndexArray<UnifiedCalendarVersion> _daq;

        /// <summary>The base date: instants are minutes after it (Calendars.dateTimeToMin).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public DateTime dan => _dan;

        [CompilationMapping(SourceConstructFlags.Field, 1)] public UnifiedScheduleNames dao => _dao;

        /// <summary>The calendars, indexed by calendar version id.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<TCalendar> dap => _dap;

        /// <summary>
        /// The calendar versions, indexed like dap: a calendar (by name) has a new version in each
        /// revision where its working time differs from all its earlier versions.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)] public TypedIndexArray<UnifiedCalendarVersion> daq => _daq;

        public UnifiedSchedule(DateTime dan, UnifiedScheduleNames dao, TypedIndexArray<TCalendar> dap, TypedIndexArray<UnifiedCalendarVersion> daq)
        {
            _dan = dan;
            _dao = dao;
            _dap = dap;
            _daq = daq;
        }
    }

    /// <summary>
    /// One revision of the dataset in the unified id space. Per-activity arrays are indexed by
    /// unified activity id; int.MaxValue stands for "none". Only the fields that callers read are
    /// declared, under their short names (daw..dbb, dbe, dbk are positions no caller reads). Large
    /// and shared: kept by reference. The load step (DatasetManagement.loadDataset) fills dar, das,
    /// dat, dau, dav, dbc, dbf, dbg and dbj; structure analysis (DelayCalculation.analyzeStructure)
    /// makes the snapshots the analysis uses, with dbd, dbh, dbi, dbl and dbm filled too. WBS nodes
    /// are unified by their code path, links (DelayCalculation.unifiedRelationships) by predecessor,
    /// successor and type.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleSnapshot
    {
        internal readonly int _dar;
        internal readonly Drarotro.Schedule _das;
        internal readonly TypedIndexArray<int> _dat;
        internal readonly int _dau;
        internal readonly TypedIndexArray<int> _dav;
        internal readonly TypedIndexArray<Drarotro.ActivityConstraint> _dbc;
        internal readonly TypedIndexArray<int> _dbd;
        internal readonly TypedIndexArray<int> _dbf;
        internal readonly TypedIndexArray<int> _dbg;
        internal readonly TypedIndexArray<int> _dbh;
        internal readonly TypedIndexArray<int> _dbi;
        internal readonly System.Collections.Generic.Dictionary<int, (int, int)> _dbj;
        internal readonly TypedIndexArray<bool> _dbl;
        internal readonly TypedIndexArray<int> _dbm;

        /// <summary>The snapshot's id: its index among the dataset's snapshots.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int dar => _dar;

        /// <summary>The revision as XerParser.ParseSchedule read it (its own activity and calendar ids).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public Drarotro.Schedule das => _das;

        /// <summary>The unified id of each of das's activities (activities are unified by their code).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<int> dat => _dat;

        /// <summary>The data date, in minutes after the unified base date.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)] public int dau => _dau;

        /// <summary>The calendar version id (UnifiedSchedule.dap / daq) of each of das's calendars.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)] public TypedIndexArray<int> dav => _dav;

        /// <summary>Each activity's constraint.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 5)] public TypedIndexArray<Drarotro.ActivityConstraint> dbc => _dbc;

        /// <summary>Each activity's WBS node (unified WBS id; ScheduleInputs.activityWbsNodes).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 6)] public TypedIndexArray<int> dbd => _dbd;

        /// <summary>Each activity's actual start (int.MaxValue: not started).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 7)] public TypedIndexArray<int> dbf => _dbf;

        /// <summary>Each activity's actual finish (int.MaxValue: not finished).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 8)] public TypedIndexArray<int> dbg => _dbg;

        /// <summary>Each activity's name id (UnifiedSchedule.dao.dal; ScheduleInputs.activityNames).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 9)] public TypedIndexArray<int> dbh => _dbh;

        /// <summary>Each link's lag in minutes, by unified link id (int.MinValue: the revision lacks the link).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 10)] public TypedIndexArray<int> dbi => _dbi;

        /// <summary>Suspend and resume dates by activity id (ScheduleInputs.activitySuspendResumeDates).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 11)] public System.Collections.Generic.Dictionary<int, (int, int)> dbj => _dbj;

        /// <summary>Whether each WBS node exists in this revision (ScheduleInputs.wbsNodeExists).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 12)] public TypedIndexArray<bool> dbl => _dbl;

        /// <summary>Each WBS node's id in das.WbsNodes (its name and code are there; ScheduleInputs.wbsNodeNames).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 13)] public TypedIndexArray<int> dbm => _dbm;

        public ScheduleSnapshot(int dar, Drarotro.Schedule das, TypedIndexArray<int> dat, int dau, TypedIndexArray<int> dav,
            TypedIndexArray<Drarotro.ActivityConstraint> dbc, TypedIndexArray<int> dbd,
            TypedIndexArray<int> dbf, TypedIndexArray<int> dbg, TypedIndexArray<int> dbh, TypedIndexArray<int> dbi,
            System.Collections.Generic.Dictionary<int, (int, int)> dbj, TypedIndexArray<bool> dbl, TypedIndexArray<int> dbm)
        {
            _dar = dar;
            _das = das;
            _dat = dat;
            _dau = dau;
            _dav = dav;
            _dbc = dbc;
            _dbd = dbd;
            _dbf = dbf;
            _dbg = dbg;
            _dbh = dbh;
            _dbi = dbi;
            _dbj = dbj;
            _dbl = dbl;
            _dbm = dbm;
        }
    }

    /// <summary>A calendar version as the views show it, with its colour (calendar colour mode).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CalendarView : IEquatable<CalendarView>, IStructuralEquatable
    {
        internal readonly UnifiedCalendarVersion _dbn;
        internal readonly Da.Shared.Color _dbo;

        [CompilationMapping(SourceConstructFlags.Field, 0)] public UnifiedCalendarVersion dbn => _dbn;

        [CompilationMapping(SourceConstructFlags.Field, 1)] public Da.Shared.Color dbo => _dbo;

        public CalendarView(UnifiedCalendarVersion dbn, Da.Shared.Color dbo)
        {
            _dbn = dbn;
            _dbo = dbo;
        }

        public override string ToString() => $"{{ dbn = {_dbn}\n  dbo = {_dbo} }}";

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is CalendarView other
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _dbn, other._dbn)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _dbo, other._dbo);

        public bool Equals(CalendarView obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        public int GetHashCode(IEqualityComparer comp) =>
            combineHash(combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _dbo)),
                LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _dbn));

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
    /// ana the activity id, then the actual start before and after, in minutes after the unified
    /// base date (int.MaxValue: none).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActualStartImproperlyChangedEvent : IEquatable<ActualStartImproperlyChangedEvent>, IStructuralEquatable
    {
        internal readonly int _ana;
        internal readonly int _oldActualStart;
        internal readonly int _newActualStart;

        [CompilationMapping(SourceConstructFlags.Field, 0)] public int ana => _ana;

        [CompilationMapping(SourceConstructFlags.Field, 1)] public int oldActualStart => _oldActualStart;

        [CompilationMapping(SourceConstructFlags.Field, 2)] public int newActualStart => _newActualStart;

        public ActualStartImproperlyChangedEvent(int ana, int oldActualStart, int newActualStart)
        {
            _ana = ana;
            _oldActualStart = oldActualStart;
            _newActualStart = newActualStart;
        }

        public override string ToString() =>
            $"{{ ana = {_ana}\n  oldActualStart = {_oldActualStart}\n  newActualStart = {_newActualStart} }}";

        public bool Equals(ActualStartImproperlyChangedEvent obj) =>
            obj != null && _ana == obj._ana && _oldActualStart == obj._oldActualStart && _newActualStart == obj._newActualStart;

        public override bool Equals(object obj) => obj is ActualStartImproperlyChangedEvent other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public int GetHashCode(IEqualityComparer comp) =>
            combineHash(combineHash(combineHash(0, _newActualStart), _oldActualStart), _ana);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}
