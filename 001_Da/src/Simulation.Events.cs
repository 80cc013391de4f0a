// Simulation's event types: events and their details, jumps, early actuals, intervals, revision batches; CachedGo's fields, SimulationPtr, EventsMatch.Invoke and playBackSimulation.
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Drarotro.Scheduling;
using UtilFs.Collections;
using Da.Shared;
using static Types;

#nullable disable

namespace Da
{
    public static partial class Simulation
    {
        /// <summary>
        /// Whether an activity's progress interval is in progress (consuming remaining duration), stalled (started, no
        /// duration left, not finished) or suspended (compared with ==, so an enum).
        /// </summary>
        public enum IntervalStatus
        {
            InProgress = 0,
            Stalled = 1,
            Suspended = 2
        }

        /// <summary>
        /// The data date reached an activity's forecast start and it did not start: isPostponement, it starts later in the
        /// period; isPartialDriver, it drove the target then (see Vers).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class StartJump : IEquatable<StartJump>, IStructuralEquatable, IComparable<StartJump>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Fields 0 to 2 are declared in the same order that CompareTo uses: the activity id
            /// first, then the postponement flag, then the partial-driver flag.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public bool isPostponement { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public bool isPartialDriver { get; }

            public StartJump(int activityId, bool isPostponement, bool isPartialDriver) {
                this.activityId = activityId;
                this.isPostponement = isPostponement;
                this.isPartialDriver = isPartialDriver;
            }

            /// <summary>
            /// One field per line, with a newline before each field after the first. For example,
            /// activity 7, postponed and not a driver, prints "{ activityId = 7", then "
            /// isPostponement = True", then "  isPartialDriver = False }", because bool prints as
            /// True or False.
            /// </summary>
            public override string ToString() => $"{{ activityId = {activityId}\n  isPostponement = {isPostponement}\n  isPartialDriver = {isPartialDriver} }}";

            /// <summary>
            /// Casting obj throws InvalidCastException when obj is another type. A null other
            /// returns 1, so every jump sorts after null. Fields compare in order: for the same
            /// activity, a jump with isPostponement false sorts before one with true, because
            /// false.CompareTo(true) is -1.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                var other = (StartJump)obj;
                if (other == null) { return 1; }
                int c = activityId.CompareTo(other.activityId);
                if (c != 0) { return c; }
                c = isPostponement.CompareTo(other.isPostponement);
                if (c != 0) { return c; }
                return isPartialDriver.CompareTo(other.isPartialDriver);
            }
            /// <summary>
            /// Both overloads go to the three-argument form with the generic comparer, so typed,
            /// untyped and structural comparisons give the same order.
            /// </summary>
            public int CompareTo(StartJump obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// The hash starts at 0 and folds the fields from last to first, mapping each flag to 1
            /// or 0 and adding the activity id last. Equals checks exactly these three fields, so
            /// jumps that are equal by Equals always have equal hashes.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(combineHash(0, isPartialDriver ? 1 : 0), isPostponement ? 1 : 0), activityId);
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// The comparer argument is not used; the typed Equals decides. An obj of another type
            /// becomes null through as, which yields false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as StartJump);
            public bool Equals(StartJump obj) => obj != null && activityId == obj.activityId && isPostponement == obj.isPostponement && isPartialDriver == obj.isPartialDriver;
            public override bool Equals(object obj) => Equals(obj as StartJump);
        }

        /// <summary>
        /// The data date reached an activity's forecast finish and it did not finish: isPostponement, it finishes later in
        /// the period; isPartialDriver, it drove the target then (see Vers).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class FinishJump : IEquatable<FinishJump>, IStructuralEquatable, IComparable<FinishJump>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Same three fields as StartJump. Keeping two types lets SimulationEventDetail tell a
            /// start jump (tag 6) from a finish jump (tag 7) on the same activity.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public bool isPostponement { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public bool isPartialDriver { get; }

            public FinishJump(int activityId, bool isPostponement, bool isPartialDriver) {
                this.activityId = activityId;
                this.isPostponement = isPostponement;
                this.isPartialDriver = isPartialDriver;
            }

            public override string ToString() => $"{{ activityId = {activityId}\n  isPostponement = {isPostponement}\n  isPartialDriver = {isPartialDriver} }}";

