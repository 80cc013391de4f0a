// DelayCalculation's records (the dataset stages, Period, progress, cache mode, load failures, critical intervals), the cache's constructor and the functions the check-out path calls.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Array = System.Array;
using Microsoft.FSharp.Core;
using Drarotro;
using Drarotro.Scheduling;
using UtilFs.Collections;
using Da.Shared;
using static Da.Customization;
using static Da.Simulation;

#nullable disable

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>The revisions as loaded: how long the load took, the unified schedule, the snapshots in data-date order and their project infos.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class LoadedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public TimeSpan loadTime { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.UnifiedSchedule<Calendars.ProcessedCalendar> schedule { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<Types.ScheduleSnapshot> snapshots { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public Types.ProjectInfoSDA[] projectInfos { get; }

            public LoadedDataset(TimeSpan loadTime, Types.UnifiedSchedule<Calendars.ProcessedCalendar> schedule, TypedIndexArray<Types.ScheduleSnapshot> snapshots, Types.ProjectInfoSDA[] projectInfos) {
                this.loadTime = loadTime;
                this.schedule = schedule;
                this.snapshots = snapshots;
                this.projectInfos = projectInfos;
            }
        }

        /// <summary>The time between two consecutive snapshots: the older one (its data date starts the period) and the newer one.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public struct Period : IEquatable<Period>, IStructuralEquatable
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public Types.ScheduleSnapshot older { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.ScheduleSnapshot newer { get; }

            public Period(Types.ScheduleSnapshot older, Types.ScheduleSnapshot newer) {
                this.older = older;
                this.newer = newer;
            }

            public int GetHashCode(IEqualityComparer comp) {
                int hash = 0;
                hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, newer));
                return Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, older));
            }
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is Period other
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, older, other.older)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, newer, other.newer);
            public bool Equals(Period obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            public override bool Equals(object obj) => obj is Period other && Equals(other);
        }

        /// <summary>A loaded dataset cut into periods, one per pair of consecutive snapshots.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PeriodizedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public LoadedDataset loadedDataset { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<Period> periods { get; }

            public PeriodizedDataset(LoadedDataset loadedDataset, TypedIndexArray<Period> periods) {
                this.loadedDataset = loadedDataset;
                this.periods = periods;
            }
        }

        /// <summary>After structure analysis: the periodized dataset, the loaded dataset whose snapshots serve as each diff's base (WithActivitiesInProgress), and one structure per snapshot.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class StructureAnalyzedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public PeriodizedDataset periodizedDataset { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public LoadedDataset loadedDataset { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<ScheduleStructure.RevisionStructure> structures { get; }

            public StructureAnalyzedDataset(PeriodizedDataset periodizedDataset, LoadedDataset loadedDataset, TypedIndexArray<ScheduleStructure.RevisionStructure> structures) {
                this.periodizedDataset = periodizedDataset;
                this.loadedDataset = loadedDataset;
                this.structures = structures;
            }
        }

        /// <summary>
        /// After simulation: the customized dataset, its synthetic project info, its scheduling options, its periodized dataset
        /// for the timeline, the simulation parameters, one simulation per diff, and the time the simulation took.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SimulatedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public CustomizedDataset customizedDataset { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.ProjectInfoSDA projectInfoSynthetic { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Drarotro.SchedulingOptions scheduleOptions { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public PeriodizedDataset periodizedDataset { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public SimulationParameters simParams { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public TypedIndexArray<DiffSimulation> diffSims { get; }
            [CompilationMapping(SourceConstructFlags.Field, 6)] public TimeSpan simulationTime { get; }

            public SimulatedDataset(CustomizedDataset customizedDataset, Types.ProjectInfoSDA projectInfoSynthetic, Drarotro.SchedulingOptions scheduleOptions, PeriodizedDataset periodizedDataset, SimulationParameters simParams, TypedIndexArray<DiffSimulation> diffSims, TimeSpan simulationTime) {
                this.customizedDataset = customizedDataset;
                this.projectInfoSynthetic = projectInfoSynthetic;
                this.scheduleOptions = scheduleOptions;
                this.periodizedDataset = periodizedDataset;
                this.simParams = simParams;
                this.diffSims = diffSims;
                this.simulationTime = simulationTime;
            }
        }

        /// <summary>
        /// The analysed dataset as shown: the simulated dataset, its synthetic project info and scheduling options (carried on
        /// as SimulatedDataset carries them), the periodized dataset, the loaded dataset, and the timeline.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PartitionedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public SimulatedDataset simulatedDataset { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.ProjectInfoSDA projectInfoSynthetic { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Drarotro.SchedulingOptions scheduleOptions { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public PeriodizedDataset periodizedDataset { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public LoadedDataset loadedDataset { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public Timeline timeline { get; }

            public PartitionedDataset(SimulatedDataset simulatedDataset, Types.ProjectInfoSDA projectInfoSynthetic, Drarotro.SchedulingOptions scheduleOptions, PeriodizedDataset periodizedDataset, LoadedDataset loadedDataset, Timeline timeline) {
                this.simulatedDataset = simulatedDataset;
                this.projectInfoSynthetic = projectInfoSynthetic;
                this.scheduleOptions = scheduleOptions;
                this.periodizedDataset = periodizedDataset;
                this.loadedDataset = loadedDataset;
                this.timeline = timeline;
            }
        }

        /// <summary>One progress report of the analysis: stage StageNum of NumStages, its name, and how far it is (0-100).</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CalculationProgress
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int StageNum { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public int NumStages { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public string StageName { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public int PercentComplete { get; }

            public CalculationProgress(int stageNum, int numStages, string stageName, int percentComplete) {
                StageNum = stageNum;
                NumStages = numStages;
                StageName = stageName;
                PercentComplete = percentComplete;
            }

            public override string ToString() => $"{{ StageNum = {StageNum}\n  NumStages = {NumStages}\n  StageName = \"{StageName}\"\n  PercentComplete = {PercentComplete} }}";
        }

        /// <summary>A diff's checked-out inputs and outputs, its WBS outputs, and the releaser that checks the inputs back in.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CachedScheduleInputsAndOutputs
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public ScheduleInputs<Types.UnifiedCalendarVersion> inputs { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public ScheduleCalculationOutputs outputs { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public WbsOutputs wbsOutputs { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public IDisposable releaser { get; }

            public CachedScheduleInputsAndOutputs(ScheduleInputs<Types.UnifiedCalendarVersion> inputs, ScheduleCalculationOutputs outputs, WbsOutputs wbsOutputs, IDisposable releaser) {
                this.inputs = inputs;
                this.outputs = outputs;
                this.wbsOutputs = wbsOutputs;
                this.releaser = releaser;
            }

            public void Deconstruct(out ScheduleInputs<Types.UnifiedCalendarVersion> inputs, out ScheduleCalculationOutputs outputs, out WbsOutputs wbsOutputs, out IDisposable releaser) {
                inputs = this.inputs;
                outputs = this.outputs;
                wbsOutputs = this.wbsOutputs;
                releaser = this.releaser;
            }
        }

        /// <summary>Union Enabled | Disabled (tags 0, 1): whether simulations are read from and written to the cache.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class CacheMode : IEquatable<CacheMode>, IStructuralEquatable, IComparable<CacheMode>, IComparable, IStructuralComparable
        {
            internal readonly int _tag;

            internal CacheMode(int tag) { _tag = tag; }

            internal static readonly CacheMode _unique_Enabled = new CacheMode(0);
            internal static readonly CacheMode _unique_Disabled = new CacheMode(1);

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static CacheMode Enabled => _unique_Enabled;
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static CacheMode Disabled => _unique_Disabled;

            public int Tag => _tag;
            public bool IsEnabled => _tag == 0;
            public bool IsDisabled => _tag == 1;

            public override string ToString() => _tag == 0 ? "Enabled" : "Disabled";

            public int CompareTo(CacheMode obj) => obj == null ? 1 : _tag - obj._tag;
            public int CompareTo(object obj) => CompareTo((CacheMode)obj);
            public int CompareTo(object obj, IComparer comp) => CompareTo((CacheMode)obj);

            public int GetHashCode(IEqualityComparer comp) => _tag;
            public override int GetHashCode() => _tag;

            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as CacheMode);
            public bool Equals(CacheMode obj) => obj != null && _tag == obj._tag;
            public override bool Equals(object obj) => Equals(obj as CacheMode);
        }

        /// <summary>
        /// Why a revision could not be loaded. Tags: 0 ParseError (reading the XER file), 1 ScheduleCreationError
        /// (building its calculation schedule).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class LoadFailure
        {
            public static LoadFailure NewScheduleCreationError(CalculationScheduleModule.CreationError item) => new ScheduleCreationError(item);

            public abstract int Tag { get; }
            public bool IsParseError => Tag == 0;
            public bool IsScheduleCreationError => Tag == 1;

            internal abstract object itemObj { get; }

            [Serializable]
            public sealed class ParseError : LoadFailure
            {
                internal readonly Drarotro.XerParser.ParseScheduleError item;
                internal ParseError(Drarotro.XerParser.ParseScheduleError item) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)] public Drarotro.XerParser.ParseScheduleError Item => item;
                public override int Tag => 0;
                internal override object itemObj => item;
            }

            [Serializable]
            public sealed class ScheduleCreationError : LoadFailure
            {
                internal readonly CalculationScheduleModule.CreationError item;
                internal ScheduleCreationError(CalculationScheduleModule.CreationError item) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)] public CalculationScheduleModule.CreationError Item => item;
                public override int Tag => 1;
                internal override object itemObj => item;
            }

            public override string ToString() => $"{(Tag == 0 ? "ParseError" : "ScheduleCreationError")} {itemObj}";

            public int GetHashCode(IEqualityComparer comp) {
                int hash = Tag;
                return Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, itemObj));
            }
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is LoadFailure other && Tag == other.Tag && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, itemObj, other.itemObj);
            public bool Equals(LoadFailure obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            public override bool Equals(object obj) => Equals(obj as LoadFailure);
        }

        /// <summary>An interval [Start, Finish) in which a work package is critical.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public struct CriticalInterval : IEquatable<CriticalInterval>, IStructuralEquatable, IComparable<CriticalInterval>, IComparable, IStructuralComparable
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int Start { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public int Finish { get; }

            public CriticalInterval(int start, int finish) {
                Start = start;
                Finish = finish;
            }

            public override string ToString() => $"{{ Start = {Start}\n  Finish = {Finish} }}";

            public int CompareTo(CriticalInterval obj) {
                int c = Start.CompareTo(obj.Start);
                return c != 0 ? c : Finish.CompareTo(obj.Finish);
            }
            public int CompareTo(object obj) => CompareTo((CriticalInterval)obj);
            public int CompareTo(object obj, IComparer comp) => CompareTo((CriticalInterval)obj);

            public int GetHashCode(IEqualityComparer comp) {
                int hash = 0;
                hash = Types.combineHash(hash, Finish);
                return Types.combineHash(hash, Start);
            }
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => obj is CriticalInterval other && Equals(other);
            public bool Equals(CriticalInterval obj) => Start == obj.Start && Finish == obj.Finish;
            public override bool Equals(object obj) => obj is CriticalInterval other && Equals(other);
        }

        public partial class ScheduleInputsOutputsCache
        {
            /// <summary>
            /// An empty cache: nothing checked out, no WBS outputs yet. The dictionaries are concurrent: the parallel
            /// simulations and the timeline's check-outs reach them from several threads.
            /// </summary>
            public ScheduleInputsOutputsCache() {
                diffLocks = new ConcurrentDictionary<int, object>();
                inputsCache = new ConcurrentDictionary<int, (ScheduleInputs<Types.UnifiedCalendarVersion>, int, FSharpValueOption<SimulationPtr>)>();
                outputsCache = new ConcurrentDictionary<int, (ScheduleCalculationOutputs, Engine.BackwardPassTarget, FSharpValueOption<SimulationPtr>)>();
                initialRemLagsCache = new ConcurrentDictionary<int, (TypedIndexArray<int>, CustomizedDiff)>();
                cachedWbsOutputs = FSharpValueOption<WbsOutputs>.ValueNone;
                cachedWbsOutputsPtr = FSharpValueOption<SimulationPtr>.ValueNone;
            }
        }

        /// <summary>
        /// simulateDataset's form of the check-out: the diff's inputs at its start (the cache's, rewound, when it holds them
        /// and nobody has them out; else new ones, kept for the timeline's check-outs when the cache has none), its outputs
        /// after a forward pass and the schedule to the target, and WBS outputs of its own. The parallel simulations share
        /// the cache's dictionaries, so they are read and written under the cache's lock.
        /// </summary>
        internal static CachedScheduleInputsAndOutputs checkOutInputsAndOutputs(this ScheduleInputsOutputsCache cache, CustomizedDataset dataset, CustomizedDiff diff, Engine.BackwardPassTarget target) {
            int diffId = diff.period_id;
            bool reuse, keep;
            lock (cache) {
                reuse = cache.inputsCache.TryGetValue(diffId, out var cached) && cached.Item2 == 0;
                keep = reuse || !cache.inputsCache.ContainsKey(diffId);
                if (reuse) { cache.inputsCache[diffId] = (cached.Item1, 1, FSharpValueOption<SimulationPtr>.ValueNone); }
            }
            ScheduleInputs<Types.UnifiedCalendarVersion> inputs;
            ScheduleCalculationOutputs outputs;
            if (reuse) {
                inputs = cache.inputsCache[diffId].Item1;
                outputs = cache.outputsCache[diffId].Item1;
                rewindScheduleInputs(dataset, FSharpValueOption<TypedIndexArray<int>>.ValueNone, diffId, inputs);
            } else {
                inputs = createScheduleInputs(dataset, diffId);
                outputs = createScheduleOutputs(inputs);
            }
            Engine.forwardPass(false, inputs, outputs.buffers, outputs.forwardPass, Impulse.None, ImpulseDataModule.empty);
            var remLags = new TypedIndexArray<int>((int[])inputs.remLags.rawArrayUnsafe.Clone());
            Engine.schedule(target, inputs, outputs.buffers, outputs.forwardPass, outputs.backwardPass);
            var schedule = dataset.structureAnalyzed.periodizedDataset.loadedDataset.schedule;
            var wbsOutputs = createWbsOutputs(schedule);
            calculateWbsOutputs(inputs, outputs, schedule, null, wbsOutputs);
            if (!keep) {
                return new CachedScheduleInputsAndOutputs(inputs, outputs, wbsOutputs, new CheckInOnDispose(null));
            }
            lock (cache) {
                cache.inputsCache[diffId] = (inputs, 1, FSharpValueOption<SimulationPtr>.ValueNone);
                cache.outputsCache[diffId] = (outputs, target, FSharpValueOption<SimulationPtr>.ValueNone);
                cache.initialRemLagsCache[diffId] = (remLags, diff);
            }
            return new CachedScheduleInputsAndOutputs(inputs, outputs, wbsOutputs, syncOnDispose(cache, new TimelineEventPtr(diffId, 0)));
        }

        /// <summary>Runs its release once, on the first Dispose (none: nothing to release).</summary>
        internal sealed class CheckInOnDispose : IDisposable {
            internal FSharpFunc<Unit, Unit> release;
            internal CheckInOnDispose(FSharpFunc<Unit, Unit> release) { this.release = release; }
            public void Dispose() {
                var r = release;
                release = null;
                r?.Invoke(null);
            }
        }

        /// <summary>A releaser that checks the inputs of ptr's diff back in when disposed.</summary>
        internal static IDisposable syncOnDispose(ScheduleInputsOutputsCache cache, TimelineEventPtr ptr) =>
            new CheckInOnDispose(new CheckInInputsOfPtrA { @this = cache, ptr = ptr });

        /// <summary>
        /// The schedule inputs of diff diffId at its older revision, in the unified id space: an entry per activity of the
        /// dataset (those the revision lacks excluded: flags 0) and per link of unifiedRelationships (a link the revision
        /// lacks inactive), the calendars and versions of the unified schedule; see rewindScheduleInputs for the values.
        /// </summary>
        internal static ScheduleInputs<Types.UnifiedCalendarVersion> createScheduleInputs(CustomizedDataset dataset, int diffId) {
            var schedule = dataset.structureAnalyzed.periodizedDataset.loadedDataset.schedule;
            var snapshot = dataset.diffs.rawArrayUnsafe[diffId].oldSnapshot;
            var links = unifiedRelationships(dataset.snapshots);
            int n = schedule.names.activityCodes.rawArrayUnsafe.Length, m = links.Length;
            int payload(int link, bool last) => link | ((int)links[link].type << 25) | (last ? 0x8000000 : 0);
            var firstPred = Enumerable.Repeat(-1, n).ToArray();
            var firstSucc = Enumerable.Repeat(-1, n).ToArray();
            var preds = new RelationshipInputs[m];
            for (int link = m - 1; link >= 0; link--) {
                preds[link] = new RelationshipInputs(payload(link, link == m - 1 || links[link + 1].succ != links[link].succ), links[link].pred);
                firstPred[links[link].succ] = link;
            }
            var bySucc = Enumerable.Range(0, m).OrderBy(link => links[link].pred).ThenBy(link => links[link].succ).ThenBy(link => links[link].type).ToArray();
            var succs = new RelationshipInputs[m];
            for (int i = m - 1; i >= 0; i--) {
                int link = bySucc[i];
                succs[i] = new RelationshipInputs(payload(link, i == m - 1 || links[bySucc[i + 1]].pred != links[link].pred), links[link].succ);
                firstSucc[links[link].pred] = i;
            }
            int numWbsNodes = snapshot.wbsNodeExists.rawArrayUnsafe.Length;
            var inputs = new ScheduleInputs<Types.UnifiedCalendarVersion>(snapshot.dataDate,
                new TypedIndexArray<ActivityInputs>(Enumerable.Range(0, n).Select(id => new ActivityInputs(id, 0, 0, firstPred[id] << 3, firstSucc[id], 0, 0, int.MaxValue, int.MaxValue)).ToArray()),
                new TypedIndexArray<int>(new int[n]), new TypedIndexArray<int>(new int[n]), new TypedIndexArray<ActivityConstraint>(new ActivityConstraint[n]),
                new Dictionary<int, ValueTuple<int, int>>(), schedule.calendars, schedule.calendarVersions, new TypedIndexArray<RelationshipInputs>(preds), succs,
                new TypedIndexArray<int>(new int[m]), new TypedIndexArray<int>(new int[m]), new TypedIndexArray<bool>(new bool[numWbsNodes]),
                new TypedIndexArray<int>(new int[numWbsNodes]), snapshot.id, new int[n], new List<int>(), 0, ForwardPassMode.P6);
            rewindScheduleInputs(dataset, FSharpValueOption<TypedIndexArray<int>>.ValueNone, diffId, inputs);
            return inputs;
        }

        static TypedIndexArray<T> array<T>(int length) => new TypedIndexArray<T>(new T[length]);

        /// <summary>A forward pass output at dataDate for n activities and m links (the simulation's impulse pass makes one too).</summary>
        internal static ForwardPassOutput createForwardPassOutput(int dataDate, int n, int m) =>
            new ForwardPassOutput(dataDate, array<int>(n), array<int>(n), array<int>(n), array<int>(m), array<bool>(m), array<bool>(m), array<bool>(n), array<bool>(n),
                array<ActivityStatus>(n), new Dictionary<int, int>(), 0, 0);

        /// <summary>Outputs (buffers, forward and backward pass) sized for inputs.</summary>
        internal static ScheduleCalculationOutputs createScheduleOutputs(ScheduleInputs<Types.UnifiedCalendarVersion> inputs) {
            int n = inputs.activities.rawArrayUnsafe.Length, m = inputs.lags.rawArrayUnsafe.Length;
            return new ScheduleCalculationOutputs(new ScheduleCalculationBuffers(array<int>(n), new List<int>(), new Stack<int>()),
                createForwardPassOutput(inputs.dataDate, n, m),
                new BackwardPassOutput(inputs.dataDate, array<InstantWithStability>(n), array<InstantWithStability>(n), array<InstantWithStability>(n), array<int>(n), array<int>(n),
                    array<int>(n), array<int>(m), array<int>(m), array<bool>(n), array<bool>(n), array<bool>(n)));
        }

        /// <summary>
        /// Resets inputs to diff diffId's start, its older revision: the data date; each activity of the revision included
        /// (flags 128, 64 more when suspended) with its calendar version, type, constraint (packed from the base date),
        /// remaining duration (0 once finished) and actual dates, the others excluded; the names, WBS nodes, constraints,
        /// suspend/resume dates and WBS arrays of the snapshot; each link active (bits 31-30 10, bit 29 for a non-zero lag)
        /// with its lag where the revision has it, inactive with lag 0 where not; the remaining lags given, else the lags;
        /// structure = the revision's snapshot id, its topological order, its ALAP activities in that order, the P6 mode.
        /// </summary>
        internal static void rewindScheduleInputs(CustomizedDataset dataset, FSharpValueOption<TypedIndexArray<int>> remLags, int diffId, ScheduleInputs<Types.UnifiedCalendarVersion> inputs) {
            var snapshot = dataset.diffs.rawArrayUnsafe[diffId].oldSnapshot;
            var baseDate = dataset.structureAnalyzed.periodizedDataset.loadedDataset.schedule.baseDate;
            inputs.dataDate = snapshot.dataDate;
            var activities = inputs.activities.rawArrayUnsafe;
            for (int id = 0; id < activities.Length; id++) {
                var a = activities[id];
                activities[id] = new ActivityInputs(id, 0, a.calendarId, a.numericPayloadX3 & ~7, a.firstSuccessorRelationship, 0, 0, int.MaxValue, int.MaxValue);
            }
            foreach (var act in snapshot.parsedSchedule.Activities.rawArrayUnsafe) {
                int id = snapshot.unifiedActivityIds.rawArrayUnsafe[act.Id];
                var a = activities[id];
                int actualFinish = snapshot.actualFinishes.rawArrayUnsafe[id];
                activities[id] = new ActivityInputs(id, (byte)(128 + (act.SuspendResume.IsSome ? 64 : 0)), snapshot.calendarVersionIds.rawArrayUnsafe[act.CalendarId],
                    (a.numericPayloadX3 & ~7) | (int)act.ActivityType, a.firstSuccessorRelationship, Drarotro.Helpers.mapActivityConstraint(baseDate, act.ActivityConstraint),
                    actualFinish < int.MaxValue ? 0 : act.RemainingDuration, snapshot.actualStarts.rawArrayUnsafe[id], actualFinish);
            }
            Array.Copy(snapshot.activityNames.rawArrayUnsafe, inputs.activityNames.rawArrayUnsafe, activities.Length);
            Array.Copy(snapshot.activityWbsNodes.rawArrayUnsafe, inputs.activityWbsNodes.rawArrayUnsafe, activities.Length);
            Array.Copy(snapshot.activityConstraints.rawArrayUnsafe, inputs.activityConstraints.rawArrayUnsafe, activities.Length);
            Array.Copy(snapshot.wbsNodeExists.rawArrayUnsafe, inputs.wbsNodeExists.rawArrayUnsafe, inputs.wbsNodeExists.rawArrayUnsafe.Length);
            Array.Copy(snapshot.wbsNodeNames.rawArrayUnsafe, inputs.wbsNodeNames.rawArrayUnsafe, inputs.wbsNodeNames.rawArrayUnsafe.Length);
            inputs.activitySuspendResumeDates.Clear();
            foreach (var entry in snapshot.activitySuspendResumeDates) { inputs.activitySuspendResumeDates[entry.Key] = entry.Value; }
            var lags = snapshot.lags.rawArrayUnsafe;
            void relink(RelationshipInputs[] links) {
                for (int i = 0; i < links.Length; i++) {
                    int lag = lags[links[i].numericPayloadX1 & 0x1FFFFFF];
                    links[i].numericPayloadX1 = (links[i].numericPayloadX1 & 0x0FFFFFFF) | activeLinkBits(lag);
                }
            }
            relink(inputs.predecessorRelationships.rawArrayUnsafe);
            relink(inputs.successorRelationships);
            for (int link = 0; link < lags.Length; link++) { inputs.lags.rawArrayUnsafe[link] = lags[link] == int.MinValue ? 0 : lags[link]; }
            Array.Copy(remLags.IsSome ? remLags.Item.rawArrayUnsafe : inputs.lags.rawArrayUnsafe, inputs.remLags.rawArrayUnsafe, lags.Length);
            inputs.structure = snapshot.id;
            var position = dataset.structureAnalyzed.structures.rawArrayUnsafe[snapshot.id].topologicalPositions.rawArrayUnsafe;
            for (int id = 0; id < activities.Length; id++) { inputs.topoSortedActivityIds[position[id]] = id; }
            collectAlapActivities(inputs);
            inputs.activeActivityOffset = 0;
            inputs.currentForwardPassMode = ForwardPassMode.P6;
        }

        /// <summary>A link's active bits for its lag in a revision: bits 31-30 10, bit 29 for a non-zero lag; none (inactive) for int.MinValue, a link the revision lacks.</summary>
        internal static int activeLinkBits(int lag) => lag == int.MinValue ? 0 : unchecked((int)0x80000000) | (lag != 0 ? 0x20000000 : 0);

        /// <summary>The included activities with an ALAP constraint (tag 7), in topological order.</summary>
        internal static void collectAlapActivities<TCal>(ScheduleInputs<TCal> inputs) {
            var activities = inputs.activities.rawArrayUnsafe;
            inputs.topoSortedAlapActivityIds.Clear();
            inputs.topoSortedAlapActivityIds.AddRange(inputs.topoSortedActivityIds.Where(id => (activities[id].flags & 128) != 0 && inputs.activityConstraints.rawArrayUnsafe[id].Tag == 7));
        }

        /// <summary>WBS outputs, sized for the WBS nodes by calculateWbsOutputs (the unified schedule does not count them).</summary>
        internal static WbsOutputs createWbsOutputs(Types.UnifiedSchedule<Calendars.ProcessedCalendar> schedule) =>
            new WbsOutputs(TypedIndexArray<int>.Empty, TypedIndexArray<int>.Empty, TypedIndexArray<int>.Empty, TypedIndexArray<int>.Empty,
                TypedIndexArray<List<CriticalInterval>>.Empty, new List<CriticalInterval>());

        /// <summary>
        /// Fills wbsOutputs from the included activities of each WBS node (its own activities): the earliest remaining early
        /// start and latest remaining early finish of its unfinished ones (int.MaxValue when all are finished), its earliest
        /// actual start, its latest actual finish once all are finished (else int.MaxValue), and the merged early intervals
        /// of its critical unfinished activities (total float 0 or less). ptr is not read: inputs stand at its point.
        /// </summary>
        internal static void calculateWbsOutputs<TCal>(ScheduleInputs<TCal> inputs, ScheduleCalculationOutputs outputs, Types.UnifiedSchedule<Calendars.ProcessedCalendar> schedule, SimulationPtr ptr, WbsOutputs wbsOutputs) {
            int numNodes = inputs.wbsNodeExists.rawArrayUnsafe.Length;
            if (wbsOutputs.remStarts.rawArrayUnsafe.Length != numNodes) {
                wbsOutputs.remStarts = new TypedIndexArray<int>(new int[numNodes]);
                wbsOutputs.remFinishes = new TypedIndexArray<int>(new int[numNodes]);
                wbsOutputs.actualStarts = new TypedIndexArray<int>(new int[numNodes]);
                wbsOutputs.actualFinishes = new TypedIndexArray<int>(new int[numNodes]);
                wbsOutputs.criticalityBuffers = new TypedIndexArray<List<CriticalInterval>>(Enumerable.Range(0, numNodes).Select(_ => new List<CriticalInterval>()).ToArray());
            }
            var (remStarts, remFinishes, starts, finishes) = (wbsOutputs.remStarts.rawArrayUnsafe, wbsOutputs.remFinishes.rawArrayUnsafe, wbsOutputs.actualStarts.rawArrayUnsafe, wbsOutputs.actualFinishes.rawArrayUnsafe);
            Array.Fill(remStarts, int.MaxValue);
            Array.Fill(remFinishes, int.MinValue);
            Array.Fill(starts, int.MaxValue);
            Array.Fill(finishes, int.MinValue);
            var unfinished = new bool[numNodes];
            foreach (var buffer in wbsOutputs.criticalityBuffers.rawArrayUnsafe) { buffer.Clear(); }
            var forward = outputs.forwardPass;
            foreach (var a in inputs.activities.rawArrayUnsafe) {
                int node = inputs.activityWbsNodes.rawArrayUnsafe[a.id];
                if ((a.flags & 128) == 0 || node < 0 || node >= numNodes) { continue; }
                starts[node] = Math.Min(starts[node], a.actualStart);
                if (a.actualFinish < int.MaxValue) { finishes[node] = Math.Max(finishes[node], a.actualFinish); continue; }
                unfinished[node] = true;
                remStarts[node] = Math.Min(remStarts[node], forward.actEarlyStarts.rawArrayUnsafe[a.id]);
                remFinishes[node] = Math.Max(remFinishes[node], forward.actEarlyFinishes.rawArrayUnsafe[a.id]);
                if (outputs.backwardPass.actFinishTotalFloats.rawArrayUnsafe[a.id] <= 0) {
                    wbsOutputs.criticalityBuffers.rawArrayUnsafe[node].Add(new CriticalInterval(forward.actEarlyStarts.rawArrayUnsafe[a.id], forward.actEarlyFinishes.rawArrayUnsafe[a.id]));
                }
            }
            var merged = wbsOutputs.tempCriticalityBuffer;
            for (int node = 0; node < numNodes; node++) {
                if (unfinished[node] || finishes[node] == int.MinValue) { finishes[node] = int.MaxValue; }
                if (!unfinished[node]) { remFinishes[node] = int.MaxValue; }
                var buffer = wbsOutputs.criticalityBuffers.rawArrayUnsafe[node];
                buffer.Sort(CompareByStart.Invoke);
                merged.Clear();
                foreach (var interval in buffer) {
                    if (merged.Count > 0 && interval.Start <= merged[merged.Count - 1].Finish) {
                        merged[merged.Count - 1] = new CriticalInterval(merged[merged.Count - 1].Start, Math.Max(merged[merged.Count - 1].Finish, interval.Finish));
                    } else {
                        merged.Add(interval);
                    }
                }
                buffer.Clear();
                buffer.AddRange(merged);
            }
        }
    }
}
