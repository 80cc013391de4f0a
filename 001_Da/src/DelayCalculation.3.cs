// DelayCalculation's missing records (the dataset stages, Period, progress, cache mode, load failures, critical intervals), the cache's constructor and the functions the check-out path calls.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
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
        /// <summary>The revisions as loaded: byy the time the load took, byz the unified schedule, bza the snapshots in data-date order, bzb their project infos.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class LoadedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public TimeSpan byy { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.UnifiedSchedule<Calendars.ProcessedCalendar> byz { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<Types.ScheduleSnapshot> bza { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public Types.ProjectInfoSDA[] bzb { get; }

            public LoadedDataset(TimeSpan byy, Types.UnifiedSchedule<Calendars.ProcessedCalendar> byz, TypedIndexArray<Types.ScheduleSnapshot> bza, Types.ProjectInfoSDA[] bzb) {
                this.byy = byy;
                this.byz = byz;
                this.bza = bza;
                this.bzb = bzb;
            }
        }

        /// <summary>The time between two consecutive snapshots: aoo the older (its data date starts the period), aop the newer.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public struct Period : IEquatable<Period>, IStructuralEquatable
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public Types.ScheduleSnapshot aoo { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.ScheduleSnapshot aop { get; }

            public Period(Types.ScheduleSnapshot aoo, Types.ScheduleSnapshot aop) {
                this.aoo = aoo;
                this.aop = aop;
            }

            public int GetHashCode(IEqualityComparer comp) {
                int num = 0;
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, aop) + ((num << 6) + (num >> 2)));
                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, aoo) + ((num << 6) + (num >> 2)));
            }
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is Period other
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, aoo, other.aoo)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, aop, other.aop);
            public bool Equals(Period obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            public override bool Equals(object obj) => obj is Period other && Equals(other);
        }

        /// <summary>A loaded dataset cut into periods: bzc the loaded dataset, bzd one period per pair of consecutive snapshots.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PeriodizedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public LoadedDataset bzc { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<Period> bzd { get; }

            public PeriodizedDataset(LoadedDataset bzc, TypedIndexArray<Period> bzd) {
                this.bzc = bzc;
                this.bzd = bzd;
            }
        }

        /// <summary>After structure analysis: bzf the periodized dataset, bzg the loaded dataset whose snapshots serve as each diff's base (afu), bzh one structure per snapshot.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class StructureAnalyzedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public PeriodizedDataset bzf { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public LoadedDataset bzg { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<ScheduleStructure.alc> bzh { get; }

            public StructureAnalyzedDataset(PeriodizedDataset bzf, LoadedDataset bzg, TypedIndexArray<ScheduleStructure.alc> bzh) {
                this.bzf = bzf;
                this.bzg = bzg;
                this.bzh = bzh;
            }
        }

        /// <summary>
        /// After simulation: bzr the customized dataset, bzs its synthetic project info, bzt its scheduling options,
        /// bzu its periodized dataset for the timeline, bzv the parameters, bzw one simulation per diff, bzx the time taken.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SimulatedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public CustomizedDataset bzr { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.ProjectInfoSDA bzs { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Drarotro.SchedulingOptions bzt { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public PeriodizedDataset bzu { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public SimulationParameters bzv { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public TypedIndexArray<DiffSimulation> bzw { get; }
            [CompilationMapping(SourceConstructFlags.Field, 6)] public TimeSpan bzx { get; }

            public SimulatedDataset(CustomizedDataset bzr, Types.ProjectInfoSDA bzs, Drarotro.SchedulingOptions bzt, PeriodizedDataset bzu, SimulationParameters bzv, TypedIndexArray<DiffSimulation> bzw, TimeSpan bzx) {
                this.bzr = bzr;
                this.bzs = bzs;
                this.bzt = bzt;
                this.bzu = bzu;
                this.bzv = bzv;
                this.bzw = bzw;
                this.bzx = bzx;
            }
        }

        /// <summary>
        /// The analysed dataset as shown: bzy the simulated dataset, bzz / caa its synthetic project info and scheduling
        /// options (carried on as SimulatedDataset carries them), cab the periodized dataset, cac the loaded dataset, cad the timeline.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PartitionedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public SimulatedDataset bzy { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.ProjectInfoSDA bzz { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Drarotro.SchedulingOptions caa { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public PeriodizedDataset cab { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public LoadedDataset cac { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public Timeline cad { get; }

            public PartitionedDataset(SimulatedDataset bzy, Types.ProjectInfoSDA bzz, Drarotro.SchedulingOptions caa, PeriodizedDataset cab, LoadedDataset cac, Timeline cad) {
                this.bzy = bzy;
                this.bzz = bzz;
                this.caa = caa;
                this.cab = cab;
                this.cac = cac;
                this.cad = cad;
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
                int num = Tag;
                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, itemObj) + ((num << 6) + (num >> 2)));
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
                int num = 0;
                num = -1640531527 + (Finish + ((num << 6) + (num >> 2)));
                return -1640531527 + (Start + ((num << 6) + (num >> 2)));
            }
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => obj is CriticalInterval other && Equals(other);
            public bool Equals(CriticalInterval obj) => Start == obj.Start && Finish == obj.Finish;
            public override bool Equals(object obj) => obj is CriticalInterval other && Equals(other);
        }

        public partial class ScheduleInputsOutputsCache
        {
            /// <summary>An empty cache: nothing checked out, no WBS outputs yet.</summary>
            public ScheduleInputsOutputsCache() {
                diffLocks = new ConcurrentDictionary<int, object>();
                inputsCache = new Dictionary<int, (ScheduleInputs<Types.UnifiedCalendarVersion>, int, FSharpValueOption<SimulationPtr>)>();
                outputsCache = new Dictionary<int, (ScheduleCalculationOutputs, Engine.BackwardPassTarget, FSharpValueOption<SimulationPtr>)>();
                initialRemLagsCache = new Dictionary<int, (TypedIndexArray<int>, CustomizedDiff)>();
                cachedWbsOutputs = FSharpValueOption<WbsOutputs>.ValueNone;
                cachedWbsOutputsPtr = FSharpValueOption<SimulationPtr>.ValueNone;
            }
        }

        /// <summary>Checks out the diff's inputs at its start and its outputs (simulateDataset's form of the check-out).</summary>
        internal static CachedScheduleInputsAndOutputs checkOutInputsAndOutputs(this ScheduleInputsOutputsCache @this, CustomizedDataset dataset, CustomizedDiff diff, Engine.BackwardPassTarget target) =>
            throw new NotImplementedException("issue 9: analyze a dataset");

        /// <summary>A releaser that checks the inputs of ptr's diff back in when disposed.</summary>
        internal static IDisposable syncOnDispose(ScheduleInputsOutputsCache @this, TimelineEventPtr ptr) =>
            throw new NotImplementedException("issue 9: analyze a dataset");

        /// <summary>The schedule inputs of diff diffId at its older revision.</summary>
        internal static ScheduleInputs<Types.UnifiedCalendarVersion> createScheduleInputs(CustomizedDataset dataset, int diffId) =>
            throw new NotImplementedException("issue 9: analyze a dataset");

        /// <summary>Outputs (buffers, forward and backward pass) sized for inputs.</summary>
        internal static ScheduleCalculationOutputs createScheduleOutputs(ScheduleInputs<Types.UnifiedCalendarVersion> inputs) =>
            throw new NotImplementedException("issue 9: analyze a dataset");

        /// <summary>Resets inputs to diff diffId's start; remLags, when given, are its initial remaining lags.</summary>
        internal static void rewindScheduleInputs(CustomizedDataset dataset, FSharpValueOption<TypedIndexArray<int>> remLags, int diffId, ScheduleInputs<Types.UnifiedCalendarVersion> inputs) =>
            throw new NotImplementedException("issue 9: analyze a dataset");

        /// <summary>WBS outputs sized for the schedule's WBS nodes.</summary>
        internal static WbsOutputs createWbsOutputs(Types.UnifiedSchedule<Calendars.ProcessedCalendar> schedule) =>
            throw new NotImplementedException("issue 9: analyze a dataset");

        /// <summary>Fills wbsOutputs from the activities' inputs and outputs at simulation point ptr.</summary>
        internal static void calculateWbsOutputs<TCal>(ScheduleInputs<TCal> inputs, ScheduleCalculationOutputs outputs, Types.UnifiedSchedule<Calendars.ProcessedCalendar> schedule, SimulationPtr ptr, WbsOutputs wbsOutputs) =>
            throw new NotImplementedException("issue 9: analyze a dataset");
    }
}