            /// <summary>
            /// Same order as StartJump: activity id, then isPostponement, then isPartialDriver. A
            /// null other returns 1, and an object of another type throws on the cast.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                var other = (FinishJump)obj;
                if (other == null) { return 1; }
                int c = activityId.CompareTo(other.activityId);
                if (c != 0) { return c; }
                c = isPostponement.CompareTo(other.isPostponement);
                if (c != 0) { return c; }
                return isPartialDriver.CompareTo(other.isPartialDriver);
            }
            public int CompareTo(FinishJump obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// Built like StartJump's hash, folding from isPartialDriver out to activityId, so it
            /// agrees with the three-field Equals below.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(combineHash(0, isPartialDriver ? 1 : 0), isPostponement ? 1 : 0), activityId);
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as FinishJump);
            public bool Equals(FinishJump obj) => obj != null && activityId == obj.activityId && isPostponement == obj.isPostponement && isPartialDriver == obj.isPartialDriver;
            public override bool Equals(object obj) => Equals(obj as FinishJump);
        }

        /// <summary>
        /// An actual start or finish that came before its forecast: the forecast instant, the working time between, whether it
        /// is a start, whether the start was forced (ahead of its logic or constraint), and whether it moved the target finish.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class EarlyActual : IEquatable<EarlyActual>, IStructuralEquatable, IComparable<EarlyActual>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// CompareTo, GetHashCode and Equals each read all six fields. A field added here has
            /// to be added to all three, or records that are equal could hash or order differently.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public int forecast { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public int workingTimeDelta { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public bool isStart { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public bool forcedStart { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public bool hasImpact { get; }

            public EarlyActual(int activityId, int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact) {
                this.activityId = activityId;
                this.forecast = forecast;
                this.workingTimeDelta = workingTimeDelta;
                this.isStart = isStart;
                this.forcedStart = forcedStart;
                this.hasImpact = hasImpact;
            }

            /// <summary>
            /// Prints six lines, one per field, in declaration order, with bools as True or False.
            /// </summary>
            public override string ToString() =>
                $"{{ activityId = {activityId}\n  forecast = {forecast}\n  workingTimeDelta = {workingTimeDelta}\n  isStart = {isStart}\n  forcedStart = {forcedStart}\n  hasImpact = {hasImpact} }}";

            /// <summary>
            /// Fields compare lexicographically: activity id, forecast instant, working-time delta,
            /// then the three flags. For example, two early actuals of activity 4 with forecasts
            /// 480 and 960 order by forecast, so the one at 480 comes first whatever its delta or
            /// flags.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                var other = (EarlyActual)obj;
                if (other == null) { return 1; }
                int c = activityId.CompareTo(other.activityId);
                if (c != 0) { return c; }
                c = forecast.CompareTo(other.forecast);
                if (c != 0) { return c; }
                c = workingTimeDelta.CompareTo(other.workingTimeDelta);
                if (c != 0) { return c; }
                c = isStart.CompareTo(other.isStart);
                if (c != 0) { return c; }
                c = forcedStart.CompareTo(other.forcedStart);
                if (c != 0) { return c; }
                return hasImpact.CompareTo(other.hasImpact);
            }
            public int CompareTo(EarlyActual obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// The hash folds the fields in reverse of the comparison order, from hasImpact back to
            /// activityId. The order only shapes the value; agreement with Equals comes from
            /// covering the same six fields.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                int hash = combineHash(0, hasImpact ? 1 : 0);
                hash = combineHash(hash, forcedStart ? 1 : 0);
                hash = combineHash(hash, isStart ? 1 : 0);
                hash = combineHash(hash, workingTimeDelta);
                hash = combineHash(hash, forecast);
                return combineHash(hash, activityId);
            }
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as EarlyActual);
            /// <summary>
            /// Equality is exact on every field, with no tolerance. Two early actuals whose
            /// workingTimeDelta differs by 1 minute are unequal, and so are two whose only
            /// difference is forcedStart.
            /// </summary>
            public bool Equals(EarlyActual obj) =>
                obj != null && activityId == obj.activityId && forecast == obj.forecast && workingTimeDelta == obj.workingTimeDelta
                && isStart == obj.isStart && forcedStart == obj.forcedStart && hasImpact == obj.hasImpact;
            public override bool Equals(object obj) => Equals(obj as EarlyActual);
        }

        /// <summary>
        /// Union Critical | NearCritical of total float (minutes, up to SimulationParameters.nearCriticalMax) | NonCritical;
        /// tags 0, 1, 2.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class Criticality : IEquatable<Criticality>, IStructuralEquatable, IComparable<Criticality>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The internal constructor keeps the cases closed outside this assembly. There, the
            /// only values are the two shared instances and those built by NewNearCritical.
            /// </summary>
            internal Criticality() { }

            /// <summary>
            /// Critical and NonCritical carry no data, so each is a single shared instance that the
            /// static properties below return on every read.
            /// </summary>
            internal static readonly Criticality _unique_Critical = new _Critical();
            internal static readonly Criticality _unique_NonCritical = new _NonCritical();

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static Criticality Critical => _unique_Critical;
            /// <summary>
            /// Each call builds a new object, so two NearCritical values with the same float are
            /// equal by Equals and hash but are not the same reference. For example,
            /// NewNearCritical(120) called twice gives objects that compare as 0.
            /// </summary>
            public static Criticality NewNearCritical(int item) => new NearCritical(item);
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static Criticality NonCritical => _unique_NonCritical;

            public bool IsCritical => Tag == 0;
            public bool IsNearCritical => Tag == 1;
            public bool IsNonCritical => Tag == 2;

            /// <summary>
            /// Tag is not stored; it is worked out from the runtime type. NearCritical gives 1,
            /// _NonCritical gives 2, and any other subtype gives 0, which among the cases here is
            /// _Critical. IsCritical and the other flags, CompareTo, Equals and ToString all depend
            /// on this mapping.
            /// </summary>
            public int Tag => this is NearCritical ? 1 : (this is _NonCritical ? 2 : 0);

            internal sealed class _Critical : Criticality { }

            internal sealed class _NonCritical : Criticality { }

            [Serializable]
            public sealed class NearCritical : Criticality
            {
                /// <summary>
                /// The payload is read directly through pattern matching in ToString, CompareTo,
                /// GetHashCode and Equals, not through the Item property.
                /// </summary>
                internal readonly int item;
                internal NearCritical(int item) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public int Item => item;
            }

            /// <summary>
            /// A near-critical value with float 120 prints "NearCritical 120". The two cases
            /// without data print their bare names, chosen by Tag.
            /// </summary>
            public override string ToString() => this is NearCritical n ? $"NearCritical {n.item}" : (Tag == 0 ? "Critical" : "NonCritical");

            /// <summary>
            /// Different cases order by tag difference, so Critical &lt; NearCritical &lt;
            /// NonCritical; for example, Critical against NonCritical returns -2. When tags match,
            /// only NearCritical compares payloads, smaller float first. The cast of other cannot
            /// fail there because tag 1 belongs only to NearCritical. The shared single instances
            /// return 0.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                var other = (Criticality)obj;
                if (other == null) { return 1; }
                if (Tag != other.Tag) { return Tag - other.Tag; }
                return this is NearCritical n ? n.item.CompareTo(((NearCritical)other).item) : 0;
            }
            public int CompareTo(Criticality obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// A case without data hashes to its tag, 0 or 2. NearCritical combines 1 with its
            /// float, so equal floats give equal hashes, in line with Equals.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => this is NearCritical n ? combineHash(1, n.item) : Tag;
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as Criticality);
            /// <summary>
            /// Tags must match first. The float is checked only when this is NearCritical, and the
            /// cast of obj is then safe because equal tags imply the same case.
            /// </summary>
            public bool Equals(Criticality obj) =>
                obj != null && Tag == obj.Tag && (!(this is NearCritical n) || n.item == ((NearCritical)obj).item);
            public override bool Equals(object obj) => Equals(obj as Criticality);
        }

        /// <summary>An activity entered a progress interval with this status and criticality (from its total float, see Vers).</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ActivityInterval : IEquatable<ActivityInterval>, IStructuralEquatable, IComparable<ActivityInterval>, IComparable, IStructuralComparable
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public IntervalStatus status { get; }
            /// <summary>
            /// Holds one of the two shared instances or a NearCritical object. Comparisons below go
            /// through Criticality's own CompareTo and Equals, not reference identity, so a fresh
            /// NearCritical with the same float counts as equal.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Criticality criticality { get; }

            public ActivityInterval(int activityId, IntervalStatus status, Criticality criticality) {
                this.activityId = activityId;
                this.status = status;
                this.criticality = criticality;
            }

            public override string ToString() => $"{{ activityId = {activityId}\n  status = {status}\n  criticality = {criticality} }}";

            /// <summary>
            /// Order is activity id, then status by its numeric value (InProgress 0, Stalled 1,
            /// Suspended 2), then criticality. Criticality uses Structural.Cmp with the caller's
            /// comparer, which passes comp on to Criticality.CompareTo.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                var other = (ActivityInterval)obj;
                if (other == null) { return 1; }
                int c = activityId.CompareTo(other.activityId);
                if (c != 0) { return c; }
                c = status.CompareTo(other.status);
                if (c != 0) { return c; }
                return Structural.Cmp(comp, criticality, other.criticality);
            }
            public int CompareTo(ActivityInterval obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// The status is hashed as its int value. Criticality goes through Structural.Hash with
            /// comp, so a NearCritical payload contributes to the result.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(combineHash(0, Structural.Hash(comp, criticality)), (int)status), activityId);
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Unlike the records above, this form uses the supplied comparer for criticality. The
            /// typed form below fixes the generic ER comparer, and the Equals(object) override
            /// routes through the typed form.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is ActivityInterval other && activityId == other.activityId && status == other.status && Structural.Eq(comp, criticality, other.criticality);
            public bool Equals(ActivityInterval obj) =>
                obj != null && activityId == obj.activityId && status == obj.status && Structural.Eq(LanguagePrimitives.GenericEqualityERComparer, criticality, obj.criticality);
            public override bool Equals(object obj) => Equals(obj as ActivityInterval);
        }

        /// <summary>An interval [start, finish) in which an activity consumed remaining duration at its calendar's working rate.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class DurationConsumptionInterval : IEquatable<DurationConsumptionInterval>, IStructuralEquatable, IComparable<DurationConsumptionInterval>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// start and finish are instants in the same minute scale as SimulationEvent.instant.
            /// By the summary's [start, finish), an interval from 0 to 480 covers 480 minutes.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public int start { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public int finish { get; }

            public DurationConsumptionInterval(int activityId, int start, int finish) {
                this.activityId = activityId;
                this.start = start;
                this.finish = finish;
            }

            public override string ToString() => $"{{ activityId = {activityId}\n  start = {start}\n  finish = {finish} }}";

            /// <summary>
            /// Orders by activity, then start, then finish, so a sorted array groups each
            /// activity's intervals in time order. For example, (3, 0, 480) &lt; (3, 480, 960) &lt;
            /// (4, 0, 60).
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                var other = (DurationConsumptionInterval)obj;
                if (other == null) { return 1; }
                int c = activityId.CompareTo(other.activityId);
                if (c != 0) { return c; }
                c = start.CompareTo(other.start);
                if (c != 0) { return c; }
                return finish.CompareTo(other.finish);
            }
            public int CompareTo(DurationConsumptionInterval obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// The hash folds finish, then start, then activityId, matching the three fields that
            /// Equals compares.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(combineHash(0, finish), start), activityId);
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as DurationConsumptionInterval);
            public bool Equals(DurationConsumptionInterval obj) => obj != null && activityId == obj.activityId && start == obj.start && finish == obj.finish;
            public override bool Equals(object obj) => Equals(obj as DurationConsumptionInterval);
        }

        /// <summary>
        /// One batch of the newer revision's changes applied together (DiffSimulation.scheduleRevisionEvents pairs it with
        /// the index of its ScheduleRevised event), and the target finish after it.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ScheduleRevisionBatch
        {
            /// <summary>
            /// The constructor stores the array reference it is given without copying it. This type
            /// defines no equality or comparison members, so two batches are equal only when they
            /// are the same object.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)] public AnnotatedSyntheticEvent[] revisions { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public int targetFinish { get; }

            public ScheduleRevisionBatch(AnnotatedSyntheticEvent[] revisions, int targetFinish) {
                this.revisions = revisions;
                this.targetFinish = targetFinish;
            }
        }

        /// <summary>
        /// What happened at a simulation event. Tags: 0 ScheduleRevised (batch index into scheduleRevisionEvents),
        /// 1 SyntheticActualStart, 2 SyntheticActualFinish, 3 DataDateAdvanced (new data date), 4 SwitchToSDAMode,
        /// 5 SwitchToP6Mode (4 and 5 are left out when simulations are compared, IsComparableEvent), 6 StartJump,
        /// 7 FinishJump, 8 EarlyActual, 9 Interval. Timeline engine-event nodes carry tags 5 and up (Program.cs).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class SimulationEventDetail : IEquatable<SimulationEventDetail>, IStructuralEquatable, IComparable<SimulationEventDetail>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Each case's constructor passes its own constant from 0 to 9. The Is... properties,
            /// caseNames, CompareTo, GetHashCode and Equals all key off this value, so a case's tag
            /// must not change.
            /// </summary>
            internal readonly int _tag;

            internal SimulationEventDetail(int tag) { _tag = tag; }

            public int Tag => _tag;

            /// <summary>The case's field, or null for the two cases without one.</summary>
            internal abstract object itemObj { get; }

            /// <summary>
            /// The two cases without data are single shared instances, returned by SwitchToSDAMode
            /// and SwitchToP6Mode.
            /// </summary>
            internal static readonly SimulationEventDetail _unique_SwitchToSDAMode = new _SwitchToSDAMode();
            internal static readonly SimulationEventDetail _unique_SwitchToP6Mode = new _SwitchToP6Mode();

            /// <summary>
            /// Each factory builds a new case object wrapping its argument. Equality between events
            /// therefore goes through Equals on the payload, not through reference identity.
            /// </summary>
            public static SimulationEventDetail NewScheduleRevised(int item) => new ScheduleRevised(item);
            public static SimulationEventDetail NewSyntheticActualStart(Types.ActivityStartedEvent item) => new SyntheticActualStart(item);
            public static SimulationEventDetail NewSyntheticActualFinish(Types.ActivityFinishedEvent item) => new SyntheticActualFinish(item);
            public static SimulationEventDetail NewDataDateAdvanced(int item) => new DataDateAdvanced(item);
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static SimulationEventDetail SwitchToSDAMode => _unique_SwitchToSDAMode;
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            public static SimulationEventDetail SwitchToP6Mode => _unique_SwitchToP6Mode;
            public static SimulationEventDetail NewStartJump(Simulation.StartJump item) => new StartJump(item);
            public static SimulationEventDetail NewFinishJump(Simulation.FinishJump item) => new FinishJump(item);
            public static SimulationEventDetail NewEarlyActual(Simulation.EarlyActual item) => new EarlyActual(item);
            public static SimulationEventDetail NewInterval(ActivityInterval item) => new Interval(item);

            public bool IsScheduleRevised => _tag == 0;
            public bool IsSyntheticActualStart => _tag == 1;
            public bool IsSyntheticActualFinish => _tag == 2;
            public bool IsDataDateAdvanced => _tag == 3;
            public bool IsSwitchToSDAMode => _tag == 4;
            public bool IsSwitchToP6Mode => _tag == 5;
            public bool IsStartJump => _tag == 6;
            public bool IsFinishJump => _tag == 7;
            public bool IsEarlyActual => _tag == 8;
            public bool IsInterval => _tag == 9;

            [Serializable]
            public sealed class ScheduleRevised : SimulationEventDetail
            {
                internal readonly int item;
                /// <summary>
                /// For this case the payload is the batch index into scheduleRevisionEvents, boxed
                /// by itemObj for the shared comparison code.
                /// </summary>
                internal ScheduleRevised(int item) : base(0) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)] public int Item => item;
                internal override object itemObj => item;
            }

            [Serializable]
            public sealed class SyntheticActualStart : SimulationEventDetail
            {
                internal readonly Types.ActivityStartedEvent item;
                internal SyntheticActualStart(Types.ActivityStartedEvent item) : base(1) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)] public Types.ActivityStartedEvent Item => item;
                internal override object itemObj => item;
            }

            [Serializable]
            public sealed class SyntheticActualFinish : SimulationEventDetail
            {
                internal readonly Types.ActivityFinishedEvent item;
                internal SyntheticActualFinish(Types.ActivityFinishedEvent item) : base(2) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)] public Types.ActivityFinishedEvent Item => item;
                internal override object itemObj => item;
            }

            [Serializable]
            public sealed class DataDateAdvanced : SimulationEventDetail
            {
                internal readonly int item;
                internal DataDateAdvanced(int item) : base(3) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 3, 0)] public int Item => item;
                internal override object itemObj => item;
            }

            /// <summary>
            /// Internal with no payload; it is reachable only through the SwitchToSDAMode property,
            /// and itemObj is null here.
            /// </summary>
            internal sealed class _SwitchToSDAMode : SimulationEventDetail
            {
                internal _SwitchToSDAMode() : base(4) { }
                internal override object itemObj => null;
            }

            /// <summary>
            /// Like _SwitchToSDAMode, but with tag 5; reachable only through SwitchToP6Mode.
            /// </summary>
            internal sealed class _SwitchToP6Mode : SimulationEventDetail
            {
                internal _SwitchToP6Mode() : base(5) { }
                internal override object itemObj => null;
            }

            [Serializable]
            public sealed class StartJump : SimulationEventDetail
            {
                /// <summary>
                /// Simulation.StartJump is written out in full because this nested case class has
                /// the same name and would otherwise hide the record type.
                /// </summary>
                internal readonly Simulation.StartJump item;
                internal StartJump(Simulation.StartJump item) : base(6) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 6, 0)] public Simulation.StartJump Item => item;
                internal override object itemObj => item;
            }

            [Serializable]
            public sealed class FinishJump : SimulationEventDetail
            {
                internal readonly Simulation.FinishJump item;
                internal FinishJump(Simulation.FinishJump item) : base(7) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 7, 0)] public Simulation.FinishJump Item => item;
                internal override object itemObj => item;
            }

            [Serializable]
            public sealed class EarlyActual : SimulationEventDetail
            {
                internal readonly Simulation.EarlyActual item;
                internal EarlyActual(Simulation.EarlyActual item) : base(8) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 8, 0)] public Simulation.EarlyActual Item => item;
                internal override object itemObj => item;
            }

            [Serializable]
            public sealed class Interval : SimulationEventDetail
            {
                internal readonly ActivityInterval item;
                internal Interval(ActivityInterval item) : base(9) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 9, 0)] public ActivityInterval Item => item;
                internal override object itemObj => item;
            }

            /// <summary>
            /// The names are indexed by _tag, so they must stay in tag order. A new case needs its
            /// name placed at its tag's position, or ToString throws or prints the wrong name.
            /// </summary>
            private static readonly string[] caseNames = {
                "ScheduleRevised", "SyntheticActualStart", "SyntheticActualFinish", "DataDateAdvanced", "SwitchToSDAMode",
                "SwitchToP6Mode", "StartJump", "FinishJump", "EarlyActual", "Interval"
            };

            /// <summary>
            /// For example, a data-date advance to 1440 prints "DataDateAdvanced 1440". The two
            /// cases without data print only their names.
            /// </summary>
            public override string ToString() => itemObj == null ? caseNames[_tag] : $"{caseNames[_tag]} {itemObj}";

            /// <summary>
            /// Different cases order by tag difference; for example, ScheduleRevised (0) against
            /// Interval (9) returns -9. With equal tags, the cases without data are equal.
            /// Otherwise the boxed payloads go through Structural.Cmp with comp, which reaches the
            /// payload record's own CompareTo.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                var other = (SimulationEventDetail)obj;
                if (other == null) { return 1; }
                if (_tag != other._tag) { return _tag - other._tag; }
                return itemObj == null ? 0 : Structural.Cmp(comp, itemObj, other.itemObj);
            }
            public int CompareTo(SimulationEventDetail obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// A case without data hashes to its tag alone. A case with a payload combines its tag
            /// with the structural hash of the payload.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => itemObj == null ? _tag : combineHash(_tag, Structural.Hash(comp, itemObj));
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Equal tags imply the same case. If this itemObj is null, the other's is null too, so
            /// the payload check is skipped.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is SimulationEventDetail other && _tag == other._tag && (itemObj == null || Structural.Eq(comp, itemObj, other.itemObj));
            /// <summary>
            /// The typed form fixes the generic ER comparer. This makes IEquatable and the
            /// Equals(object) override agree with each other.
            /// </summary>
            public bool Equals(SimulationEventDetail obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            public override bool Equals(object obj) => Equals(obj as SimulationEventDetail);
        }

        /// <summary>One event of a diff's simulation: when it happened (instant, minutes from the base date) and what happened (detail).</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SimulationEvent : IEquatable<SimulationEvent>, IStructuralEquatable, IComparable<SimulationEvent>, IComparable, IStructuralComparable
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int instant { get; }
            /// <summary>
            /// Its tag decides where events at the same instant fall when sorted; its payload
            /// decides ties between events of the same case.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)] public SimulationEventDetail detail { get; }

            public SimulationEvent(int instant, SimulationEventDetail detail) {
                this.instant = instant;
                this.detail = detail;
            }

            public override string ToString() => $"{{ instant = {instant}\n  detail = {detail} }}";

            /// <summary>
            /// Sorting gives time order first. Events at the same instant fall into tag order: at
            /// instant 960, a DataDateAdvanced (3) sorts before a StartJump (6), which sorts before
            /// an Interval (9).
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                var other = (SimulationEvent)obj;
                if (other == null) { return 1; }
                int c = instant.CompareTo(other.instant);
                if (c != 0) { return c; }
                return Structural.Cmp(comp, detail, other.detail);
            }
            public int CompareTo(SimulationEvent obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// The hash combines the detail's structural hash with the instant, matching the two
            /// fields that Equals compares.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(0, Structural.Hash(comp, detail)), instant);
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => obj is SimulationEvent other && instant == other.instant && Structural.Eq(comp, detail, other.detail);
            /// <summary>
            /// Uses the same ER comparer as SimulationEventDetail's typed Equals, so detail
            /// payloads are compared the same way at both levels.
            /// </summary>
            public bool Equals(SimulationEvent obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            public override bool Equals(object obj) => Equals(obj as SimulationEvent);
        }

        /// <summary>
        /// The stored go (progress) phase of a simulation: its events, three figures of the phase (figure1..figure3), its
        /// duration-consumption intervals and its synthetic actual starts and finishes. Equality, comparison and hash are in
        /// Simulation.cs.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class CachedGo
        {
            /// <summary>
            /// The constructor stores all three arrays by reference without copying them.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)] public SimulationEvent[] events { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public int figure1 { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public int figure2 { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public int figure3 { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public DurationConsumptionInterval[] consumptionIntervals { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public Types.ActivityStartedEvent[] syntheticActualStarts { get; }
            [CompilationMapping(SourceConstructFlags.Field, 6)] public Types.ActivityFinishedEvent[] syntheticActualFinishes { get; }

            public CachedGo(SimulationEvent[] events, int figure1, int figure2, int figure3, DurationConsumptionInterval[] consumptionIntervals, Types.ActivityStartedEvent[] syntheticActualStarts, Types.ActivityFinishedEvent[] syntheticActualFinishes) {
                this.events = events;
                this.figure1 = figure1;
                this.figure2 = figure2;
                this.figure3 = figure3;
                this.consumptionIntervals = consumptionIntervals;
                this.syntheticActualStarts = syntheticActualStarts;
                this.syntheticActualFinishes = syntheticActualFinishes;
            }

            /// <summary>
            /// Both overloads forward to CompareTo(obj, comp) with the generic comparer, so typed
            /// and untyped callers get the same order.
            /// </summary>
            public int CompareTo(CachedGo obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>The rest of CompareTo(obj, comp) after events and figure1: figure2, figure3, consumptionIntervals, syntheticActualStarts, syntheticActualFinishes in order.</summary>
            internal static int compareRest(IComparer comp, CachedGo go, CachedGo other, Unit _u) {
                // Fields compare in declaration order and stop at the first difference. Two phases
                // with equal figure2 and figure3 but different interval arrays are ordered by
                // Structural.Cmp on those arrays, with comp passed through to the element records.
                int c = go.figure2.CompareTo(other.figure2);
                if (c != 0) { return c; }
                c = go.figure3.CompareTo(other.figure3);
                if (c != 0) { return c; }
                c = Structural.Cmp(comp, go.consumptionIntervals, other.consumptionIntervals);
                if (c != 0) { return c; }
                c = Structural.Cmp(comp, go.syntheticActualStarts, other.syntheticActualStarts);
                if (c != 0) { return c; }
                return Structural.Cmp(comp, go.syntheticActualFinishes, other.syntheticActualFinishes);
            }
        }

        /// <summary>
        /// A point in a diff's simulation: the simulation, the number of its events played back (eventIdx) and the instant
        /// (minutes from the base date) the schedule stands at. Equal when simulation is the same object and eventIdx, instant are equal.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SimulationPtr : IEquatable<SimulationPtr>, IStructuralEquatable
        {
            /// <summary>
            /// Compared and hashed by reference, not by content. Two pointers into separate
            /// DiffSimulation objects with equal contents are unequal.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)] public DiffSimulation simulation { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public int eventIdx { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public int instant { get; }

            public SimulationPtr(DiffSimulation simulation, int eventIdx, int instant) {
                this.simulation = simulation;
                this.eventIdx = eventIdx;
                this.instant = instant;
            }

            /// <summary>
            /// The null-conditional read lets a pointer with no simulation still print, with an
            /// empty simulation field.
            /// </summary>
            public override string ToString() => $"{{ simulation = {simulation?.diff}\n  eventIdx = {eventIdx}\n  instant = {instant} }}";

            /// <summary>
            /// Hashing the simulation by physical identity matches the ReferenceEquals test in
            /// Equals, so equal pointers always hash alike. The comparer argument is not used.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(combineHash(0, instant), eventIdx), LanguagePrimitives.PhysicalHash(simulation));
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as SimulationPtr);
            /// <summary>
            /// An event index and instant that match are not enough; the simulation must be the
            /// very same object.
            /// </summary>
            public bool Equals(SimulationPtr obj) => obj != null && ReferenceEquals(simulation, obj.simulation) && eventIdx == obj.eventIdx && instant == obj.instant;
            public override bool Equals(object obj) => Equals(obj as SimulationPtr);
        }

        internal sealed partial class EventsMatch
        {
            /// <summary>
            /// Whether two events of two simulations are equivalent: both comparable (IsComparableEvent) and of one case; a
            /// jump, early actual or interval of the same activity whose payload in sim 1 (looked up by its activity id)
            /// matches the second event's; any other case by structural equality.
            /// </summary>
            public override bool Invoke(Tuple<SimulationEvent, SimulationEvent> tupledArg)
            {
                // Only the details are needed past the comparability check; instants are never
                // compared, so matching events may happen at different times in the two
                // simulations.
                var (detail1, detail2) = (tupledArg.Item1.detail, tupledArg.Item2.detail);
                // Checking that the tags are equal before the switch is what makes each cast of
                // detail1 below safe, since a tag belongs to exactly one case class.
                if (!IsComparableEvent.Instance.Invoke(tupledArg.Item1) || !IsComparableEvent.Instance.Invoke(tupledArg.Item2) || detail1.Tag != detail2.Tag) { return false; }
                switch (detail2)
                {
                    // The activity ids must agree first; only then is a StartJumpMatches built
                    // over sim 1's start jumps by activity id and applied to the second event's
                    // jump. A new matcher object is made on every call.
                    case SimulationEventDetail.StartJump j: return j.Item.activityId == ((SimulationEventDetail.StartJump)detail1).Item.activityId && new StartJumpMatches(startJumps1ByActId).Invoke(j.Item);
                    // Same pattern for finish jumps, checked against sim 1's finish jumps by
                    // activity id.
                    case SimulationEventDetail.FinishJump j: return j.Item.activityId == ((SimulationEventDetail.FinishJump)detail1).Item.activityId && new FinishJumpMatches(finishJumps1ByActId).Invoke(j.Item);
                    // Same pattern for early actuals, checked against sim 1's actuals by activity
                    // id.
                    case SimulationEventDetail.EarlyActual a: return a.Item.activityId == ((SimulationEventDetail.EarlyActual)detail1).Item.activityId && new EarlyActualMatches(actuals1ByActId).Invoke(a.Item);
                    // Same pattern for intervals, checked against sim 1's intervals by activity
                    // id.
                    case SimulationEventDetail.Interval i: return i.Item.activityId == ((SimulationEventDetail.Interval)detail1).Item.activityId && new IntervalMatches(intervals1ByActId).Invoke(i.Item);
                    // Any other case falls back to structural equality of the whole detail. For
                    // example, DataDateAdvanced 2880 in both matches, and ScheduleRevised compares
                    // its batch indices as plain ints.
                    default: return detail1.Equals(detail2);
                }
            }
        }

        /// <summary>Replays ptr.simulation's events up to ptr onto inputs (set to the diff's start), as the simulation produced them.</summary>
        public static void playBackSimulation(Types.UnifiedSchedule<Calendars.ProcessedCalendar> schedule, TypedIndexArray<Types.ScheduleSnapshot> snapshots, TypedIndexArray<ScheduleStructure.RevisionStructure> structures, SimulationPtr ptr, ScheduleInputs<Types.UnifiedCalendarVersion> inputs) =>
            Vers.playBack(ptr, inputs);
    }
}
