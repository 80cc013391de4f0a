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
        /// Stores the various outputs of a WA analysis on a period (See <see
        /// cref="M:Da.DelayCalculation.runWbsDelayAnalysis(Da.StructureAnalyzedDataset,Da.Period_struct)" />)
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class WbsOutputs : IEquatable<WbsOutputs>, IStructuralEquatable
        {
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
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<WbsOutputs, string>, Unit, string, string, WbsOutputs>("%+A")).Invoke(this);
            }
            public int GetHashCode(IEqualityComparer comp)
            {
                WbsOutputs compV = this;
                if (((Object)(WbsOutputs)compV) != null)
                {
                    int num = 0;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, compV.tempBuffer) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, compV.criticalityBuffers) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, compV.actualFinishes) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, compV.actualStarts) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, compV.remFinishes) + ((num << 6) + (num >> 2)));
                    return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, compV.remStarts) + ((num << 6) + (num >> 2)));
                }
                else
                {
                    return 0;
                }
            }
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp)
            {
                WbsOutputs compV = this;
                if (((Object)(WbsOutputs)compV) != null)
                {
                    WbsOutputs oysValue = obj as WbsOutputs;
                    if (oysValue != null)
                    {
                        WbsOutputs oysV = oysValue;
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, compV.remStarts, oysV.remStarts))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, compV.remFinishes, oysV.remFinishes))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, compV.actualStarts, oysV.actualStarts))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, compV.actualFinishes, oysV.actualFinishes))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, compV.criticalityBuffers, oysV.criticalityBuffers))
                                        {
                                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, compV.tempBuffer, oysV.tempBuffer);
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
                    return ((Object)(object)obj == null);
                }
            }
            public bool Equals(WbsOutputs obj)
            {
                WbsOutputs compV = this;
                if (((Object)(WbsOutputs)compV) != null)
                {
                    if (obj != null)
                    {
                        WbsOutputs oysV = obj;
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(compV.remStarts, oysV.remStarts))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(compV.remFinishes, oysV.remFinishes))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(compV.actualStarts, oysV.actualStarts))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(compV.actualFinishes, oysV.actualFinishes))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(compV.criticalityBuffers, oysV.criticalityBuffers))
                                        {
                                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(compV.tempBuffer, oysV.tempBuffer);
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
                    return ((Object)(object)obj == null);
                }
            }
            public sealed override bool Equals(object obj)
            {
                WbsOutputs oysValue = obj as WbsOutputs;
                if (oysValue != null)
                {
                    WbsOutputs compV = this;
                    return Equals(oysValue);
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
            internal ConcurrentDictionary<int, object> diffLocks;
            internal IDictionary<int, (ScheduleInputs<UnifiedCalendarVersion>, int, FSharpValueOption<SimulationPtr>)> inputsCache;
            internal IDictionary<int, (ScheduleCalculationOutputs, BackwardPassTarget, FSharpValueOption<SimulationPtr>)> outputsCache;
            internal IDictionary<int, (TypedIndexArray<int>, CustomizedDiff)> initialRemLagsCache;
            internal FSharpValueOption<WbsOutputs> cachedWbsOutputs;
            internal FSharpValueOption<SimulationPtr> cachedWbsOutputsPtr;
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            internal ScheduleInputs<UnifiedCalendarVersion> checkOutInputs(PartitionedDataset dataset, TimelineEventPtr ptr)
            {
                int diffId = ptr.art;
                FSharpValueOption<(ScheduleInputs<UnifiedCalendarVersion>, int, FSharpValueOption<SimulationPtr>)> vopt = UtilFs.General.tryGetValueOption(inputsCache, diffId);
                if (vopt.Tag != 0)
                {
                    int num = vopt.Item.Item2;
                    ScheduleInputs<UnifiedCalendarVersion> inputs = vopt.Item.Item1;
                    FSharpValueOption<SimulationPtr> simPtrCached = vopt.Item.Item3;
                    SimulationPtr desiredPtrSim = TimelineModule.convertToSimPtr(dataset.bzy.bzw, ptr);
                    if (!simPtrCached.Equals(FSharpValueOption<SimulationPtr>.NewValueSome(desiredPtrSim), LanguagePrimitives.GenericEqualityComparer))
                    {
                        if (num > 0)
                        {
                            throw new Exception("cannot check out at two different points in the simulation at once (in one period)");
                        }
                        else
                        {
                            CustomizedDataset customized = dataset.bzy.bzr;
                            var remLagsEntry = initialRemLagsCache[diffId];
                            TypedIndexArray<int> remLagsInit = remLagsEntry.Item1;
                            CustomizedDiff baseDiff = remLagsEntry.Item2;
                            if (object.ReferenceEquals(baseDiff, desiredPtrSim.csa.diff))
                            {
                                DelayCalculation.rewindScheduleInputs(customized, FSharpValueOption<TypedIndexArray<int>>.NewValueSome(remLagsInit), diffId, inputs);
                            }
                            else
                            {
                                DelayCalculation.rewindScheduleInputs(customized, FSharpValueOption<TypedIndexArray<int>>.ValueNone, diffId, inputs);
                                ScheduleCalculationOutputs outputs = outputsCache[diffId].Item1;
                                Drarotro.Scheduling.Engine.forwardPass(false, inputs, outputs.buffers, outputs.forwardPass, Impulse.None, ImpulseDataModule.empty);
                                initialRemLagsCache[diffId] = (new TypedIndexArray<int>(ArrayModule.Copy(inputs.remLags.rawArrayUnsafe)), desiredPtrSim.csa.diff);
                                outputsCache[diffId] = (outputs, BackwardPassTarget.ProjectFinish, FSharpValueOption<SimulationPtr>.ValueNone);
                            }
                            Simulation.playBackSimulation(customized.structureAnalyzed.bzf.bzc.byz, customized.snapshots, customized.structureAnalyzed.bzh, desiredPtrSim, inputs);
                        }
                    }
                    inputsCache[diffId] = (inputs, num + 1, FSharpValueOption<SimulationPtr>.NewValueSome(desiredPtrSim));
                    return inputs;
                }
                ScheduleInputs<UnifiedCalendarVersion> freshInputs = DelayCalculation.createScheduleInputs(dataset.bzy.bzr, diffId);
                ScheduleCalculationOutputs freshOutputs = DelayCalculation.createScheduleOutputs(freshInputs);
                Drarotro.Scheduling.Engine.forwardPass(false, freshInputs, freshOutputs.buffers, freshOutputs.forwardPass, Impulse.None, ImpulseDataModule.empty);
                UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> schedule = dataset.bzy.bzr.structureAnalyzed.bzf.bzc.byz;
                UtilFs.Collections.TypedIndexArray<ScheduleSnapshot> snapshots = dataset.bzy.bzr.snapshots;
                UtilFs.Collections.TypedIndexArray<ScheduleStructure.RevisionStructure> structures = dataset.bzy.bzr.structureAnalyzed.bzh;
                UtilFs.Collections.TypedIndexArray<Simulation.DiffSimulation> sims = dataset.bzy.bzw;
                CustomizedDiff initialDiff = sims.rawArrayUnsafe[ptr.art].diff;
                SimulationPtr freshPtrSim = TimelineModule.convertToSimPtr(dataset.bzy.bzw, ptr);
                initialRemLagsCache.Add(diffId, (new TypedIndexArray<int>(ArrayModule.Copy(freshInputs.remLags.rawArrayUnsafe)), initialDiff));
                Simulation.playBackSimulation(schedule, snapshots, structures, freshPtrSim, freshInputs);
                inputsCache.Add(diffId, (freshInputs, 1, FSharpValueOption<SimulationPtr>.NewValueSome(freshPtrSim)));
                outputsCache.Add(diffId, (freshOutputs, BackwardPassTarget.ProjectFinish, FSharpValueOption<SimulationPtr>.ValueNone));
                return freshInputs;
            }
        }

        internal sealed partial class afk : FSharpFunc<ScheduleSnapshot, TypedIndexArray<ActivityConstraint>>
        {
            public override TypedIndexArray<ActivityConstraint> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.activityConstraints;
            }

            internal static readonly afk cbi = new afk();
        }

        [Serializable]
        internal sealed class afl : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal afl()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.activityWbsNodes;
            }

            internal static readonly afl cbj = new afl();
        }

        [Serializable]
        internal sealed class afm : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal afm()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.actualStarts;
            }

            internal static readonly afm cbk = new afm();
        }

        [Serializable]
        internal sealed class afn : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal afn()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.actualFinishes;
            }

            internal static readonly afn cbl = new afn();
        }

        [Serializable]
        internal sealed class afo : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal afo()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.activityNames;
            }

            internal static readonly afo cbm = new afo();
        }

        [Serializable]
        internal sealed class afp : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal afp()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.lags;
            }

            internal static readonly afp cbn = new afp();
        }

        [Serializable]
        internal sealed class afq : FSharpFunc<ScheduleSnapshot, Dictionary<int, (int, int)>>
        {
            [DebuggerNonUserCode]
            internal afq()
            {
            }

            public override Dictionary<int, (int, int)> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.activitySuspendResumeDates;
            }

            internal static readonly afq cbo = new afq();
        }

        [Serializable]
        internal sealed class afr : FSharpFunc<ScheduleSnapshot, TypedIndexArray<bool>>
        {
            [DebuggerNonUserCode]
            internal afr()
            {
            }

            public override TypedIndexArray<bool> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.wbsNodeExists;
            }

            internal static readonly afr cbp = new afr();
        }

        [Serializable]
        internal sealed class afs : FSharpFunc<ScheduleSnapshot, TypedIndexArray<int>>
        {
            [DebuggerNonUserCode]
            internal afs()
            {
            }

            public override TypedIndexArray<int> Invoke(ScheduleSnapshot snapshot)
            {
                return snapshot.wbsNodeNames;
            }

            internal static readonly afs cbq = new afs();
        }

        [Serializable]
        internal sealed class aft : FSharpFunc<ActualStartImproperlyChangedEvent, int>
        {
            [DebuggerNonUserCode]
            internal aft()
            {
            }

            public override int Invoke(ActualStartImproperlyChangedEvent evt)
            {
                return evt.activityId;
            }

            internal static readonly aft cbr = new aft();
        }

        [Serializable]
        internal sealed class afu : FSharpFunc<CustomizedDiff, CustomizedDiff>
        {
            public StructureAnalyzedDataset dataset;

            [DebuggerNonUserCode]
            internal afu(StructureAnalyzedDataset dataset)
            {
                this.dataset = dataset;
            }

            public override CustomizedDiff Invoke(CustomizedDiff diff)
            {
                int diffId = diff.period_id;
                ScheduleSnapshot newSnapshot = diff.newSnapshot;
                ScheduleSnapshot oldSnapshot = diff.oldSnapshot;
                ScheduleStructure.RevisionStructure structure = diff.newStructure;
                ActivityStartedEvent[] starts = diff.actualStarts;
                ActivityFinishedEvent[] finishes = diff.actualFinishes;
                List<int> phaseShifts = new List<int>();
                ScheduleSnapshot baseSnapshot = this.dataset.bzg.bza.rawArrayUnsafe[diff.newSnapshot.id];
                ActivityFinishedEvent[] loopFinishes = finishes;
                ActivityStartedEvent[] loopStarts = starts;
                ScheduleStructure.RevisionStructure loopStructure = structure;
                ScheduleSnapshot loopOldSnapshot = oldSnapshot;
                ScheduleSnapshot loopNewSnapshot = newSnapshot;
                int loopDiffId = diffId;
                int loopUpperBound;
                int wpA = 0;
                TypedIndexArray<int> snapshotA = baseSnapshot.actualStarts;
                loopUpperBound = snapshotA.rawArrayUnsafe.Length - 1;
                while (wpA <= loopUpperBound)
                {
                    int wpB = wpA * 1;
                    snapshotA = baseSnapshot.actualStarts;
                    if (snapshotA.rawArrayUnsafe[wpB] < 2147483647)
                    {
                        snapshotA = baseSnapshot.actualFinishes;
                        if (snapshotA.rawArrayUnsafe[wpB] == 2147483647)
                        {
                            phaseShifts.Add(wpB);
                        }
                    }
                    wpA++;
                }
                return new CustomizedDiff(loopDiffId, loopNewSnapshot, loopOldSnapshot, loopStructure, loopStarts, loopFinishes, phaseShifts.ToArray(), diff.revisions, diff.description);
            }
        }

        [Serializable]
        internal sealed class afv : FSharpFunc<int, int>
        {
            public ScheduleStructure.RevisionStructure structure;

            [DebuggerNonUserCode]
            internal afv(ScheduleStructure.RevisionStructure structure)
            {
                this.structure = structure;
            }

            public override int Invoke(int id)
            {
                TypedIndexArray<int> a = this.structure.topologicalPositions;
                return a.rawArrayUnsafe[id];
            }
        }

        [Serializable]
        internal sealed class afw : FSharpFunc<int, int>
        {
            public ScheduleStructure.RevisionStructure structure;

            [DebuggerNonUserCode]
            internal afw(ScheduleStructure.RevisionStructure structure)
            {
                this.structure = structure;
            }

            public override int Invoke(int id)
            {
                TypedIndexArray<int> a = this.structure.topologicalPositions;
                return a.rawArrayUnsafe[id];
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal static class afx
        {
            internal static int Invoke(CriticalInterval a, CriticalInterval b)
            {
                return a.Start - b.Start;
            }
        }

        [Serializable]
        internal sealed class afy : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache @this;
            public int diffId;

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.checkInInputs(this.diffId);
                return null;
            }
        }

        [Serializable]
        internal sealed class afz : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache @this;
            public int diffId;

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.checkInInputs(this.diffId);
                return null;
            }
        }

        [Serializable]
        internal sealed class aga : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache @this;
            public TimelineEventPtr ptr;

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.checkInInputs(this.ptr.art);
                return null;
            }
        }

        [Serializable]
        internal sealed class agb : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache @this;
            public TimelineEventPtr ptr;

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.checkInInputs(this.ptr.art);
                return null;
            }
        }
    }
}
