/*
 * Caches per-diff scheduling state for delay calculation and supplies small function objects that
 * read from it. WbsOutputs bundles per-work-package remaining and actual start/finish arrays with
 * criticality interval lists, and gives structural equality and hashing over all six fields.
 * ScheduleInputsOutputsCache keys its entries by diff id: a schedule-inputs object with a checkout
 * count and the simulation point it was played back to, matching outputs, and a saved copy of the
 * initial remaining lags. checkOutInputs either reuses an entry, rewinds and replays it to a new
 * point, or builds it from scratch; it must be paired with checkInInputs, which the closures at
 * the end call. The remaining function objects read one snapshot or event field, collect
 * in-progress activities for a diff, or map an id to its topological position.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Drarotro;
using Drarotro.Scheduling;
using static Types;
using UtilFs;
using UtilFs.Collections;
using static Drarotro.Scheduling.Engine;
using static Da.Customization;
using SimulationPtr = Da.Simulation.SimulationPtr;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>
        /// Stores the various outputs of a WA analysis on a period (see
        /// <c>calculateWbsOutputs</c>)
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class WbsOutputs : IEquatable<WbsOutputs>, IStructuralEquatable
        {
            /// <summary>
            /// Backing fields for the six record properties below; the debugger hides them so only
            /// the properties show.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypedIndexArray<int> remStarts;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypedIndexArray<int> remFinishes;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypedIndexArray<int> actualStarts;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypedIndexArray<int> actualFinishes;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypedIndexArray<List<CriticalInterval>> criticalityBuffers;
            /// <summary>
            /// One scratch list held by the record as a whole rather than one per node, so every
            /// stage that uses it shares the same list.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal List<CriticalInterval> tempBuffer;

            /// <summary>
            /// The remaining start time of each work package
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public TypedIndexArray<int> nodeRemStarts { get { return remStarts; } }

            /// <summary>
            /// The remaining finish time of each work package
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public TypedIndexArray<int> nodeRemFinishes { get { return remFinishes; } }

            /// <summary>
            /// The (quasi-) actual start time of each work package
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public TypedIndexArray<int> nodeActualStarts { get { return actualStarts; } }

            /// <summary>
            /// The (quasi-) actual finish time of each work package
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public TypedIndexArray<int> nodeActualFinishes { get { return actualFinishes; } }

            /// <summary>
            /// The critical intervals of each critical subgraph that a work package is associated with
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public TypedIndexArray<List<CriticalInterval>> nodeCriticalityBuffers { get { return criticalityBuffers; } }

            /// <summary>
            /// Since one WP can be associated with multiple critical subgraphs, each with its own criticality
            /// interval, the intervals have to be merged after computation. This buffer is used in various
            /// stages of the process.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public List<CriticalInterval> tempCriticalityBuffer { get { return tempBuffer; } }

            /// <summary>
            /// Stores each argument by reference with no copying, so any array or list passed in
            /// stays shared with the caller and with other holders of it.
            /// </summary>
            public WbsOutputs(TypedIndexArray<int> nodeRemStarts, TypedIndexArray<int> nodeRemFinishes, TypedIndexArray<int> nodeActualStarts, TypedIndexArray<int> nodeActualFinishes, TypedIndexArray<List<CriticalInterval>> nodeCriticalityBuffers, List<CriticalInterval> tempCriticalityBuffer)
            {
                remStarts = nodeRemStarts;
                remFinishes = nodeRemFinishes;
                actualStarts = nodeActualStarts;
                actualFinishes = nodeActualFinishes;
                criticalityBuffers = nodeCriticalityBuffers;
                tempBuffer = tempCriticalityBuffer;
            }
            public override string ToString()
            {
                // Formats the whole record with F#'s "%+A" structured printer, so every field
                // appears in the output.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<WbsOutputs, string>, Unit, string, string, WbsOutputs>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Folds the field hashes into an accumulator starting at 0, in reverse declaration
            /// order; the result depends on that order, and it agrees with Equals as long as the
            /// same comparer is passed to both.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.tempBuffer));
                    hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.criticalityBuffers));
                    hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.actualFinishes));
                    hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.actualStarts));
                    hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.remFinishes));
                    return Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.remStarts));
                }
                else
                {
                    // Reached only when the receiver is null, which gives a fixed hash of 0.
                    return 0;
                }
            }
            /// <summary>
            /// Delegates to the comparer-taking overload with F#'s generic equality comparer, so
            /// the parameterless hash and the equality below use the same rules.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Compares fields in declaration order with the given comparer and stops at the first
            /// mismatch; any obj that is not a WbsOutputs, including null, gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    WbsOutputs other = obj as WbsOutputs;
                    if (other != null)
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.remStarts, other.remStarts))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.remFinishes, other.remFinishes))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.actualStarts, other.actualStarts))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.actualFinishes, other.actualFinishes))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.criticalityBuffers, other.criticalityBuffers))
                                        {
                                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.tempBuffer, other.tempBuffer);
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }
            /// <summary>
            /// Same field-by-field chain as the comparer overload, but uses F#'s
            /// equivalence-relation form of generic equality and needs no comparer argument.
            /// </summary>
            public bool Equals(WbsOutputs obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.remStarts, obj.remStarts))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.remFinishes, obj.remFinishes))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.actualStarts, obj.actualStarts))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.actualFinishes, obj.actualFinishes))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.criticalityBuffers, obj.criticalityBuffers))
                                        {
                                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.tempBuffer, obj.tempBuffer);
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }
            /// <summary>
            /// Routes through the typed Equals; null and objects of any other type give false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                WbsOutputs other = obj as WbsOutputs;
                if (other != null)
                {
                    return Equals(other);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This class, combined with the <c>checkOutInputs</c> method, serves as a means to access the results
        /// of scheduling computations run on every diff in a <see cref="T:Da.StructureAnalyzedDataset" /> while
        /// minimizing allocation and GC.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class ScheduleInputsOutputsCache
        {
            /// <summary>
            /// Lock objects in a concurrent dictionary keyed by diff id.
            /// </summary>
            internal ConcurrentDictionary<int, object> diffLocks;
            /// <summary>
            /// For each diff id: the schedule inputs, how many times they are checked out, and the
            /// simulation point they were last played back to.
            /// </summary>
            internal IDictionary<int, (ScheduleInputs<UnifiedCalendarVersion>, int, FSharpValueOption<SimulationPtr>)> inputsCache;
            /// <summary>
            /// For each diff id: the outputs whose buffers the forward pass writes into, a
            /// backward-pass target, and an optional simulation pointer; checkOutInputs stores
            /// ProjectFinish and ValueNone here whenever it reruns the forward pass.
            /// </summary>
            internal IDictionary<int, (ScheduleCalculationOutputs, BackwardPassTarget, FSharpValueOption<SimulationPtr>)> outputsCache;
            /// <summary>
            /// For each diff id: a copy of remLags taken right after the forward pass and before
            /// playback, plus the CustomizedDiff object that copy was taken for; this lets a later
            /// rewind restore the lags without rerunning the forward pass.
            /// </summary>
            internal IDictionary<int, (TypedIndexArray<int>, CustomizedDiff)> initialRemLagsCache;
            /// <summary>
            /// An optional WbsOutputs record together with the optional simulation pointer stored
            /// alongside it.
            /// </summary>
            internal FSharpValueOption<WbsOutputs> cachedWbsOutputs;
            internal FSharpValueOption<SimulationPtr> cachedWbsOutputsPtr;
            /// <summary>
            /// Returns the inputs for ptr's diff, played back to ptr's simulation point, and raises
            /// that diff's checkout count by one. There are three paths: an entry already at the
            /// wanted point only has its count raised; an entry at another point with no live
            /// checkouts is rewound and replayed; a missing entry is built from scratch. Asking for
            /// a different point while the count is above zero throws.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            internal ScheduleInputs<UnifiedCalendarVersion> checkOutInputs(PartitionedDataset dataset, TimelineEventPtr ptr)
            {
                // The diff id is the only cache key, so each diff holds inputs for one simulation
                // point at a time.
                int diffId = ptr.diffId;
                // ValueNone here means the diff has never been checked out, and control falls
                // through to the fresh path.
                FSharpValueOption<(ScheduleInputs<UnifiedCalendarVersion>, int, FSharpValueOption<SimulationPtr>)> cached = UtilFs.General.tryGetValueOption(inputsCache, diffId);
                if (cached.IsValueSome)
                {
                    int refcount = cached.Item.Item2;
                    ScheduleInputs<UnifiedCalendarVersion> inputs = cached.Item.Item1;
                    FSharpValueOption<SimulationPtr> simPtrCached = cached.Item.Item3;
                    SimulationPtr desiredPtrSim = TimelineModule.convertToSimPtr(dataset.simulatedDataset.diffSims, ptr);
                    // The stored pointer is wrapped and compared by generic equality with the
                    // requested one; when they are equal, the rewind is skipped and only the count
                    // is raised at the end.
                    if (!simPtrCached.Equals(FSharpValueOption<SimulationPtr>.NewValueSome(desiredPtrSim), LanguagePrimitives.GenericEqualityComparer))
                    {
                        // Every live checkout holds this same inputs object, so replaying it to
                        // another point would change the data under them.
                        if (refcount > 0)
                        {
                            throw new Exception("cannot check out at two different points in the simulation at once (in one period)");
                        }
                        else
                        {
                            CustomizedDataset customized = dataset.simulatedDataset.customizedDataset;
                            var remLagsEntry = initialRemLagsCache[diffId];
                            TypedIndexArray<int> remLagsInit = remLagsEntry.Item1;
                            CustomizedDiff baseDiff = remLagsEntry.Item2;
                            // The saved lags apply only to the exact diff object they were
                            // captured with, so the check is by reference, not by value.
                            if (object.ReferenceEquals(baseDiff, desiredPtrSim.simulation.diff))
                            {
                                // Same diff object: the saved initial lags are handed to the
                                // rewind, and the forward pass is not rerun.
                                DelayCalculation.rewindScheduleInputs(customized, FSharpValueOption<TypedIndexArray<int>>.NewValueSome(remLagsInit), diffId, inputs);
                            }
                            else
                            {
                                // Different diff object: the rewind gets no saved lags, so the
                                // forward pass runs again to rebuild the initial state.
                                DelayCalculation.rewindScheduleInputs(customized, FSharpValueOption<TypedIndexArray<int>>.ValueNone, diffId, inputs);
                                ScheduleCalculationOutputs outputs = outputsCache[diffId].Item1;
                                // Writes into the existing outputs' buffers, reusing their
                                // allocations instead of creating new outputs.
                                Drarotro.Scheduling.Engine.forwardPass(false, inputs, outputs.buffers, outputs.forwardPass, Impulse.None, ImpulseDataModule.empty);
                                // Saves a copy of the fresh post-forward-pass lags together with
                                // the new diff; a copy is needed because playback changes
                                // inputs.remLags in place through its raw array.
                                initialRemLagsCache[diffId] = (new TypedIndexArray<int>(ArrayModule.Copy(inputs.remLags.rawArrayUnsafe)), desiredPtrSim.simulation.diff);
                                // The forward pass has just overwritten these outputs, so the
                                // entry is reset to ProjectFinish with no simulation pointer.
                                outputsCache[diffId] = (outputs, BackwardPassTarget.ProjectFinish, FSharpValueOption<SimulationPtr>.ValueNone);
                            }
                            // Plays the simulation forward to the requested point on top of the
                            // rewound inputs.
                            Simulation.playBackSimulation(customized.structureAnalyzed.periodizedDataset.loadedDataset.schedule, customized.snapshots, customized.structureAnalyzed.structures, desiredPtrSim, inputs);
                        }
                    }
                    // Both the matching-point path and the rewind path end here. For example, a
                    // first checkout leaves the count at 1 and a second at the same point leaves
                    // it at 2; a request for another point throws until check-ins bring the count
                    // back to 0.
                    inputsCache[diffId] = (inputs, refcount + 1, FSharpValueOption<SimulationPtr>.NewValueSome(desiredPtrSim));
                    return inputs;
                }
                // Fresh path: the forward pass runs before any playback, so the lag copy saved
                // below holds the pre-simulation state that a later rewind needs.
                ScheduleInputs<UnifiedCalendarVersion> freshInputs = DelayCalculation.createScheduleInputs(dataset.simulatedDataset.customizedDataset, diffId);
                ScheduleCalculationOutputs freshOutputs = DelayCalculation.createScheduleOutputs(freshInputs);
                Drarotro.Scheduling.Engine.forwardPass(false, freshInputs, freshOutputs.buffers, freshOutputs.forwardPass, Impulse.None, ImpulseDataModule.empty);
                UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> schedule = dataset.simulatedDataset.customizedDataset.structureAnalyzed.periodizedDataset.loadedDataset.schedule;
                UtilFs.Collections.TypedIndexArray<ScheduleSnapshot> snapshots = dataset.simulatedDataset.customizedDataset.snapshots;
                UtilFs.Collections.TypedIndexArray<ScheduleStructure.RevisionStructure> structures = dataset.simulatedDataset.customizedDataset.structureAnalyzed.structures;
                UtilFs.Collections.TypedIndexArray<Simulation.DiffSimulation> sims = dataset.simulatedDataset.diffSims;
                // The diff that the saved lags belong to; later rewinds compare it by reference
                // with the requested simulation's diff.
                CustomizedDiff initialDiff = sims.rawArrayUnsafe[ptr.diffId].diff;
                SimulationPtr freshPtrSim = TimelineModule.convertToSimPtr(dataset.simulatedDataset.diffSims, ptr);
                // Dictionary.Add throws on a duplicate key, so all three dictionaries must gain
                // and lose a diff's entries together; this path runs only when inputsCache has no
                // entry for the diff.
                initialRemLagsCache.Add(diffId, (new TypedIndexArray<int>(ArrayModule.Copy(freshInputs.remLags.rawArrayUnsafe)), initialDiff));
                // Playback comes after the lag copy, so that copy keeps the state from before
                // playback.
                Simulation.playBackSimulation(schedule, snapshots, structures, freshPtrSim, freshInputs);
                // The count starts at 1 for this checkout.
                inputsCache.Add(diffId, (freshInputs, 1, FSharpValueOption<SimulationPtr>.NewValueSome(freshPtrSim)));
                // Stored in the same state the rewind path sets after rerunning the forward pass:
                // ProjectFinish target and no simulation pointer.
                outputsCache.Add(diffId, (freshOutputs, BackwardPassTarget.ProjectFinish, FSharpValueOption<SimulationPtr>.ValueNone));
                return freshInputs;
            }
        }

        internal sealed partial class GetActivityConstraints : FSharpFunc<ScheduleSnapshot, TypedIndexArray<ActivityConstraint>>
        {
            /// <summary>
            /// Returns the snapshot's activity constraints array itself, not a copy, wherever an F#
            /// function of a snapshot is expected.
            /// </summary>
            public override TypedIndexArray<ActivityConstraint> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.activityConstraints;
            }

            /// <summary>
            /// The class holds no state, so a single shared instance serves every caller.
            /// </summary>
            internal static readonly GetActivityConstraints Instance = new GetActivityConstraints();
        }

        /// <summary>
        /// The getters that follow share one pattern: each is a stateless function object with one
        /// shared Instance that returns a single snapshot field by reference.
        /// </summary>
        [Serializable]
        internal sealed class GetActivityWbsNodes : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal GetActivityWbsNodes()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.activityWbsNodes;
            }

            internal static readonly GetActivityWbsNodes Instance = new GetActivityWbsNodes();
        }

        [Serializable]
        internal sealed class GetActualStarts : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal GetActualStarts()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.actualStarts;
            }

            internal static readonly GetActualStarts Instance = new GetActualStarts();
        }

        [Serializable]
        internal sealed class GetActualFinishes : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal GetActualFinishes()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.actualFinishes;
            }

            internal static readonly GetActualFinishes Instance = new GetActualFinishes();
        }

        [Serializable]
        internal sealed class GetActivityNameIds : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal GetActivityNameIds()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                // Returns the integer activityNames array held by the snapshot.
                return snapshot.activityNames;
            }

            internal static readonly GetActivityNameIds Instance = new GetActivityNameIds();
        }

        [Serializable]
        internal sealed class GetLinkLags : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal GetLinkLags()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.lags;
            }

            internal static readonly GetLinkLags Instance = new GetLinkLags();
        }

        [Serializable]
        internal sealed class GetSuspendResumeDates : FSharpFunc<ScheduleSnapshot, Dictionary<int, (int, int)>>
        {
            [DebuggerNonUserCode]
            internal GetSuspendResumeDates()
            {
            }

            /// <summary>
            /// Returns the dictionary itself, so any change a caller makes to it is visible through
            /// the snapshot.
            /// </summary>
            public override Dictionary<int, (int, int)> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.activitySuspendResumeDates;
            }

            internal static readonly GetSuspendResumeDates Instance = new GetSuspendResumeDates();
        }

        [Serializable]
        internal sealed class GetWbsNodeExists : FSharpFunc<ScheduleSnapshot, TypedIndexArray<bool>>
        {
            [DebuggerNonUserCode]
            internal GetWbsNodeExists()
            {
            }

            public override TypedIndexArray<bool> Invoke(ScheduleSnapshot snapshot)
            {
                // Returns the per-node flag array as stored in the snapshot.
                return snapshot.wbsNodeExists;
            }

            internal static readonly GetWbsNodeExists Instance = new GetWbsNodeExists();
        }

        [Serializable]
        internal sealed class GetWbsNodeNames : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal GetWbsNodeNames()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.wbsNodeNames;
            }

            internal static readonly GetWbsNodeNames Instance = new GetWbsNodeNames();
        }

        [Serializable]
        internal sealed class GetActualStartChangeActivityId : FSharpFunc<ActualStartImproperlyChangedEvent, int>
        {
            [DebuggerNonUserCode]
            internal GetActualStartChangeActivityId()
            {
            }

            /// <summary>
            /// Reads the activity id carried by the event.
            /// </summary>
            public override int Invoke(ActualStartImproperlyChangedEvent evt)
            {
                return evt.activityId;
            }

            internal static readonly GetActualStartChangeActivityId Instance = new GetActualStartChangeActivityId();
        }

        [Serializable]
        internal sealed class WithActivitiesInProgress : FSharpFunc<CustomizedDiff, CustomizedDiff>
        {
            /// <summary>
            /// Holds the dataset whose loaded snapshots give the actual start and finish dates.
            /// </summary>
            public StructureAnalyzedDataset dataset;

            [DebuggerNonUserCode]
            internal WithActivitiesInProgress(StructureAnalyzedDataset dataset)
            {
                this.dataset = dataset;
            }

            /// <summary>
            /// Builds a new diff that copies every field of the input diff except the in-progress
            /// list, which is recomputed from actual dates.
            /// </summary>
            public override CustomizedDiff Invoke(CustomizedDiff diff)
            {
                int diffId = diff.period_id;
                ScheduleSnapshot newSnapshot = diff.newSnapshot;
                ScheduleSnapshot oldSnapshot = diff.oldSnapshot;
                ScheduleStructure.RevisionStructure structure = diff.newStructure;
                ActivityStartedEvent[] starts = diff.actualStarts;
                ActivityFinishedEvent[] finishes = diff.actualFinishes;
                List<int> activitiesInProgress = new List<int>();
                // The snapshot is looked up in the loaded dataset by the new snapshot's id, so the
                // dates come from that stored snapshot rather than from the diff's own snapshot
                // object.
                ScheduleSnapshot baseSnapshot = this.dataset.loadedDataset.snapshots.rawArrayUnsafe[diff.newSnapshot.id];
                int lastId;
                int id = 0;
                TypedIndexArray<int> actualDates = baseSnapshot.actualStarts;
                lastId = actualDates.rawArrayUnsafe.Length - 1;
                // Visits every activity index in the actualStarts array and reads actualFinishes
                // at the same index.
                while (id <= lastId)
                {
                    actualDates = baseSnapshot.actualStarts;
                    // int.MaxValue marks a missing actual date, so an activity counts as in
                    // progress when it has a start but no finish. For example, starts [3, Max, 5]
                    // and finishes [Max, Max, 8] give [0].
                    if (actualDates.rawArrayUnsafe[id] < int.MaxValue)
                    {
                        actualDates = baseSnapshot.actualFinishes;
                        if (actualDates.rawArrayUnsafe[id] == int.MaxValue)
                        {
                            activitiesInProgress.Add(id);
                        }
                    }
                    id++;
                }
                // The in-progress ids come out in ascending order, because the loop walks the
                // indexes upward.
                return new CustomizedDiff(diffId, newSnapshot, oldSnapshot, structure, starts, finishes, activitiesInProgress.ToArray(), diff.revisions, diff.description);
            }
        }

        [Serializable]
        internal sealed class TopologicalPositionA : FSharpFunc<int, int>
        {
            public ScheduleStructure.RevisionStructure structure;

            [DebuggerNonUserCode]
            internal TopologicalPositionA(ScheduleStructure.RevisionStructure structure)
            {
                this.structure = structure;
            }

            /// <summary>
            /// Maps an id to its topological position in the captured revision structure, reading
            /// the raw array directly.
            /// </summary>
            public override int Invoke(int id)
            {
                TypedIndexArray<int> positions = this.structure.topologicalPositions;
                return positions.rawArrayUnsafe[id];
            }
        }

        [Serializable]
        internal sealed class TopologicalPositionB : FSharpFunc<int, int>
        {
            public ScheduleStructure.RevisionStructure structure;

            [DebuggerNonUserCode]
            internal TopologicalPositionB(ScheduleStructure.RevisionStructure structure)
            {
                this.structure = structure;
            }

            /// <summary>
            /// Performs the same lookup as TopologicalPositionA on its own captured structure.
            /// </summary>
            public override int Invoke(int id)
            {
                TypedIndexArray<int> positions = this.structure.topologicalPositions;
                return positions.rawArrayUnsafe[id];
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal static class CompareByStart
        {
            /// <summary>
            /// Orders intervals by start time: a negative result means a starts first. For example,
            /// starts 3 and 7 give -4.
            /// </summary>
            internal static int Invoke(CriticalInterval a, CriticalInterval b)
            {
                return a.Start - b.Start;
            }
        }

        [Serializable]
        internal sealed class CheckInInputsOfDiffA : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache @this;
            public int diffId;

            /// <summary>
            /// Deferred check-in: calls checkInInputs, the counterpart of checkOutInputs, for the
            /// captured cache and diff id, and returns null as F#'s unit value.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.checkInInputs(this.diffId);
                return null;
            }
        }

        [Serializable]
        internal sealed class CheckInInputsOfDiffB : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache @this;
            public int diffId;

            public override Unit Invoke(Unit unitVar0)
            {
                // Makes the same deferred checkInInputs call on its captured cache and diff id.
                this.@this.checkInInputs(this.diffId);
                return null;
            }
        }

        [Serializable]
        internal sealed class CheckInInputsOfPtrA : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache @this;
            public TimelineEventPtr ptr;

            public override Unit Invoke(Unit unitVar0)
            {
                // Checks in by the pointer's diffId, the same key checkOutInputs used when it
                // checked the inputs out for this pointer.
                this.@this.checkInInputs(this.ptr.diffId);
                return null;
            }
        }

        [Serializable]
        internal sealed class CheckInInputsOfPtrB : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache @this;
            public TimelineEventPtr ptr;

            public override Unit Invoke(Unit unitVar0)
            {
                // Makes the same deferred check-in by the captured pointer's diff id.
                this.@this.checkInInputs(this.ptr.diffId);
                return null;
            }
        }
    }
}
