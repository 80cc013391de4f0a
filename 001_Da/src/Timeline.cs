// The timeline of an analyzed dataset: its node types, pointers, the 4-field selection record TimelineNodeSelection, SyntheticEventKind, AnnotatedSyntheticEvent, RevisionSortKeys and the TimelineModule / RevisionSortKeyModule functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Da.Shared;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    /// <summary>
    /// The kind of a schedule revision (a change between two revisions that the simulation applies in
    /// batches), tags in this order: StructureChangedKind 0, CalendarEditedKind 1, CalendarReassignedKind 2,
    /// ActivityTypeChangedKind 3, ConstraintChangedKind 4, ActualStartImproperlyChangedKind 5,
    /// ActualFinishImproperlyChangedKind 6, ForecastDurationChangedKind 7, SuspendResumeChangedKind 8,
    /// ActivityWbsNodeChangedKind 9, ActivityNameChangedKind 10, LagChangedKind 11 (the order of the 26
    /// sort levels of RevisionSortKeys). All cases are nullary; equality, ordering and hashing go by tag.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SyntheticEventKind : IEquatable<SyntheticEventKind>, IStructuralEquatable, IComparable<SyntheticEventKind>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The constants are the numbers each cached case below is built with and the positions in
        /// caseNames. RevisionSortKeys.levelsOfKind, RevisionSortKeys.firstLevelOfKind and the key
        /// table in TimelineModule.defaultLevels are indexed by the same numbers, so a case
        /// inserted or moved here shifts all of them together.
        /// </summary>
        public static class Tags
        {
            public const int StructureChangedKind = 0;
            public const int CalendarEditedKind = 1;
            public const int CalendarReassignedKind = 2;
            public const int ActivityTypeChangedKind = 3;
            public const int ConstraintChangedKind = 4;
            public const int ActualStartImproperlyChangedKind = 5;
            public const int ActualFinishImproperlyChangedKind = 6;
            public const int ForecastDurationChangedKind = 7;
            public const int SuspendResumeChangedKind = 8;
            public const int ActivityWbsNodeChangedKind = 9;
            public const int ActivityNameChangedKind = 10;
            public const int LagChangedKind = 11;
        }

        /// <summary>
        /// ToString reads this array at the case's tag, so it must stay in tag order. A tag outside
        /// 0 to 11 makes ToString throw IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] caseNames =
        {
            "StructureChangedKind", "CalendarEditedKind", "CalendarReassignedKind", "ActivityTypeChangedKind",
            "ConstraintChangedKind", "ActualStartImproperlyChangedKind", "ActualFinishImproperlyChangedKind",
            "ForecastDurationChangedKind", "SuspendResumeChangedKind", "ActivityWbsNodeChangedKind",
            "ActivityNameChangedKind", "LagChangedKind"
        };

        /// <summary>
        /// This is the only state of a case. Equality, ordering, hashing and every Is test read
        /// this number alone, so two instances carrying the same tag behave identically.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// The constructor is internal, so code in this assembly can build a case from a number, as
        /// TimelineModule.sortRevisions does with new SyntheticEventKind(tag). Such an instance is
        /// a different object from the cached one below, so kinds must be compared with Equals or
        /// Tag and not by reference.
        /// </summary>
        internal SyntheticEventKind(int tag)
        {
            this._tag = tag;
        }

        /// <summary>
        /// There is one shared instance per case, created during type initialisation. The number in
        /// each UnionCase attribute is the same tag that is passed to the constructor.
        /// </summary>
        public static SyntheticEventKind StructureChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get; } = new SyntheticEventKind(0);
        public static SyntheticEventKind CalendarEditedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get; } = new SyntheticEventKind(1);
        public static SyntheticEventKind CalendarReassignedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get; } = new SyntheticEventKind(2);
        public static SyntheticEventKind ActivityTypeChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get; } = new SyntheticEventKind(3);
        public static SyntheticEventKind ConstraintChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get; } = new SyntheticEventKind(4);
        public static SyntheticEventKind ActualStartImproperlyChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 5)] get; } = new SyntheticEventKind(5);
        public static SyntheticEventKind ActualFinishImproperlyChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 6)] get; } = new SyntheticEventKind(6);
        public static SyntheticEventKind ForecastDurationChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 7)] get; } = new SyntheticEventKind(7);
        public static SyntheticEventKind SuspendResumeChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 8)] get; } = new SyntheticEventKind(8);
        public static SyntheticEventKind ActivityWbsNodeChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 9)] get; } = new SyntheticEventKind(9);
        public static SyntheticEventKind ActivityNameChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 10)] get; } = new SyntheticEventKind(10);
        public static SyntheticEventKind LagChangedKind { [CompilationMapping(SourceConstructFlags.UnionCase, 11)] get; } = new SyntheticEventKind(11);

        public int Tag => this._tag;

        /// <summary>
        /// Each test compares the stored tag with its case's number, so it holds both for the
        /// cached instances and for instances built from a tag.
        /// </summary>
        public bool IsStructureChangedKind => this._tag == 0;
        public bool IsCalendarEditedKind => this._tag == 1;
        public bool IsCalendarReassignedKind => this._tag == 2;
        public bool IsActivityTypeChangedKind => this._tag == 3;
        public bool IsConstraintChangedKind => this._tag == 4;
        public bool IsActualStartImproperlyChangedKind => this._tag == 5;
        public bool IsActualFinishImproperlyChangedKind => this._tag == 6;
        public bool IsForecastDurationChangedKind => this._tag == 7;
        public bool IsSuspendResumeChangedKind => this._tag == 8;
        public bool IsActivityWbsNodeChangedKind => this._tag == 9;
        public bool IsActivityNameChangedKind => this._tag == 10;
        public bool IsLagChangedKind => this._tag == 11;

        /// <summary>
        /// Example: a kind with tag 7 prints as ForecastDurationChangedKind.
        /// </summary>
        public override string ToString() => caseNames[this._tag];

        /// <summary>
        /// Orders by tag, which is declaration order. A null argument makes this instance the
        /// greater one (returns 1). Example: ConstraintChangedKind (4) against LagChangedKind (11)
        /// compares 4 with 11 and gives a negative result.
        /// </summary>
        public int CompareTo(SyntheticEventKind obj) => obj == null ? 1 : this._tag.CompareTo(obj._tag);

        /// <summary>
        /// The cast throws InvalidCastException for an object that is not a SyntheticEventKind. A
        /// null object passes the cast and reaches the null rule of the typed overload.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((SyntheticEventKind)obj);

        /// <summary>
        /// The comparer is not used: the tag is a plain int, so the result is the same as the typed
        /// overload's.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) => this.CompareTo((SyntheticEventKind)obj);

        /// <summary>
        /// The hash is the tag itself, so equal kinds hash equally with any comparer, and the
        /// twelve cases hash to 0 through 11.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => this._tag;

        public override int GetHashCode() => this._tag;

        /// <summary>
        /// The type pattern fails on null and on other types, so either gives false without a
        /// separate check.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => obj is SyntheticEventKind that && that._tag == this._tag;

        public bool Equals(SyntheticEventKind obj) => obj != null && obj._tag == this._tag;

        /// <summary>
        /// The as-cast turns an object of another type into null, which the typed overload answers
        /// with false.
        /// </summary>
        public override bool Equals(object obj) => this.Equals(obj as SyntheticEventKind);
    }

    /// <summary>
    /// One schedule revision as the timeline shows it: its kind and the id of the element it revises
    /// (an activity, relationship or calendar id, by kind). Two revisions of two timelines are "the same
    /// revision" when kind and target are equal (TimelineModule.getScheduleRevisionNodeWithKindAndTarget).
    /// sortValues are its annotations: its value for each RevisionKey, by the key's tag (the timeline list
    /// sorts a kind's revisions by them, TimelineModule.sortRevisionKind; a key past the end counts 0).
    /// Structural equality and ordering on kind and target, kind first; sortValues take no part.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class AnnotatedSyntheticEvent : IEquatable<AnnotatedSyntheticEvent>, IStructuralEquatable, IComparable<AnnotatedSyntheticEvent>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Compared before target in CompareTo, so a list sorted with this comparison groups
        /// revisions by kind in tag order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public SyntheticEventKind kind { get; }
        /// <summary>
        /// The id of the revised element. Its meaning depends on kind, which is why lookups such as
        /// TimelineModule.getScheduleRevisionNodeWithKindAndTarget match kind and target together.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int target { get; }
        /// <summary>
        /// Indexed by RevisionKey tag and read only through valueOf. It may be shorter than the
        /// number of keys; missing entries read as 0. It must not be null, since valueOf reads its
        /// Length. Example: with sortValues [7, 3], a key of tag 1 reads 3 and a key of tag 2 reads
        /// 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public int[] sortValues { get; }

        /// <summary>
        /// Builds a revision with no annotations: valueOf gives 0 for every key, so
        /// TimelineModule.sortRevisionKind orders such revisions by target alone.
        /// </summary>
        public AnnotatedSyntheticEvent(SyntheticEventKind kind, int target) : this(kind, target, System.Array.Empty<int>())
        {
        }

        /// <summary>
        /// The array is kept as passed, not copied, so later writes to it by the caller change this
        /// revision's sort values.
        /// </summary>
        public AnnotatedSyntheticEvent(SyntheticEventKind kind, int target, int[] sortValues)
        {
            this.kind = kind;
            this.target = target;
            this.sortValues = sortValues;
        }

        /// <summary>The revision's value for a sort key (0 when it has none).</summary>
        public int valueOf(RevisionKey key) => key.Tag < this.sortValues.Length ? this.sortValues[key.Tag] : 0;

        /// <summary>
        /// Orders by kind, then by target. sortValues play no part, matching Equals. Example:
        /// (ConstraintChangedKind, 9) sorts before (LagChangedKind, 2), because the kinds differ (4
        /// against 11) before the targets are looked at.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var that = (AnnotatedSyntheticEvent)obj;
            // A null other makes this instance the greater one, whether it came from a null
            // argument or from the cast of null.
            if (that == null) return 1;
            int c = Structural.Cmp(comp, this.kind, that.kind);
            return c != 0 ? c : this.target.CompareTo(that.target);
        }

        public int CompareTo(AnnotatedSyntheticEvent obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// Mixes target and then kind, leaving out sortValues, so two revisions equal by kind and
        /// target hash alike whatever their annotations.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(Types.combineHash(0, this.target), Structural.Hash(comp, this.kind));

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Reads the same fields as the hash and the ordering. The comparer is passed on to the
        /// kind comparison only; target is compared as a plain int.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is AnnotatedSyntheticEvent that && Structural.Eq(comp, this.kind, that.kind) && this.target == that.target;

        public bool Equals(AnnotatedSyntheticEvent obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    public static class AnnotatedSyntheticEventModule
    {
        /// <summary>The kind of revision the event records.</summary>
        public static SyntheticEventKind getKind(AnnotatedSyntheticEvent ev) => ev.kind;
    }

    /// <summary>
    /// The four-part payload of Msg.SelectTimelineNode: the instant to show (ValueNone keeps the current
    /// one), whether the selection came with a time-window limit, the node id, and how the timeline list
    /// scrolls to it. Structural equality and ordering, field by field, like an F# record.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineNodeSelection<a, b, c, d> : IEquatable<TimelineNodeSelection<a, b, c, d>>, IStructuralEquatable, IComparable<TimelineNodeSelection<a, b, c, d>>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The fields are typed by the class's own type parameters, so the comparisons and hashing
        /// below go through the Structural helpers with the comparer passed in, instead of assuming
        /// any type.
        /// </summary>
        internal readonly a item1;
        internal readonly b item2;
        internal readonly c item3;
        internal readonly d item4;

        [CompilationMapping(SourceConstructFlags.Field, 0)] public a Item1 => this.item1;
        [CompilationMapping(SourceConstructFlags.Field, 1)] public b Item2 => this.item2;
        [CompilationMapping(SourceConstructFlags.Field, 2)] public c Item3 => this.item3;
        [CompilationMapping(SourceConstructFlags.Field, 3)] public d Item4 => this.item4;

        public TimelineNodeSelection(a item1, b item2, c item3, d item4)
        {
            this.item1 = item1;
            this.item2 = item2;
            this.item3 = item3;
            this.item4 = item4;
        }

        /// <summary>
        /// Lexicographic over the four items: item1 decides unless it compares equal, then item2,
        /// item3 and item4 in turn. A null other makes this instance the greater one. An object of
        /// another selection type makes the cast throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var that = (TimelineNodeSelection<a, b, c, d>)obj;
            if (that == null) return 1;
            int r = Structural.Cmp(comp, this.item1, that.item1);
            if (r != 0) return r;
            r = Structural.Cmp(comp, this.item2, that.item2);
            if (r != 0) return r;
            r = Structural.Cmp(comp, this.item3, that.item3);
            return r != 0 ? r : Structural.Cmp(comp, this.item4, that.item4);
        }

        public int CompareTo(TimelineNodeSelection<a, b, c, d> obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// Folds the items from item4 back to item1. Only agreement with Equals matters here; the
        /// fold order need not match the comparison order.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = Types.combineHash(0, Structural.Hash(comp, this.item4));
            h = Types.combineHash(h, Structural.Hash(comp, this.item3));
            h = Types.combineHash(h, Structural.Hash(comp, this.item2));
            return Types.combineHash(h, Structural.Hash(comp, this.item1));
        }

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// True only when the other object is a selection with the same four type arguments and
        /// every item is equal under the comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is TimelineNodeSelection<a, b, c, d> that
            && Structural.Eq(comp, this.item1, that.item1) && Structural.Eq(comp, this.item2, that.item2)
            && Structural.Eq(comp, this.item3, that.item3) && Structural.Eq(comp, this.item4, that.item4);

        public bool Equals(TimelineNodeSelection<a, b, c, d> obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// A stretch of a period's timeline: its start and finish instants (minutes, as Calendars.dateTimeToMin gives
    /// them) and the index in the period's DiffSimulation.events of the first simulation event it covers (for an
    /// engine event, that event). Structural equality and ordering.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SimulationEventPartition : IEquatable<SimulationEventPartition>, IStructuralEquatable, IComparable<SimulationEventPartition>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// In minutes, like the node instants. For a zero-length stretch, such as an engine
        /// event's, startInstant equals finishInstant.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int startInstant { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int finishInstant { get; }
        /// <summary>
        /// TimelineModule.create sets this as follows. For a progress interval, the first go event
        /// at or after startInstant, or the end of the go events when there is none. For an engine
        /// event, that event's index. For a revised event, the event index stored with its batch.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public int firstEventIdx { get; }

        public SimulationEventPartition(int startInstant, int finishInstant, int firstEventIdx)
        {
            this.startInstant = startInstant;
            this.finishInstant = finishInstant;
            this.firstEventIdx = firstEventIdx;
        }

        /// <summary>
        /// Compares start, then finish, then firstEventIdx. Example: (100, 200, 4) sorts before
        /// (100, 300, 2), because finish decides before the event index does.
        /// </summary>
        public int CompareTo(SimulationEventPartition obj)
        {
            if (obj == null) return 1;
            int c = this.startInstant.CompareTo(obj.startInstant);
            if (c != 0) return c;
            c = this.finishInstant.CompareTo(obj.finishInstant);
            return c != 0 ? c : this.firstEventIdx.CompareTo(obj.firstEventIdx);
        }

        public int CompareTo(object obj) => this.CompareTo((SimulationEventPartition)obj);

        /// <summary>
        /// The comparer is ignored, since all three fields are ints.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) => this.CompareTo((SimulationEventPartition)obj);

        /// <summary>
        /// Combines firstEventIdx, finish and start, the reverse of the comparison order; it only
        /// needs to agree with Equals.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(Types.combineHash(Types.combineHash(0, this.firstEventIdx), this.finishInstant), this.startInstant);

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Field-by-field int equality. The IEqualityComparer overload below routes here and
        /// ignores the comparer.
        /// </summary>
        public bool Equals(SimulationEventPartition obj) => obj != null && this.startInstant == obj.startInstant && this.finishInstant == obj.finishInstant && this.firstEventIdx == obj.firstEventIdx;

        public bool Equals(object obj, IEqualityComparer comp) => this.Equals(obj as SimulationEventPartition);

        public override bool Equals(object obj) => this.Equals(obj as SimulationEventPartition);
    }

    /// <summary>A timeline-instant node's payload: the instant it marks. Structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineInstantProps : IEquatable<TimelineInstantProps>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int instant { get; }

        public TimelineInstantProps(int instant)
        {
            this.instant = instant;
        }

        /// <summary>
        /// Hash and equality read the instant alone. Two instant nodes at the same minute have
        /// equal payloads; their TimelineNode ids still tell them apart.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(0, this.instant);
        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(TimelineInstantProps obj) => obj != null && this.instant == obj.instant;
        public bool Equals(object obj, IEqualityComparer comp) => this.Equals(obj as TimelineInstantProps);
        public override bool Equals(object obj) => this.Equals(obj as TimelineInstantProps);
    }

    /// <summary>A progress-interval node's payload: partition, the stretch of simulated progress it shows. Structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ProgressIntervalProps : IEquatable<ProgressIntervalProps>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public SimulationEventPartition partition { get; }

        public ProgressIntervalProps(SimulationEventPartition partition)
        {
            this.partition = partition;
        }

        /// <summary>
        /// Equality and hashing defer to SimulationEventPartition, so two intervals with the same
        /// stretch and first event index are equal.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(0, Structural.Hash(comp, this.partition));
        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp) => obj is ProgressIntervalProps that && Structural.Eq(comp, this.partition, that.partition);
        public bool Equals(ProgressIntervalProps obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// A schedule-revised event node's payload (the point where the newer revision's changes are
    /// applied): batchId the synthetic batch id (the index of the batch in its DiffSimulation's
    /// scheduleRevisionEvents), partition the stretch it occupies (partition.startInstant is the instant it happens at).
    /// Structural equality.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleRevisedEventProps : IEquatable<ScheduleRevisedEventProps>, IStructuralEquatable
    {
        /// <summary>
        /// Holds the index b of the batch in create's loop. TimelineModule.toEventPtr uses it to
        /// read the batch back from DiffSimulation.scheduleRevisionEvents.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int batchId { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public SimulationEventPartition partition { get; }

        public ScheduleRevisedEventProps(int batchId, SimulationEventPartition partition)
        {
            this.batchId = batchId;
            this.partition = partition;
        }

        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(Types.combineHash(0, Structural.Hash(comp, this.partition)), this.batchId);
        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        /// <summary>
        /// The cheap int test on batchId runs before the partition comparison.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => obj is ScheduleRevisedEventProps that && this.batchId == that.batchId && Structural.Eq(comp, this.partition, that.partition);
        public bool Equals(ScheduleRevisedEventProps obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// An engine-event node's payload: partition, the zero-length stretch of the one simulation event it shows
    /// (partition.firstEventIdx indexes the period's DiffSimulation.events). Structural equality.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class EngineEventProps : IEquatable<EngineEventProps>, IStructuralEquatable
    {
        /// <summary>
        /// TimelineModule.toEventPtr reads partition.firstEventIdx from this payload and counts
        /// that event as played.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public SimulationEventPartition partition { get; }

        public EngineEventProps(SimulationEventPartition partition)
        {
            this.partition = partition;
        }

        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(0, Structural.Hash(comp, this.partition));
        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp) => obj is EngineEventProps that && Structural.Eq(comp, this.partition, that.partition);
        public bool Equals(EngineEventProps obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// A revision-group node's payload (the revisions of one kind under a schedule-revised event): the kind and
    /// the synthetic batch id of the revised event it belongs to. Structural equality.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleRevisionGroupProps : IEquatable<ScheduleRevisionGroupProps>, IStructuralEquatable
    {
        /// <summary>
        /// Taken from the first revision of the group in create. Revisions are grouped by kind tag,
        /// so every revision under the group has a kind equal to this one.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public SyntheticEventKind kind { get; }
        /// <summary>
        /// Copied onto the group so tryGetBatchId can answer for a group node without walking up to
        /// its revised event.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int batchId { get; }

        public ScheduleRevisionGroupProps(SyntheticEventKind kind, int batchId)
        {
            this.kind = kind;
            this.batchId = batchId;
        }

        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(Types.combineHash(0, this.batchId), Structural.Hash(comp, this.kind));
        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp) => obj is ScheduleRevisionGroupProps that && Structural.Eq(comp, this.kind, that.kind) && this.batchId == that.batchId;
        public bool Equals(ScheduleRevisionGroupProps obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// A single revision node's payload: the revision and the synthetic batch id of the revised event it
    /// belongs to. Structural equality.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleRevisionProps : IEquatable<ScheduleRevisionProps>, IStructuralEquatable
    {
        /// <summary>
        /// Compared through AnnotatedSyntheticEvent's own equality, which looks at kind and target,
        /// so sortValues do not count here either.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public AnnotatedSyntheticEvent revision { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int batchId { get; }

        public ScheduleRevisionProps(AnnotatedSyntheticEvent revision, int batchId)
        {
            this.revision = revision;
            this.batchId = batchId;
        }

        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(Types.combineHash(0, this.batchId), Structural.Hash(comp, this.revision));
        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp) => obj is ScheduleRevisionProps that && Structural.Eq(comp, this.revision, that.revision) && this.batchId == that.batchId;
        public bool Equals(ScheduleRevisionProps obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// What a timeline node shows, tags in this order: PeriodRoot 0 (the root of one period, i.e. one pair of
    /// consecutive revisions), TimelineInstant 1, ProgressInterval 2, ScheduleRevisedEvent 3, EngineEvent 4,
    /// ScheduleRevisionGroup 5, ScheduleRevision 6 (Program.correspondingNodeByKind switches on these tags). Structural equality.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class TimelineNodeType : IEquatable<TimelineNodeType>, IStructuralEquatable
    {
        /// <summary>
        /// These numbers match the tags the case subclasses pass to the base constructor.
        /// </summary>
        public static class Tags
        {
            public const int PeriodRoot = 0;
            public const int TimelineInstant = 1;
            public const int ProgressInterval = 2;
            public const int ScheduleRevisedEvent = 3;
            public const int EngineEvent = 4;
            public const int ScheduleRevisionGroup = 5;
            public const int ScheduleRevision = 6;
        }

        /// <summary>
        /// Set once per instance. Every Is test and the tag check in Equals read it.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// Internal: each case subclass below calls it with its own number, and PeriodRoot is built
        /// with 0.
        /// </summary>
        internal TimelineNodeType(int tag)
        {
            this._tag = tag;
        }

        /// <summary>
        /// The one case without data: a single shared instance whose Payload is null.
        /// </summary>
        public static TimelineNodeType PeriodRoot { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get; } = new TimelineNodeType(0);

        /// <summary>
        /// Each call builds a new object. Equality is structural, so two nodes built from equal
        /// payloads are equal even though they are different objects.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static TimelineNodeType NewTimelineInstant(TimelineInstantProps item) => new TimelineInstant(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static TimelineNodeType NewProgressInterval(ProgressIntervalProps item) => new ProgressInterval(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static TimelineNodeType NewScheduleRevisedEvent(ScheduleRevisedEventProps item) => new ScheduleRevisedEvent(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static TimelineNodeType NewEngineEvent(EngineEventProps item) => new EngineEvent(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static TimelineNodeType NewScheduleRevisionGroup(ScheduleRevisionGroupProps item) => new ScheduleRevisionGroup(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        public static TimelineNodeType NewScheduleRevision(ScheduleRevisionProps item) => new ScheduleRevision(item);

        public int Tag => this._tag;

        public bool IsPeriodRoot => this._tag == 0;
        public bool IsTimelineInstant => this._tag == 1;
        public bool IsProgressInterval => this._tag == 2;
        public bool IsScheduleRevisedEvent => this._tag == 3;
        public bool IsEngineEvent => this._tag == 4;
        public bool IsScheduleRevisionGroup => this._tag == 5;
        public bool IsScheduleRevision => this._tag == 6;

        /// <summary>The case's payload, null for PeriodRoot.</summary>
        internal virtual object Payload => null;

        /// <summary>
        /// PeriodRoot hashes to its tag, 0. Every other case mixes its tag with its payload's hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) =>
            this.Payload == null ? this._tag : Types.combineHash(this._tag, Structural.Hash(comp, this.Payload));

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// The tag test runs first, so cases with different tags are never equal. For two
        /// PeriodRoots, both payloads are null.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is TimelineNodeType that && that._tag == this._tag && Structural.Eq(comp, this.Payload, that.Payload);

        public bool Equals(TimelineNodeType obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Each case subclass passes its own tag to the base constructor and exposes its payload
        /// both as Item and through Payload. TimelineModule matches on these subclasses with type
        /// patterns and casts, while the Is tests read the tag, so a subclass and its tag must
        /// agree.
        /// </summary>
        [Serializable]
        public class TimelineInstant : TimelineNodeType
        {
            internal readonly TimelineInstantProps item;
            internal TimelineInstant(TimelineInstantProps item) : base(1) { this.item = item; }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public TimelineInstantProps Item => this.item;
            /// <summary>
            /// Base equality and hashing see the payload only through this override.
            /// </summary>
            internal override object Payload => this.item;
        }

        [Serializable]
        public class ProgressInterval : TimelineNodeType
        {
            internal readonly ProgressIntervalProps item;
            internal ProgressInterval(ProgressIntervalProps item) : base(2) { this.item = item; }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public ProgressIntervalProps Item => this.item;
            internal override object Payload => this.item;
        }

        [Serializable]
        public class ScheduleRevisedEvent : TimelineNodeType
        {
            internal readonly ScheduleRevisedEventProps item;
            internal ScheduleRevisedEvent(ScheduleRevisedEventProps item) : base(3) { this.item = item; }
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            public ScheduleRevisedEventProps Item => this.item;
            internal override object Payload => this.item;
        }

        /// <summary>
        /// TimelineModule.toEventPtr matches this subclass so it can count the engine event as
        /// played.
        /// </summary>
        [Serializable]
        public class EngineEvent : TimelineNodeType
        {
            internal readonly EngineEventProps item;
            internal EngineEvent(EngineEventProps item) : base(4) { this.item = item; }
            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            public EngineEventProps Item => this.item;
            internal override object Payload => this.item;
        }

        [Serializable]
        public class ScheduleRevisionGroup : TimelineNodeType
        {
            internal readonly ScheduleRevisionGroupProps item;
            internal ScheduleRevisionGroup(ScheduleRevisionGroupProps item) : base(5) { this.item = item; }
            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            public ScheduleRevisionGroupProps Item => this.item;
            internal override object Payload => this.item;
        }

        /// <summary>
        /// TimelineModule.sortRevisionKind casts every child of a revision group to this subclass.
        /// </summary>
        [Serializable]
        public class ScheduleRevision : TimelineNodeType
        {
            internal readonly ScheduleRevisionProps item;
            internal ScheduleRevision(ScheduleRevisionProps item) : base(6) { this.item = item; }
            [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
            public ScheduleRevisionProps Item => this.item;
            internal override object Payload => this.item;
        }
    }

    /// <summary>
    /// One row of the timeline: its id (its index in Timeline.nodes and the id the timeline list box
    /// selects), what it shows (nodeType), the period it belongs to, the instants it spans (equal for an event;
    /// for a progress interval or revised event the same as its payload's startInstant/finishInstant), its parent's id
    /// (ValueNone for a period root) and its children in timeline order (a revised event's children are
    /// its revision groups, a group's children its revisions; TimelineModule.sortRevisionKind reorders a
    /// group's children in place). isCollapsed is the row's state in the timeline list, set by the list
    /// when the row is folded (its descendants then show as it, TimelineModule.bubbleUpCollapsed); it takes
    /// no part in equality. Structural equality.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineNode : IEquatable<TimelineNode>, IStructuralEquatable
    {
        /// <summary>
        /// Mutable, and left out of GetHashCode as well as Equals, so folding a row does not change
        /// its hash. getVisibleRows and bubbleUpCollapsed read it.
        /// </summary>
        public bool isCollapsed { get; set; }

        /// <summary>
        /// For nodes built by TimelineModule.create, this equals the node's index in
        /// Timeline.nodes, because create reserves the slot before building the node.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int id { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TimelineNodeType nodeType { get; }
        /// <summary>
        /// The index of the period in Timeline.periodRoots and in the simulated dataset's diffSims.
        /// toEventPtr uses it to pick the DiffSimulation.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public int periodId { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public int startInstant { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public int finishInstant { get; }
        /// <summary>
        /// In create, this is ValueNone only for period roots. bubbleUpCollapsed follows these ids
        /// up to the root.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 5)] public FSharpValueOption<int> parentId { get; }
        /// <summary>
        /// Stored as given: sortRevisionKind sorts a group's array in place. Since children count
        /// in Equals and GetHashCode below, a group node's hash can differ before and after such a
        /// sort.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 6)] public TimelineNode[] children { get; }

        public TimelineNode(int id, TimelineNodeType nodeType, int periodId, int startInstant, int finishInstant, FSharpValueOption<int> parentId, TimelineNode[] children)
        {
            this.id = id;
            this.nodeType = nodeType;
            this.periodId = periodId;
            this.startInstant = startInstant;
            this.finishInstant = finishInstant;
            this.parentId = parentId;
            this.children = children;
        }

        /// <summary>
        /// Mixes children first and id last. Children are hashed through Structural.Hash with the
        /// same comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = Types.combineHash(0, Structural.Hash(comp, this.children));
            h = Types.combineHash(h, this.parentId.GetHashCode(comp));
            h = Types.combineHash(h, this.finishInstant);
            h = Types.combineHash(h, this.startInstant);
            h = Types.combineHash(h, this.periodId);
            h = Types.combineHash(h, Structural.Hash(comp, this.nodeType));
            return Types.combineHash(h, this.id);
        }

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// The cheap int fields are tested before the payload, the parent option and the children
        /// array.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is TimelineNode that
            && this.id == that.id && Structural.Eq(comp, this.nodeType, that.nodeType) && this.periodId == that.periodId
            && this.startInstant == that.startInstant && this.finishInstant == that.finishInstant
            && this.parentId.Equals(that.parentId, comp) && Structural.Eq(comp, this.children, that.children);

        public bool Equals(TimelineNode obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// The event nodes of one period, each array in timeline order: all of them (period root excluded), then
    /// the timeline instants, the progress intervals, the schedule-revised events and the engine events.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineEventNodes
    {
        /// <summary>
        /// In TimelineModule.create this wraps the same array as the period root's children. It
        /// holds the root's direct children only, so revision groups and revisions below revised
        /// events are not in it.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public TypedIndexArray<TimelineNode> allNodes { get; }
        /// <summary>
        /// This array and the three below are filters of those children by node type, keeping their
        /// order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TimelineNode[] instantNodes { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public TimelineNode[] progressIntervalNodes { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public TimelineNode[] scheduleRevisedEventNodes { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public TimelineNode[] engineEventNodes { get; }

        public TimelineEventNodes(TypedIndexArray<TimelineNode> allNodes, TimelineNode[] instantNodes, TimelineNode[] progressIntervalNodes, TimelineNode[] scheduleRevisedEventNodes, TimelineNode[] engineEventNodes)
        {
            this.allNodes = allNodes;
            this.instantNodes = instantNodes;
            this.progressIntervalNodes = progressIntervalNodes;
            this.scheduleRevisedEventNodes = scheduleRevisedEventNodes;
            this.engineEventNodes = engineEventNodes;
        }
    }

    /// <summary>
    /// The timeline of a partitioned dataset (PartitionedDataset.timeline): every node by id (nodes[i].id == i),
    /// each period's root node and event nodes by period id, the largest push/pull of the target finish over
    /// its nodes (minutes; 0 when nothing moved it), and the partition scheme it was built with. Built once
    /// per analysis and compared by reference.
    /// </summary>
    [Serializable]
    [ReferenceEquality]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Timeline
    {
        /// <summary>
        /// Slot i holds the node with id i, so TimelineNodePtr.Node, bubbleUpCollapsed and the tree
        /// walks index it directly by id.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public TypedIndexArray<TimelineNode> nodes { get; }
        /// <summary>
        /// Indexed by period id. Each root spans its period from the older revision's data date to
        /// the newer one's.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<TimelineNode> periodRoots { get; }
        /// <summary>
        /// Indexed by period id, like periodRoots. The query functions of TimelineModule scan it
        /// instead of walking the node tree.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<TimelineEventNodes> timelineEventNodesByPeriod { get; }
        /// <summary>
        /// create starts it at 0 and only raises it with absolute differences, so it is never
        /// negative.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)] public int maxPushPullSize { get; }
        /// <summary>
        /// The scheme create's shows test used to choose which engine events got their own nodes.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)] public TimelinePartitionScheme partitionScheme { get; }

        public Timeline(TypedIndexArray<TimelineNode> nodes, TypedIndexArray<TimelineNode> periodRoots, TypedIndexArray<TimelineEventNodes> timelineEventNodesByPeriod, int maxPushPullSize, TimelinePartitionScheme partitionScheme)
        {
            this.nodes = nodes;
            this.periodRoots = periodRoots;
            this.timelineEventNodesByPeriod = timelineEventNodesByPeriod;
            this.maxPushPullSize = maxPushPullSize;
            this.partitionScheme = partitionScheme;
        }
    }

    /// <summary>
    /// A selected point of a timeline: the timeline, the selected node's id and the selected instant
    /// (which may lie anywhere within the node). Equal when the timeline is the same object and the id and
    /// instant are equal.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineNodePtr : IEquatable<TimelineNodePtr>, IStructuralEquatable
    {
        /// <summary>
        /// Compared by reference in Equals, matching Timeline's reference equality. Pointers into
        /// two timelines built from the same data are therefore not equal.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Timeline timeline { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int nodeId { get; }
        /// <summary>
        /// May lie anywhere inside the node's span. toEventPtr uses it only when the node is a
        /// period root, a timeline instant or a progress interval.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public int instant { get; }

        public TimelineNodePtr(Timeline timeline, int nodeId, int instant)
        {
            this.timeline = timeline;
            this.nodeId = nodeId;
            this.instant = instant;
        }

        /// <summary>The node the pointer selects.</summary>
        public TimelineNode Node => this.timeline.nodes.rawArrayUnsafe[this.nodeId];

        /// <summary>
        /// The identity hash of the timeline matches the ReferenceEquals test in Equals. A null
        /// timeline contributes 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) =>
            Types.combineHash(Types.combineHash(Types.combineHash(0, this.instant), this.nodeId), this.timeline == null ? 0 : RuntimeHelpers.GetHashCode(this.timeline));

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Tests the timeline by reference, then the two ints.
        /// </summary>
        public bool Equals(TimelineNodePtr obj) =>
            obj != null && ReferenceEquals(this.timeline, obj.timeline) && this.nodeId == obj.nodeId && this.instant == obj.instant;

        public bool Equals(object obj, IEqualityComparer comp) => this.Equals(obj as TimelineNodePtr);

        public override bool Equals(object obj) => this.Equals(obj as TimelineNodePtr);
    }

    /// <summary>
    /// A point of the simulation behind a timeline: diffId the diff (period) id and eventIdx the number of that
    /// DiffSimulation's events played back to reach it. The schedule caches key their inputs and outputs on
    /// diffId. Structural equality and ordering.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineEventPtr : IEquatable<TimelineEventPtr>, IStructuralEquatable, IComparable<TimelineEventPtr>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The index into diffSims, the same number as the periodId of the timeline nodes it was
        /// made from.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int diffId { get; }
        /// <summary>
        /// A count, not an index: 0 means no event has been played, and convertToSimPtr then uses
        /// the older revision's data date.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int eventIdx { get; }

        public TimelineEventPtr(int diffId, int eventIdx)
        {
            this.diffId = diffId;
            this.eventIdx = eventIdx;
        }

        /// <summary>
        /// Compares the diff first, then the event count. Example: (1, 0) sorts after (0, 57).
        /// </summary>
        public int CompareTo(TimelineEventPtr obj)
        {
            if (obj == null) return 1;
            int c = this.diffId.CompareTo(obj.diffId);
            return c != 0 ? c : this.eventIdx.CompareTo(obj.eventIdx);
        }

        public int CompareTo(object obj) => this.CompareTo((TimelineEventPtr)obj);

        public int CompareTo(object obj, IComparer comp) => this.CompareTo((TimelineEventPtr)obj);

        public int GetHashCode(IEqualityComparer comp) => Types.combineHash(Types.combineHash(0, this.eventIdx), this.diffId);

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(TimelineEventPtr obj) => obj != null && this.diffId == obj.diffId && this.eventIdx == obj.eventIdx;

        public bool Equals(object obj, IEqualityComparer comp) => this.Equals(obj as TimelineEventPtr);

        public override bool Equals(object obj) => this.Equals(obj as TimelineEventPtr);
    }

    /// <summary>Queries over a Timeline and the revision sort keys of the timeline list.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TimelineModule
    {
        /// <summary>
        /// How the revisions of each kind are ordered in the timeline list: 26 (key, direction) levels,
        /// structureChangedLevel1..lagChangedLevel3, in SyntheticEventKind order, each named &lt;kind&gt;Level&lt;n&gt; — StructureChanged 3,
        /// CalendarEdited 1, CalendarReassigned 2, ActivityTypeChanged 2, ConstraintChanged 2, ActualStartImproperlyChanged 2,
        /// ActualFinishImproperlyChanged 2, ForecastDurationChanged 3, SuspendResumeChanged 2, ActivityWbsNodeChanged 2,
        /// ActivityNameChanged 2, LagChanged 3. The PascalCase properties
        /// are the views the sort-settings bindings show (Program.RevisionSortKeyBindings.cs): each kind's key labels, and each
        /// level's key as a position in the kind's key array and its direction as a bool. Structural equality.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class RevisionSortKeys : IEquatable<RevisionSortKeys>, IStructuralEquatable
        {
            /// <summary>Number of levels of each kind, by SyntheticEventKind tag.</summary>
            internal static readonly int[] levelsOfKind = { 3, 1, 2, 2, 2, 2, 2, 3, 2, 2, 2, 3 };

            /// <summary>Position of each kind's first level among the 26, by SyntheticEventKind tag.</summary>
            internal static readonly int[] firstLevelOfKind = { 0, 3, 4, 6, 8, 10, 12, 14, 17, 19, 21, 23 };

            /// <summary>
            /// Holds all 26 levels in one array in SyntheticEventKind order. The named properties,
            /// levelIndex and TimelineModule.sortRevisionKind read it by these fixed positions.
            /// </summary>
            internal readonly ValueTuple<RevisionKey, RevisionKeyDirection>[] levels;

            /// <summary>
            /// Each property reads a fixed slot, and the slots follow firstLevelOfKind. Example:
            /// calendarReassignedLevel1 is slot 4, because CalendarEditedKind before it has one
            /// level, at slot 3.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)] public ValueTuple<RevisionKey, RevisionKeyDirection> structureChangedLevel1 => this.levels[0];
            [CompilationMapping(SourceConstructFlags.Field, 1)] public ValueTuple<RevisionKey, RevisionKeyDirection> structureChangedLevel2 => this.levels[1];
            [CompilationMapping(SourceConstructFlags.Field, 2)] public ValueTuple<RevisionKey, RevisionKeyDirection> structureChangedLevel3 => this.levels[2];
            [CompilationMapping(SourceConstructFlags.Field, 3)] public ValueTuple<RevisionKey, RevisionKeyDirection> calendarEditedLevel1 => this.levels[3];
            [CompilationMapping(SourceConstructFlags.Field, 4)] public ValueTuple<RevisionKey, RevisionKeyDirection> calendarReassignedLevel1 => this.levels[4];
            [CompilationMapping(SourceConstructFlags.Field, 5)] public ValueTuple<RevisionKey, RevisionKeyDirection> calendarReassignedLevel2 => this.levels[5];
            [CompilationMapping(SourceConstructFlags.Field, 6)] public ValueTuple<RevisionKey, RevisionKeyDirection> activityTypeChangedLevel1 => this.levels[6];
            [CompilationMapping(SourceConstructFlags.Field, 7)] public ValueTuple<RevisionKey, RevisionKeyDirection> activityTypeChangedLevel2 => this.levels[7];
            [CompilationMapping(SourceConstructFlags.Field, 8)] public ValueTuple<RevisionKey, RevisionKeyDirection> constraintChangedLevel1 => this.levels[8];
            [CompilationMapping(SourceConstructFlags.Field, 9)] public ValueTuple<RevisionKey, RevisionKeyDirection> constraintChangedLevel2 => this.levels[9];
            [CompilationMapping(SourceConstructFlags.Field, 10)] public ValueTuple<RevisionKey, RevisionKeyDirection> actualStartImproperlyChangedLevel1 => this.levels[10];
            [CompilationMapping(SourceConstructFlags.Field, 11)] public ValueTuple<RevisionKey, RevisionKeyDirection> actualStartImproperlyChangedLevel2 => this.levels[11];
            [CompilationMapping(SourceConstructFlags.Field, 12)] public ValueTuple<RevisionKey, RevisionKeyDirection> actualFinishImproperlyChangedLevel1 => this.levels[12];
            [CompilationMapping(SourceConstructFlags.Field, 13)] public ValueTuple<RevisionKey, RevisionKeyDirection> actualFinishImproperlyChangedLevel2 => this.levels[13];
            [CompilationMapping(SourceConstructFlags.Field, 14)] public ValueTuple<RevisionKey, RevisionKeyDirection> forecastDurationChangedLevel1 => this.levels[14];
            [CompilationMapping(SourceConstructFlags.Field, 15)] public ValueTuple<RevisionKey, RevisionKeyDirection> forecastDurationChangedLevel2 => this.levels[15];
            [CompilationMapping(SourceConstructFlags.Field, 16)] public ValueTuple<RevisionKey, RevisionKeyDirection> forecastDurationChangedLevel3 => this.levels[16];
            [CompilationMapping(SourceConstructFlags.Field, 17)] public ValueTuple<RevisionKey, RevisionKeyDirection> suspendResumeChangedLevel1 => this.levels[17];
            [CompilationMapping(SourceConstructFlags.Field, 18)] public ValueTuple<RevisionKey, RevisionKeyDirection> suspendResumeChangedLevel2 => this.levels[18];
            [CompilationMapping(SourceConstructFlags.Field, 19)] public ValueTuple<RevisionKey, RevisionKeyDirection> activityWbsNodeChangedLevel1 => this.levels[19];
            [CompilationMapping(SourceConstructFlags.Field, 20)] public ValueTuple<RevisionKey, RevisionKeyDirection> activityWbsNodeChangedLevel2 => this.levels[20];
            [CompilationMapping(SourceConstructFlags.Field, 21)] public ValueTuple<RevisionKey, RevisionKeyDirection> activityNameChangedLevel1 => this.levels[21];
            [CompilationMapping(SourceConstructFlags.Field, 22)] public ValueTuple<RevisionKey, RevisionKeyDirection> activityNameChangedLevel2 => this.levels[22];
            [CompilationMapping(SourceConstructFlags.Field, 23)] public ValueTuple<RevisionKey, RevisionKeyDirection> lagChangedLevel1 => this.levels[23];
            [CompilationMapping(SourceConstructFlags.Field, 24)] public ValueTuple<RevisionKey, RevisionKeyDirection> lagChangedLevel2 => this.levels[24];
            [CompilationMapping(SourceConstructFlags.Field, 25)] public ValueTuple<RevisionKey, RevisionKeyDirection> lagChangedLevel3 => this.levels[25];

            /// <summary>
            /// The parameters are copied into a new array in declaration order, which must stay the
            /// same as the slot order of the properties above.
            /// </summary>
            public RevisionSortKeys(
                ValueTuple<RevisionKey, RevisionKeyDirection> structureChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> structureChangedLevel2, ValueTuple<RevisionKey, RevisionKeyDirection> structureChangedLevel3,
                ValueTuple<RevisionKey, RevisionKeyDirection> calendarEditedLevel1,
                ValueTuple<RevisionKey, RevisionKeyDirection> calendarReassignedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> calendarReassignedLevel2,
                ValueTuple<RevisionKey, RevisionKeyDirection> activityTypeChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> activityTypeChangedLevel2,
                ValueTuple<RevisionKey, RevisionKeyDirection> constraintChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> constraintChangedLevel2,
                ValueTuple<RevisionKey, RevisionKeyDirection> actualStartImproperlyChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> actualStartImproperlyChangedLevel2,
                ValueTuple<RevisionKey, RevisionKeyDirection> actualFinishImproperlyChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> actualFinishImproperlyChangedLevel2,
                ValueTuple<RevisionKey, RevisionKeyDirection> forecastDurationChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> forecastDurationChangedLevel2, ValueTuple<RevisionKey, RevisionKeyDirection> forecastDurationChangedLevel3,
                ValueTuple<RevisionKey, RevisionKeyDirection> suspendResumeChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> suspendResumeChangedLevel2,
                ValueTuple<RevisionKey, RevisionKeyDirection> activityWbsNodeChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> activityWbsNodeChangedLevel2,
                ValueTuple<RevisionKey, RevisionKeyDirection> activityNameChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> activityNameChangedLevel2,
                ValueTuple<RevisionKey, RevisionKeyDirection> lagChangedLevel1, ValueTuple<RevisionKey, RevisionKeyDirection> lagChangedLevel2, ValueTuple<RevisionKey, RevisionKeyDirection> lagChangedLevel3)
                : this(new[] { structureChangedLevel1, structureChangedLevel2, structureChangedLevel3, calendarEditedLevel1, calendarReassignedLevel1, calendarReassignedLevel2, activityTypeChangedLevel1, activityTypeChangedLevel2, constraintChangedLevel1, constraintChangedLevel2, actualStartImproperlyChangedLevel1, actualStartImproperlyChangedLevel2, actualFinishImproperlyChangedLevel1, actualFinishImproperlyChangedLevel2, forecastDurationChangedLevel1, forecastDurationChangedLevel2, forecastDurationChangedLevel3, suspendResumeChangedLevel1, suspendResumeChangedLevel2, activityWbsNodeChangedLevel1, activityWbsNodeChangedLevel2, activityNameChangedLevel1, activityNameChangedLevel2, lagChangedLevel1, lagChangedLevel2, lagChangedLevel3 })
            {
            }

            /// <summary>
            /// Stores the array as passed. withLevel hands it a fresh clone, and defaultLevels
            /// hands it a new array of 26.
            /// </summary>
            internal RevisionSortKeys(ValueTuple<RevisionKey, RevisionKeyDirection>[] levels)
            {
                this.levels = levels;
            }

            /// <summary>Position among the 26 levels of level keyNum (1-based) of a kind; throws for a level the kind does not have.</summary>
            internal static int levelIndex(SyntheticEventKind kind, int keyNum)
            {
                // keyNum is 1-based and limited by the kind's level count. Example:
                // CalendarEditedKind has one level, so keyNum 2 throws ArgumentOutOfRangeException
                // with a message naming the kind and its count.
                if (keyNum < 1 || keyNum > levelsOfKind[kind.Tag])
                {
                    throw new ArgumentOutOfRangeException(nameof(keyNum), keyNum, $"{kind} has {levelsOfKind[kind.Tag]} sort levels");
                }
                // Example: ForecastDurationChangedKind (tag 7) with keyNum 2 gives
                // firstLevelOfKind[7] = 14, plus 2, minus 1, which is 15, the slot of
                // forecastDurationChangedLevel2.
                return firstLevelOfKind[kind.Tag] + keyNum - 1;
            }

            /// <summary>A copy with level keyNum of a kind replaced.</summary>
            internal RevisionSortKeys withLevel(SyntheticEventKind kind, int keyNum, Func<ValueTuple<RevisionKey, RevisionKeyDirection>, ValueTuple<RevisionKey, RevisionKeyDirection>> change)
            {
                // Cloning leaves this instance unchanged, so any other holder of it keeps the old
                // levels.
                var copy = (ValueTuple<RevisionKey, RevisionKeyDirection>[])this.levels.Clone();
                int i = levelIndex(kind, keyNum);
                // change receives the old level, so a caller can replace only the key or only the
                // direction, as updateRevisionKey and updateRevisionKeyDirection do.
                copy[i] = change(copy[i]);
                return new RevisionSortKeys(copy);
            }

            /// <summary>
            /// Linear search for the level's key in the given key array, comparing with F# generic
            /// equality. It returns the first matching position.
            /// </summary>
            private static int indexOf(RevisionKey[] keys, ValueTuple<RevisionKey, RevisionKeyDirection> level)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(keys[i], level.Item1)) return i;
                }
                // Reached when the level holds a key that is not in the array passed in, for
                // example a key from another kind's array. Every Index getter for that level then
                // throws.
                throw new KeyNotFoundException("the sort key is not one of the kind's keys");
            }

            /// <summary>
            /// Any direction other than RevisionKeyDirection.Ascending reads as false.
            /// </summary>
            private static bool isAscending(ValueTuple<RevisionKey, RevisionKeyDirection> level) =>
                LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(level.Item2, RevisionKeyDirection.Ascending);

            /// <summary>
            /// The Keys getters return label arrays from Program, while the Index getters search
            /// the separate key arrays.
            /// </summary>
            public string[] NetworkRevisedKeys => Program.networkRevisedKeyLabels;
            /// <summary>
            /// The NetworkRevised views read the StructureChangedKind levels. Each read repeats the
            /// linear search.
            /// </summary>
            public int NetworkRevised1Index => indexOf(Program.networkRevisedKeys, this.structureChangedLevel1);
            public bool NetworkRevised1IsAscending => isAscending(this.structureChangedLevel1);
            public int NetworkRevised2Index => indexOf(Program.networkRevisedKeys, this.structureChangedLevel2);
            public bool NetworkRevised2IsAscending => isAscending(this.structureChangedLevel2);
            public int NetworkRevised3Index => indexOf(Program.networkRevisedKeys, this.structureChangedLevel3);
            public bool NetworkRevised3IsAscending => isAscending(this.structureChangedLevel3);

            /// <summary>
            /// CalendarEditedKind has one level, so only one index and one direction view exist for
            /// it.
            /// </summary>
            public string[] CalendarDefinitionRevisedKeys => Program.calendarDefinitionRevisedKeyLabels;
            public int CalendarDefinitionRevised1Index => indexOf(Program.calendarDefinitionRevisedKeys, this.calendarEditedLevel1);
            public bool CalendarDefinitionRevised1IsAscending => isAscending(this.calendarEditedLevel1);

            /// <summary>
            /// Eight kinds share Program.activityBeforeAfterFloatKeys and its labels:
            /// CalendarReassigned, ActivityTypeChanged, ConstraintChanged, both actual-date kinds,
            /// SuspendResumeChanged, ActivityWbsNodeChanged and ActivityNameChanged.
            /// </summary>
            public string[] CalendarAssignmentRevisedKeys => Program.activityBeforeAfterFloatLabels;
            public int CalendarAssignmentRevised1Index => indexOf(Program.activityBeforeAfterFloatKeys, this.calendarReassignedLevel1);
            public bool CalendarAssignmentRevised1IsAscending => isAscending(this.calendarReassignedLevel1);
            public int CalendarAssignmentRevised2Index => indexOf(Program.activityBeforeAfterFloatKeys, this.calendarReassignedLevel2);
            public bool CalendarAssignmentRevised2IsAscending => isAscending(this.calendarReassignedLevel2);

            public string[] ActivityTypeRevisedKeys => Program.activityBeforeAfterFloatLabels;
            public int ActivityTypeRevised1Index => indexOf(Program.activityBeforeAfterFloatKeys, this.activityTypeChangedLevel1);
            public bool ActivityTypeRevised1IsAscending => isAscending(this.activityTypeChangedLevel1);
            public int ActivityTypeRevised2Index => indexOf(Program.activityBeforeAfterFloatKeys, this.activityTypeChangedLevel2);
            public bool ActivityTypeRevised2IsAscending => isAscending(this.activityTypeChangedLevel2);

            public string[] ConstraintRevisedKeys => Program.activityBeforeAfterFloatLabels;
            public int ConstraintRevised1Index => indexOf(Program.activityBeforeAfterFloatKeys, this.constraintChangedLevel1);
            public bool ConstraintRevised1IsAscending => isAscending(this.constraintChangedLevel1);
            public int ConstraintRevised2Index => indexOf(Program.activityBeforeAfterFloatKeys, this.constraintChangedLevel2);
            public bool ConstraintRevised2IsAscending => isAscending(this.constraintChangedLevel2);

            public string[] ActualStartRevisedKeys => Program.activityBeforeAfterFloatLabels;
            public int ActualStartRevised1Index => indexOf(Program.activityBeforeAfterFloatKeys, this.actualStartImproperlyChangedLevel1);
            public bool ActualStartRevised1IsAscending => isAscending(this.actualStartImproperlyChangedLevel1);
            public int ActualStartRevised2Index => indexOf(Program.activityBeforeAfterFloatKeys, this.actualStartImproperlyChangedLevel2);
            public bool ActualStartRevised2IsAscending => isAscending(this.actualStartImproperlyChangedLevel2);

            public string[] ActualFinishRevisedKeys => Program.activityBeforeAfterFloatLabels;
            public int ActualFinishRevised1Index => indexOf(Program.activityBeforeAfterFloatKeys, this.actualFinishImproperlyChangedLevel1);
            public bool ActualFinishRevised1IsAscending => isAscending(this.actualFinishImproperlyChangedLevel1);
            public int ActualFinishRevised2Index => indexOf(Program.activityBeforeAfterFloatKeys, this.actualFinishImproperlyChangedLevel2);
            public bool ActualFinishRevised2IsAscending => isAscending(this.actualFinishImproperlyChangedLevel2);

            /// <summary>
            /// ForecastDurationChangedKind has its own key and label arrays and three levels.
            /// </summary>
            public string[] ForecastDurationChangedKeys => Program.forecastDurationChangedKeyLabels;
            public int ForecastDurationChanged1Index => indexOf(Program.forecastDurationChangedKeys, this.forecastDurationChangedLevel1);
            public bool ForecastDurationChanged1IsAscending => isAscending(this.forecastDurationChangedLevel1);
            public int ForecastDurationChanged2Index => indexOf(Program.forecastDurationChangedKeys, this.forecastDurationChangedLevel2);
            public bool ForecastDurationChanged2IsAscending => isAscending(this.forecastDurationChangedLevel2);
            public int ForecastDurationChanged3Index => indexOf(Program.forecastDurationChangedKeys, this.forecastDurationChangedLevel3);
            public bool ForecastDurationChanged3IsAscending => isAscending(this.forecastDurationChangedLevel3);

            /// <summary>
            /// The SuspedResume views read the suspendResumeChanged levels.
            /// </summary>
            public string[] SuspedResumeRevisedKeys => Program.activityBeforeAfterFloatLabels;
            public int SuspedResumeRevised1Index => indexOf(Program.activityBeforeAfterFloatKeys, this.suspendResumeChangedLevel1);
            public bool SuspedResumeRevised1IsAscending => isAscending(this.suspendResumeChangedLevel1);
            public int SuspedResumeRevised2Index => indexOf(Program.activityBeforeAfterFloatKeys, this.suspendResumeChangedLevel2);
            public bool SuspedResumeRevised2IsAscending => isAscending(this.suspendResumeChangedLevel2);

            public string[] WbsAssignmentRevisedKeys => Program.activityBeforeAfterFloatLabels;
            public int WbsAssignmentRevised1Index => indexOf(Program.activityBeforeAfterFloatKeys, this.activityWbsNodeChangedLevel1);
            public bool WbsAssignmentRevised1IsAscending => isAscending(this.activityWbsNodeChangedLevel1);
            public int WbsAssignmentRevised2Index => indexOf(Program.activityBeforeAfterFloatKeys, this.activityWbsNodeChangedLevel2);
            public bool WbsAssignmentRevised2IsAscending => isAscending(this.activityWbsNodeChangedLevel2);

            public string[] ActivityNameChangedKeys => Program.activityBeforeAfterFloatLabels;
            public int ActivityNameChanged1Index => indexOf(Program.activityBeforeAfterFloatKeys, this.activityNameChangedLevel1);
            public bool ActivityNameChanged1IsAscending => isAscending(this.activityNameChangedLevel1);
            public int ActivityNameChanged2Index => indexOf(Program.activityBeforeAfterFloatKeys, this.activityNameChangedLevel2);
            public bool ActivityNameChanged2IsAscending => isAscending(this.activityNameChangedLevel2);

            /// <summary>
            /// LagChangedKind has three levels over Program.lagChangedKeys, and each level is
            /// searched separately.
            /// </summary>
            public string[] LagChangedKeys => Program.lagChangedKeyLabels;
            public int LagChanged1Index => indexOf(Program.lagChangedKeys, this.lagChangedLevel1);
            public bool LagChanged1IsAscending => isAscending(this.lagChangedLevel1);
            public int LagChanged2Index => indexOf(Program.lagChangedKeys, this.lagChangedLevel2);
            public bool LagChanged2IsAscending => isAscending(this.lagChangedLevel2);
            public int LagChanged3Index => indexOf(Program.lagChangedKeys, this.lagChangedLevel3);
            public bool LagChanged3IsAscending => isAscending(this.lagChangedLevel3);

            /// <summary>
            /// Runs from the last level to the first, mixing each level's direction with its key.
            /// Like Equals, it reads every slot.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int h = 0;
                for (int i = this.levels.Length - 1; i >= 0; i--)
                {
                    h = Types.combineHash(h, Types.combineHash(Structural.Hash(comp, this.levels[i].Item2), Structural.Hash(comp, this.levels[i].Item1)));
                }
                return h;
            }

            public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// A null or non-RevisionSortKeys argument gives false. Otherwise the levels are
            /// compared slot by slot, stopping at the first key or direction that differs. Both
            /// arrays are read at this instance's length, which matches because every constructor
            /// use shown here yields 26 levels.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is RevisionSortKeys that)) return false;
                for (int i = 0; i < this.levels.Length; i++)
                {
                    if (!Structural.Eq(comp, this.levels[i].Item1, that.levels[i].Item1) || !Structural.Eq(comp, this.levels[i].Item2, that.levels[i].Item2)) return false;
                }
                return true;
            }

            public bool Equals(RevisionSortKeys obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

            public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>The keys with level keyNum (1-based) of a kind sorting by key instead, its direction kept.</summary>
        public static RevisionSortKeys updateRevisionKey(SyntheticEventKind kind, int keyNum, RevisionKey key, RevisionSortKeys keys) =>
            keys.withLevel(kind, keyNum, level => (key, level.Item2));

        /// <summary>The keys with level keyNum (1-based) of a kind sorting in direction dir, its key kept.</summary>
        public static RevisionSortKeys updateRevisionKeyDirection(SyntheticEventKind kind, int keyNum, RevisionKeyDirection dir, RevisionSortKeys keys) =>
            keys.withLevel(kind, keyNum, level => (level.Item1, dir));

        /// <summary>
        /// The sort keys the timeline list starts with: level n of each kind sorts ascending by the kind's
        /// n-th key (Program.networkRevisedKeys and the other key arrays; lags have three levels and two
        /// keys, so their level 3 repeats the last).
        /// </summary>
        public static RevisionSortKeys defaultRevisionSortKeys { get; } = new RevisionSortKeys(defaultLevels());

        /// <summary>
        /// Builds the default levels by walking the kinds in tag order and each kind's levels in
        /// order. The count comes from levelsOfKind, so the result lines up with firstLevelOfKind.
        /// </summary>
        private static ValueTuple<RevisionKey, RevisionKeyDirection>[] defaultLevels()
        {
            // One key array per kind in SyntheticEventKind tag order. Position tag must hold the
            // same array that kind's Index getters and RevisionSortKeyModule setters use.
            RevisionKey[][] keysOfKind =
            {
                Program.networkRevisedKeys, Program.calendarDefinitionRevisedKeys, Program.activityBeforeAfterFloatKeys,
                Program.activityBeforeAfterFloatKeys, Program.activityBeforeAfterFloatKeys, Program.activityBeforeAfterFloatKeys,
                Program.activityBeforeAfterFloatKeys, Program.forecastDurationChangedKeys, Program.activityBeforeAfterFloatKeys,
                Program.activityBeforeAfterFloatKeys, Program.activityBeforeAfterFloatKeys, Program.lagChangedKeys
            };
            // Collected in a list, then copied to the array the internal constructor stores.
            var levels = new List<ValueTuple<RevisionKey, RevisionKeyDirection>>();
            for (int tag = 0; tag < keysOfKind.Length; tag++)
            {
                for (int n = 0; n < RevisionSortKeys.levelsOfKind[tag]; n++)
                {
                    // Level n takes the kind's n-th key, clamped to the last key. Example: a
                    // two-key array with three levels gives n = 0, 1, 2 the keys at positions 0, 1
                    // and 1.
                    levels.Add((keysOfKind[tag][Math.Min(n, keysOfKind[tag].Length - 1)], RevisionKeyDirection.Ascending));
                }
            }
            // The order of additions gives slots 0 to 25, the same order in which the public
            // constructor lists its parameters.
            return levels.ToArray();
        }

        /// <summary>
        /// Reorders the revision rows of a kind in the timeline list by the sort keys: under every revision
        /// group of the kind, the revisions by their value for the kind's level 1 key, then level 2..., each
        /// in its direction, ties by target (TimelineNode.children is sorted in place); then the list shows
        /// its rows again.
        /// </summary>
        public static Unit sortRevisionKind(Controls.SuperListBoxController listBox, SyntheticEventKind kind, RevisionSortKeys keys, Timeline timeline)
        {
            // The kind's levels are a slice of keys.levels. Example: LagChangedKind (tag 11)
            // starts at slot 23 and has 3 levels, so it takes slots 23 to 25.
            int first = RevisionSortKeys.firstLevelOfKind[kind.Tag];
            // A view over keys.levels, not a copy.
            var levels = new ArraySegment<ValueTuple<RevisionKey, RevisionKeyDirection>>(keys.levels, first, RevisionSortKeys.levelsOfKind[kind.Tag]);
            // Compares two revision rows level by level. The first level whose values differ
            // decides, with its sign flipped for a descending level. If every level ties, target
            // and then node id decide, so rows with different ids never compare equal and the
            // result does not depend on the order Array.Sort meets them in.
            Comparison<TimelineNode> byKeys = (a, b) =>
            {
                // In create, every child of a revision group is a ScheduleRevision node, so the
                // cast holds for the arrays sorted here.
                var x = ((TimelineNodeType.ScheduleRevision)a.nodeType).item.revision;
                var y = ((TimelineNodeType.ScheduleRevision)b.nodeType).item.revision;
                foreach (var level in levels)
                {
                    // valueOf reads 0 for a key the revision has no value for, so such a revision
                    // sorts as if its value were 0.
                    int c = x.valueOf(level.Item1).CompareTo(y.valueOf(level.Item1));
                    // Example: levels (K1 ascending, K2 descending); x has K1 5 and K2 3, y has K1
                    // 5 and K2 7. Level 1 ties; level 2 compares 3 with 7, which is negative and
                    // is flipped to positive, so x comes after y.
                    if (c != 0) return level.Item2.IsAscending ? c : -c;
                }
                // The tie-breaks use ints only: target ascending, whatever the levels' directions,
                // then node id.
                int t = x.target.CompareTo(y.target);
                return t != 0 ? t : a.id.CompareTo(b.id);
            };
            // Every period and every revised event in it is visited, since each batch has its own
            // group of the kind.
            foreach (var period in timeline.timelineEventNodesByPeriod.rawArrayUnsafe)
            {
                foreach (var revised in period.scheduleRevisedEventNodes)
                {
                    // A batch with no revision of this kind has no such group and is skipped.
                    var group = getScheduleRevisionGroupNodeOfKind(kind, revised);
                    // Sorting in place rewrites the group node's children array, which
                    // getVisibleRows reads on its next call.
                    if (group.IsSome) System.Array.Sort(group.Item.children, byKeys);
                }
            }
            // The list reads the tree again only after every group of the kind has been sorted.
            listBox.Refresh();
            // F# unit is represented as null.
            return null;
        }

        /// <summary>sortRevisionKind for every kind: the order a timeline's list shows its revisions in.</summary>
        public static Unit sortRevisions(Controls.SuperListBoxController listBox, RevisionSortKeys keys, Timeline timeline)
        {
            // Walks tags 0 to 11. sortRevisionKind refreshes the list after each kind, so the list
            // is refreshed once per kind.
            for (int tag = 0; tag < RevisionSortKeys.levelsOfKind.Length; tag++)
            {
                // A newly built kind works here: sortRevisionKind reads its Tag, and
                // getScheduleRevisionGroupNodeOfKind compares with Equals, both by tag.
                sortRevisionKind(listBox, new SyntheticEventKind(tag), keys, timeline);
            }
            return null;
        }

        /// <summary>
        /// The rows of the timeline list in order: each period root, then depth first its descendants in
        /// children order, leaving out the descendants of a collapsed row.
        /// </summary>
        public static TimelineNode[] getVisibleRows(Timeline timeline)
        {
            // A depth-first pre-order walk with an explicit stack instead of recursion.
            var rows = new List<TimelineNode>();
            var pending = new Stack<TimelineNode>();
            var roots = timeline.periodRoots.rawArrayUnsafe;
            // Roots are pushed last to first so they pop first to last. Example: roots A and B are
            // pushed as B then A, so A pops first.
            for (int p = roots.Length - 1; p >= 0; p--) pending.Push(roots[p]);
            while (pending.Count > 0)
            {
                var node = pending.Pop();
                rows.Add(node);
                // A collapsed row is itself listed; only its descendants are left out.
                if (node.isCollapsed) continue;
                // Children are pushed in reverse for the same reason, so a row's children follow
                // it, in array order, before the row's next sibling.
                for (int i = node.children.Length - 1; i >= 0; i--) pending.Push(node.children[i]);
            }
            return rows.ToArray();
        }

        /// <summary>
        /// The timeline of a simulated dataset (the partitioning of the analysis). Per period, under its root: the data-date
        /// instant, the progress phase as progress intervals that tile [older data date, newer data date], cut at the engine
        /// events the scheme shows (OneRow none; TwoRow the start and finish jumps and early actuals; ThreeRow every go event
        /// with a tag of 5 and up), each shown event's node at its instant between them, then a schedule-revised event per
        /// revision batch at the newer data date, holding a group per kind of its revisions, each holding its revisions.
        /// Ids run depth first in that order; a progress interval's firstEventIdx is its first go event at or after its start.
        /// maxPushPullSize is the largest move of the target finish over a period's progress phase or one batch.
        /// </summary>
        public static Timeline create(DelayCalculation.SimulatedDataset simulated, TimelinePartitionScheme scheme)
        {
            // nodes gathers every node in id order. roots and periods get one entry per period, so
            // their index is the period id.
            var nodes = new List<TimelineNode>();
            var roots = new List<TimelineNode>();
            var periods = new List<TimelineEventNodes>();
            // Starts at 0, so a dataset whose target finish never moves gives 0.
            int maxPushPull = 0;
            var sims = simulated.diffSims.rawArrayUnsafe;
            // One period per DiffSimulation; p becomes each node's periodId.
            for (int p = 0; p < sims.Length; p++)
            {
                var sim = sims[p];
                var events = sim.events.rawArrayUnsafe;
                // d0 and d1 are the older and newer revisions' data dates. The go events run from
                // firstGo to endGo, end exclusive.
                int d0 = sim.diff.oldSnapshot.dataDate, d1 = sim.diff.newSnapshot.dataDate, firstGo = sim.firstGoEventIdx, endGo = firstGo + sim.numGoEvents;
                // The root's slot is reserved first, so the root takes the lowest id of its
                // period. The node itself is built last, once its children exist.
                int rootId = nodes.Count;
                nodes.Add(null);
                var top = new List<TimelineNode>();
                // Reserves the next id with a null placeholder before calling children(id), then
                // fills the slot with the finished node. Every child therefore gets a higher id
                // than its parent, and ids follow depth-first order. The callback receives the new
                // id so it can pass it on as its children's parent.
                TimelineNode add(TimelineNodeType type, int start, int finish, int parent, Func<int, TimelineNode[]> children)
                {
                    int id = nodes.Count;
                    nodes.Add(null);
                    var node = new TimelineNode(id, type, p, start, finish, FSharpValueOption<int>.NewValueSome(parent), children(id));
                    nodes[id] = node;
                    return node;
                }
                // The children callback for leaf nodes.
                TimelineNode[] none(int id) => System.Array.Empty<TimelineNode>();
                // Linear scan from the first go event; it returns endGo when no go event is at or
                // after the instant. Example: go events 4 to 6 at instants 10, 20 and 30: instant
                // 15 gives 5, and instant 35 gives 7.
                int firstAtOrAfter(int instant)
                {
                    int i = firstGo;
                    while (i < endGo && events[i].instant < instant) i++;
                    return i;
                }
                // Adds a progress-interval child of the root spanning [start, finish], with its
                // first event found by firstAtOrAfter.
                void progress(int start, int finish) =>
                    top.Add(add(TimelineNodeType.NewProgressInterval(new ProgressIntervalProps(new SimulationEventPartition(start, finish, firstAtOrAfter(start)))), start, finish, rootId, none));
                // The first child of every root is the instant node at the older data date.
                top.Add(add(TimelineNodeType.NewTimelineInstant(new TimelineInstantProps(d0)), d0, d0, rootId, none));
                // ThreeRow shows tags 5 and up, and TwoRow shows tags 6 to 8. For a scheme that is
                // neither, no engine event gets a node.
                bool shows(int tag) => scheme.IsThreeRow ? tag >= 5 : scheme.IsTwoRow && tag >= 6 && tag <= 8;
                // The indexes of the shown go events, in event order.
                var shown = Enumerable.Range(firstGo, endGo - firstGo).Where(i => shows(events[i].detail.Tag)).ToArray();
                // cut is where the next progress interval will start.
                int cut = d0;
                foreach (int i in shown)
                {
                    // Clamps the instant into [d0, d1], so an event outside the progress phase
                    // still sits at one of its edges.
                    int at = Math.Min(Math.Max(events[i].instant, d0), d1);
                    // An interval is added only when time advances, so events at the same instant
                    // are not separated by zero-length intervals. Example: d0 100 and d1 500 with
                    // shown events at 50, 200, 200 and 600, clamped to 100, 200, 200 and 500. This
                    // gives intervals [100, 200] and [200, 500], with engine nodes at 100, 200,
                    // 200 and 500 placed around them.
                    if (at > cut) { progress(cut, at); cut = at; }
                    // The engine node's partition points at event i itself.
                    top.Add(add(TimelineNodeType.NewEngineEvent(new EngineEventProps(new SimulationEventPartition(at, at, i))), at, at, rootId, none));
                }
                // Closes the phase with [cut, d1]. The second test matters when cut has reached d1
                // without any interval, as when d0 equals d1, and then adds a zero-length one. In
                // the example above, cut ends at 500, which equals d1, and intervals exist, so
                // nothing is added.
                if (cut < d1 || !top.Any(n => n.nodeType.IsProgressInterval)) progress(cut, d1);
                // Tracks the running target finish, starting from the value after the go phase, so
                // each batch's move is measured from the one before.
                int targetFinish = sim.targetFinishAfterGo;
                // Example: initial target finish 1000 and 1030 after the go phase give 30. Batches
                // with targets 1010 and then 1050 give 20 and 40, so maxPushPull ends at 40.
                maxPushPull = Math.Max(maxPushPull, Math.Abs(sim.targetFinishAfterGo - sim.initialTargetFinish));
                for (int b = 0; b < sim.scheduleRevisionEvents.Length; b++)
                {
                    // eventIdx is stored as the revised event's firstEventIdx; toEventPtr later
                    // reads it from this tuple again as the batch's event.
                    var (eventIdx, batch) = sim.scheduleRevisionEvents[b];
                    maxPushPull = Math.Max(maxPushPull, Math.Abs(batch.targetFinish - targetFinish));
                    targetFinish = batch.targetFinish;
                    // A per-iteration copy that the child lambdas below capture.
                    int batchId = b;
                    // Every revised event of a period sits at the newer data date with zero
                    // length. The lambda groups the batch's revisions by kind tag, in ascending
                    // tag order, one group per kind present, keeping batch order inside a group.
                    // ToArray builds them during this add call, so groups and revisions take the
                    // ids right after their revised event.
                    top.Add(add(TimelineNodeType.NewScheduleRevisedEvent(new ScheduleRevisedEventProps(b, new SimulationEventPartition(d1, d1, eventIdx))), d1, d1, rootId,
                        revisedId => batch.revisions.GroupBy(r => r.kind.Tag).OrderBy(g => g.Key).Select(g =>
                            add(TimelineNodeType.NewScheduleRevisionGroup(new ScheduleRevisionGroupProps(g.First().kind, batchId)), d1, d1, revisedId,
                                groupId => g.Select(r => add(TimelineNodeType.NewScheduleRevision(new ScheduleRevisionProps(r, batchId)), d1, d1, groupId, none)).ToArray())).ToArray()));
                }
                // The timeline order of the root's children: the instant, then the progress
                // intervals interleaved with engine events, then the revised events in batch
                // order.
                var children = top.ToArray();
                // The root spans the whole period, [d0, d1], and replaces its placeholder.
                nodes[rootId] = new TimelineNode(rootId, TimelineNodeType.PeriodRoot, p, d0, d1, FSharpValueOption<int>.ValueNone, children);
                roots.Add(nodes[rootId]);
                // allNodes shares the root's children array, and the filters keep timeline order.
                periods.Add(new TimelineEventNodes(new TypedIndexArray<TimelineNode>(children), children.Where(n => n.nodeType.IsTimelineInstant).ToArray(),
                    children.Where(n => n.nodeType.IsProgressInterval).ToArray(), children.Where(n => n.nodeType.IsScheduleRevisedEvent).ToArray(), children.Where(n => n.nodeType.IsEngineEvent).ToArray()));
            }
            // Each collection is wrapped once, and the Timeline keeps the scheme it was built
            // with.
            return new Timeline(new TypedIndexArray<TimelineNode>(nodes.ToArray()), new TypedIndexArray<TimelineNode>(roots.ToArray()),
                new TypedIndexArray<TimelineEventNodes>(periods.ToArray()), maxPushPull, scheme);
        }

        /// <summary>
        /// The simulation point a selected timeline point stands for: in the progress phase (a period root, an instant, a
        /// progress interval), the events before the go phase and the go events up to the selected instant; at an engine
        /// event, the events up to it; at a revised event (or a group or revision under it), the events up to its batch.
        /// </summary>
        public static TimelineEventPtr toEventPtr(TypedIndexArray<Simulation.DiffSimulation> diffSims, TimelineNodePtr ptr)
        {
            // The node comes from the pointer's timeline, and its periodId picks the
            // DiffSimulation, so diffSims must be the set the timeline was built from.
            var node = ptr.Node;
            var sim = diffSims.rawArrayUnsafe[node.periodId];
            var batchId = tryGetBatchId(node);
            // Revised events, groups and revisions all resolve to their batch: its event index
            // plus one, so the batch's event counts as played. Example: a batch at event 12 gives
            // eventIdx 13.
            if (batchId.IsSome) return new TimelineEventPtr(node.periodId, sim.scheduleRevisionEvents[batchId.Item].Item1 + 1);
            // An engine event counts itself as played.
            if (node.nodeType is TimelineNodeType.EngineEvent engine) return new TimelineEventPtr(node.periodId, engine.item.partition.firstEventIdx + 1);
            // The scan starts at the first go event, so every event before the go phase is
            // counted.
            int i = sim.firstGoEventIdx, endGo = sim.firstGoEventIdx + sim.numGoEvents;
            while (i < endGo && sim.events.rawArrayUnsafe[i].instant <= ptr.instant) i++;
            // The count lies between firstGoEventIdx and the end of the go events.
            return new TimelineEventPtr(node.periodId, i);
        }

        /// <summary>
        /// The point of the diff's simulation that a timeline event pointer stands for: its first eventIdx events played
        /// back, the schedule standing at the last one's instant (at the older revision's data date before any).
        /// </summary>
        public static Simulation.SimulationPtr convertToSimPtr(TypedIndexArray<Simulation.DiffSimulation> diffSims, TimelineEventPtr ptr)
        {
            var sim = diffSims.rawArrayUnsafe[ptr.diffId];
            // eventIdx is a count, so the last played event sits at eventIdx - 1. Example:
            // eventIdx 6 takes the instant of events[5].
            return new Simulation.SimulationPtr(sim, ptr.eventIdx, ptr.eventIdx == 0 ? sim.diff.oldSnapshot.dataDate : sim.events.rawArrayUnsafe[ptr.eventIdx - 1].instant);
        }

        /// <summary>
        /// The row the list shows for a node: the node itself, or, when it lies under collapsed rows, the
        /// outermost of them (the one row of them the list shows).
        /// </summary>
        public static TimelineNode bubbleUpCollapsed(Timeline timeline, TimelineNode node)
        {
            // The node itself stays the answer unless an ancestor is collapsed. Its own
            // isCollapsed does not matter, since a collapsed row is still shown.
            var shown = node;
            // Walks every ancestor up to the period root, not stopping at the first collapsed one,
            // so the last collapsed one seen is the outermost. Example: revision X under group G
            // under revised event E under root R, with E and R collapsed. G leaves the answer at
            // X, E sets E, and R sets R, so R is returned.
            for (var parent = node.parentId; parent.IsSome; )
            {
                // Indexes nodes by parent id, relying on nodes[i].id == i.
                var ancestor = timeline.nodes.rawArrayUnsafe[parent.Item];
                if (ancestor.isCollapsed) shown = ancestor;
                parent = ancestor.parentId;
            }
            return shown;
        }

        public static int getStartInstant(TimelineNode node) => node.startInstant;

        public static int getFinishInstant(TimelineNode node) => node.finishInstant;

        /// <summary>Finish minus start: 0 for an event.</summary>
        public static int getLength(TimelineNode node) => node.finishInstant - node.startInstant;

        public static int getPeriodId(TimelineNode node) => node.periodId;

        /// <summary>The synthetic batch id of a schedule-revised event, revision group or revision node; ValueNone for any other node.</summary>
        public static FSharpValueOption<int> tryGetBatchId(TimelineNode node)
        {
            // Type patterns on the case subclasses. The three cases carrying a batch id are the
            // revised event and the group and revision nodes under it.
            switch (node.nodeType)
            {
                case TimelineNodeType.ScheduleRevisedEvent revised:
                    return FSharpValueOption<int>.NewValueSome(revised.item.batchId);
                case TimelineNodeType.ScheduleRevisionGroup group:
                    return FSharpValueOption<int>.NewValueSome(group.item.batchId);
                case TimelineNodeType.ScheduleRevision revision:
                    return FSharpValueOption<int>.NewValueSome(revision.item.batchId);
                // Period roots, instants, progress intervals and engine events carry no batch.
                default:
                    return FSharpValueOption<int>.ValueNone;
            }
        }

        /// <summary>True when the instant lies strictly inside the node: start &lt; instant &lt; finish, so never for an event.</summary>
        public static bool containsInstantExclusive(int instant, TimelineNode node) =>
            node.startInstant < instant && instant < node.finishInstant;

        /// <summary>
        /// Both bounds are included, so a zero-length node such as an event contains exactly its
        /// own instant.
        /// </summary>
        private static bool containsInstantInclusive(int instant, TimelineNode node) =>
            node.startInstant <= instant && instant <= node.finishInstant;

        /// <summary>
        /// The progress-interval nodes whose span includes the instant, bounds included, in timeline order:
        /// one inside an interval, two or three on a boundary (three when a zero-length interval sits on it).
        /// </summary>
        public static TimelineNode[] getProgressIntervalNodesIntersectingInstant(int instant, Timeline timeline)
        {
            // Scans every progress interval of every period, in period order, so an instant on the
            // boundary between two periods can match intervals of both.
            var found = new List<TimelineNode>();
            foreach (var period in timeline.timelineEventNodesByPeriod.rawArrayUnsafe)
            {
                foreach (var node in period.progressIntervalNodes)
                {
                    // Example: with intervals [100, 200] and [200, 500], instant 150 matches the
                    // first only, and 200 matches both.
                    if (containsInstantInclusive(instant, node)) found.Add(node);
                }
            }
            return found.ToArray();
        }

        /// <summary>The schedule-revised event node of a period with the given synthetic batch id, if the period has one.</summary>
        public static FSharpValueOption<TimelineNode> getScheduleRevisedEventNodeWithSyntheticBatchId(int periodId, int batchId, Timeline timeline)
        {
            var periods = timeline.timelineEventNodesByPeriod.rawArrayUnsafe;
            // An out-of-range period id gives ValueNone rather than an exception.
            if (periodId < 0 || periodId >= periods.Length) return FSharpValueOption<TimelineNode>.ValueNone;
            // Linear scan over the period's revised events; in create, the one with batch id b is
            // the b-th of them.
            foreach (var node in periods[periodId].scheduleRevisedEventNodes)
            {
                if (node.nodeType is TimelineNodeType.ScheduleRevisedEvent revised && revised.item.batchId == batchId)
                {
                    return FSharpValueOption<TimelineNode>.NewValueSome(node);
                }
            }
            return FSharpValueOption<TimelineNode>.ValueNone;
        }

        /// <summary>The earliest schedule-revised event node, in timeline order, whose span includes the instant.</summary>
        public static FSharpValueOption<TimelineNode> getFirstScheduleRevisedEventNodeAtInstant(int instant, Timeline timeline)
        {
            // As create builds them, revised events are zero-length at their period's newer data
            // date, so inclusive containment means the instant equals that date. Scanning forward
            // picks the earliest match.
            var periods = timeline.timelineEventNodesByPeriod.rawArrayUnsafe;
            for (int p = 0; p < periods.Length; p++)
            {
                var nodes = periods[p].scheduleRevisedEventNodes;
                for (int i = 0; i < nodes.Length; i++)
                {
                    // Example: a period with batches 0, 1 and 2 at newer data date 500. Instant
                    // 500 returns batch 0 here and batch 2 from the Last variant.
                    if (containsInstantInclusive(instant, nodes[i])) return FSharpValueOption<TimelineNode>.NewValueSome(nodes[i]);
                }
            }
            return FSharpValueOption<TimelineNode>.ValueNone;
        }

        /// <summary>The latest schedule-revised event node, in timeline order, whose span includes the instant.</summary>
        public static FSharpValueOption<TimelineNode> getLastScheduleRevisedEventNodeAtInstant(int instant, Timeline timeline)
        {
            var periods = timeline.timelineEventNodesByPeriod.rawArrayUnsafe;
            // The mirror of the First variant: periods and their revised events are scanned from
            // the end.
            for (int p = periods.Length - 1; p >= 0; p--)
            {
                var nodes = periods[p].scheduleRevisedEventNodes;
                for (int i = nodes.Length - 1; i >= 0; i--)
                {
                    if (containsInstantInclusive(instant, nodes[i])) return FSharpValueOption<TimelineNode>.NewValueSome(nodes[i]);
                }
            }
            return FSharpValueOption<TimelineNode>.ValueNone;
        }

        /// <summary>Among a revised event node's children, the revision group of the kind, if there is one.</summary>
        public static FSharpValueOption<TimelineNode> getScheduleRevisionGroupNodeOfKind(SyntheticEventKind kind, TimelineNode revisionRootNode)
        {
            // Linear over the revised event's children. Kinds are compared with Equals, by tag, so
            // a kind built from a tag matches. create makes at most one group per kind per batch,
            // so the first match is the only one.
            foreach (var child in revisionRootNode.children)
            {
                // The type pattern skips children that are not groups. A node with no children
                // gives ValueNone.
                if (child.nodeType is TimelineNodeType.ScheduleRevisionGroup group && group.item.kind.Equals(kind))
                {
                    return FSharpValueOption<TimelineNode>.NewValueSome(child);
                }
            }
            return FSharpValueOption<TimelineNode>.ValueNone;
        }

        /// <summary>
        /// The first revision node, depth first under a period root, that revises the same element with the
        /// same kind of revision as the given one.
        /// </summary>
        public static FSharpValueOption<TimelineNode> getScheduleRevisionNodeWithKindAndTarget(AnnotatedSyntheticEvent revision, TimelineNode periodRoot)
        {
            // Depth first with an explicit stack; children are pushed in reverse so they are
            // visited in array order. The first match in that order is returned, so when several
            // batches revise the same element, the earliest batch's revision wins.
            var pending = new Stack<TimelineNode>();
            pending.Push(periodRoot);
            while (pending.Count > 0)
            {
                var node = pending.Pop();
                // Compares kind and target only, ignoring sortValues and the batch id, so a
                // revision taken from elsewhere matches by what it revises.
                if (node.nodeType is TimelineNodeType.ScheduleRevision candidate
                    && candidate.item.revision.kind.Equals(revision.kind) && candidate.item.revision.target == revision.target)
                {
                    return FSharpValueOption<TimelineNode>.NewValueSome(node);
                }
                // Nodes that are not matches just add their children; instants and intervals have
                // none.
                for (int i = node.children.Length - 1; i >= 0; i--)
                {
                    pending.Push(node.children[i]);
                }
            }
            return FSharpValueOption<TimelineNode>.ValueNone;
        }
    }

    /// <summary>
    /// The setters behind the sort-settings bindings (Program.RevisionSortKeyBindings.cs): each turns the value the view wrote (a
    /// position in the kind's key array, or ascending as a bool) into the message that changes that level.
    /// The model is not read.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class RevisionSortKeyModule
    {
        /// <summary>
        /// Turns a position from the view into the key at that position in the kind's key array. A
        /// position outside the array throws IndexOutOfRangeException.
        /// </summary>
        private static Program.Msg key(SyntheticEventKind kind, int keyNum, RevisionKey[] keys, int idx) =>
            Program.Msg.NewChangeRevisionSortKey(kind, keyNum, keys[idx]);

        /// <summary>
        /// true maps to Ascending and false to Descending.
        /// </summary>
        private static Program.Msg dir(SyntheticEventKind kind, int keyNum, bool isAscending) =>
            Program.Msg.NewChangeRevisionSortKeyDirection(kind, keyNum, isAscending ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);

        /// <summary>
        /// m is not read; a and b leave the first part of the model tuple open. Each setter fixes a
        /// kind and a 1-based level, and each Index setter also fixes the key array that the
        /// matching RevisionSortKeys getter searches.
        /// </summary>
        public static Program.Msg SetNetworkRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.StructureChangedKind, 1, Program.networkRevisedKeys, v);
        public static Program.Msg SetNetworkRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.StructureChangedKind, 1, v);
        public static Program.Msg SetNetworkRevised2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.StructureChangedKind, 2, Program.networkRevisedKeys, v);
        public static Program.Msg SetNetworkRevised2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.StructureChangedKind, 2, v);
        public static Program.Msg SetNetworkRevised3Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.StructureChangedKind, 3, Program.networkRevisedKeys, v);
        public static Program.Msg SetNetworkRevised3IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.StructureChangedKind, 3, v);

        /// <summary>
        /// CalendarDefinitionRevised maps to CalendarEditedKind, which has a single level.
        /// </summary>
        public static Program.Msg SetCalendarDefinitionRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.CalendarEditedKind, 1, Program.calendarDefinitionRevisedKeys, v);
        public static Program.Msg SetCalendarDefinitionRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.CalendarEditedKind, 1, v);

        /// <summary>
        /// CalendarAssignmentRevised maps to CalendarReassignedKind and indexes the shared
        /// activityBeforeAfterFloatKeys.
        /// </summary>
        public static Program.Msg SetCalendarAssignmentRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.CalendarReassignedKind, 1, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetCalendarAssignmentRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.CalendarReassignedKind, 1, v);
        public static Program.Msg SetCalendarAssignmentRevised2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.CalendarReassignedKind, 2, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetCalendarAssignmentRevised2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.CalendarReassignedKind, 2, v);

        public static Program.Msg SetActivityTypeRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActivityTypeChangedKind, 1, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetActivityTypeRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActivityTypeChangedKind, 1, v);
        public static Program.Msg SetActivityTypeRevised2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActivityTypeChangedKind, 2, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetActivityTypeRevised2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActivityTypeChangedKind, 2, v);

        public static Program.Msg SetConstraintRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ConstraintChangedKind, 1, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetConstraintRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ConstraintChangedKind, 1, v);
        public static Program.Msg SetConstraintRevised2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ConstraintChangedKind, 2, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetConstraintRevised2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ConstraintChangedKind, 2, v);

        public static Program.Msg SetActualStartRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActualStartImproperlyChangedKind, 1, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetActualStartRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActualStartImproperlyChangedKind, 1, v);
        public static Program.Msg SetActualStartRevised2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActualStartImproperlyChangedKind, 2, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetActualStartRevised2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActualStartImproperlyChangedKind, 2, v);

        public static Program.Msg SetActualFinishRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActualFinishImproperlyChangedKind, 1, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetActualFinishRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActualFinishImproperlyChangedKind, 1, v);
        public static Program.Msg SetActualFinishRevised2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActualFinishImproperlyChangedKind, 2, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetActualFinishRevised2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActualFinishImproperlyChangedKind, 2, v);

        /// <summary>
        /// ForecastDurationChangedKind takes three levels over forecastDurationChangedKeys.
        /// </summary>
        public static Program.Msg SetForecastDurationChanged1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ForecastDurationChangedKind, 1, Program.forecastDurationChangedKeys, v);
        public static Program.Msg SetForecastDurationChanged1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ForecastDurationChangedKind, 1, v);
        public static Program.Msg SetForecastDurationChanged2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ForecastDurationChangedKind, 2, Program.forecastDurationChangedKeys, v);
        public static Program.Msg SetForecastDurationChanged2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ForecastDurationChangedKind, 2, v);
        public static Program.Msg SetForecastDurationChanged3Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ForecastDurationChangedKind, 3, Program.forecastDurationChangedKeys, v);
        public static Program.Msg SetForecastDurationChanged3IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ForecastDurationChangedKind, 3, v);

        /// <summary>
        /// The SuspedResume setters change SuspendResumeChangedKind levels.
        /// </summary>
        public static Program.Msg SetSuspedResumeRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.SuspendResumeChangedKind, 1, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetSuspedResumeRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.SuspendResumeChangedKind, 1, v);
        public static Program.Msg SetSuspedResumeRevised2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.SuspendResumeChangedKind, 2, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetSuspedResumeRevised2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.SuspendResumeChangedKind, 2, v);

        /// <summary>
        /// The WbsAssignment setters change ActivityWbsNodeChangedKind levels.
        /// </summary>
        public static Program.Msg SetWbsAssignmentRevised1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActivityWbsNodeChangedKind, 1, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetWbsAssignmentRevised1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActivityWbsNodeChangedKind, 1, v);
        public static Program.Msg SetWbsAssignmentRevised2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetWbsAssignmentRevised2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, v);

        public static Program.Msg SetActivityNameChanged1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActivityNameChangedKind, 1, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetActivityNameChanged1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActivityNameChangedKind, 1, v);
        public static Program.Msg SetActivityNameChanged2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.ActivityNameChangedKind, 2, Program.activityBeforeAfterFloatKeys, v);
        public static Program.Msg SetActivityNameChanged2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.ActivityNameChangedKind, 2, v);

        /// <summary>
        /// LagChangedKind takes three levels over lagChangedKeys.
        /// </summary>
        public static Program.Msg SetLagChanged1Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.LagChangedKind, 1, Program.lagChangedKeys, v);
        public static Program.Msg SetLagChanged1IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.LagChangedKind, 1, v);
        public static Program.Msg SetLagChanged2Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.LagChangedKind, 2, Program.lagChangedKeys, v);
        public static Program.Msg SetLagChanged2IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.LagChangedKind, 2, v);
        public static Program.Msg SetLagChanged3Index<a, b>(int v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => key(SyntheticEventKind.LagChangedKind, 3, Program.lagChangedKeys, v);
        public static Program.Msg SetLagChanged3IsAscending<a, b>(bool v, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys> m) => dir(SyntheticEventKind.LagChangedKind, 3, v);
    }
}
