/*
 * Supplies the F# record types and predicate objects used when comparing the results of two
 * scheduling simulations. CachedGo and SimulationParameters get structural equality, hashing and
 * ordering field by field, while DiffSimulation only stores a set of results and prints them. The
 * matcher classes each hold a dictionary built from a first run, keyed by activity id, and test
 * one item from a second run against it. An item matches only when its id is present and every
 * field the matcher checks is equal. IsComparableEvent is a shared predicate that drops events
 * with two detail tags, and EventsMatch carries the four dictionaries so that a pair of events can
 * be tested together.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;

using Microsoft.FSharp.Collections;

using Microsoft.FSharp.NativeInterop;

using Microsoft.FSharp.Control;

using Microsoft.FSharp.Reflection;

using Microsoft.FSharp.Linq;

using UtilFs.Collections;
using static Types;



#nullable disable

namespace Da
{
    public static partial class Simulation
    {
        public sealed partial class CachedGo : IEquatable<CachedGo>, IStructuralEquatable, IComparable<CachedGo>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Orders two CachedGo values by the events array first, then figure1, and leaves every
            /// remaining field to compareRest. The first non-zero result wins. A non-null value
            /// ranks after null. The cast throws InvalidCastException when obj is a non-null object
            /// of another type.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                Simulation.CachedGo other = (Simulation.CachedGo)obj;
                if (this != null) {
                    bool otherExists = other != null;
                    if (otherExists) {
                        // The arrays are compared structurally through F#'s generic comparison,
                        // with the supplied comparer applied to their elements.
                        int eventsOrder = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<SimulationEvent[]>(comp, events, other.events);
                        bool eventsLess = eventsOrder < 0;
                        if (eventsLess) {
                            return eventsOrder;
                        }
                        bool eventsGreater = eventsOrder > 0;
                        if (eventsGreater) {
                            return eventsOrder;
                        }
                        // A three-way comparison with explicit tests rather than subtraction, so
                        // extreme values cannot overflow. For example, figure1 3 against 7 gives
                        // -1, 7 against 3 gives 1, and equal values fall through to compareRest.
                        int figure1Order;
                        int thisFigure1 = figure1;
                        int otherFigure1 = other.figure1;
                        if (thisFigure1 < otherFigure1) {
                            figure1Order = -1;
                        }
                        else {
                            figure1Order = (thisFigure1 > otherFigure1) ? 1 : 0;
                        }

                        bool figure1Less = figure1Order < 0;
                        if (figure1Less) {
                            return figure1Order;
                        }
                        bool figure1Greater = figure1Order > 0;
                        if (figure1Greater) {
                            return figure1Order;
                        }
                        // Reached only when events and figure1 both tie; the remaining fields
                        // decide the order.
                        return compareRest(comp, this, other, null);
                    }

                    // A null other sorts before this instance, so this compares as greater.
                    return 1;
                }

                bool onlyOtherExists = other != null;
                if (onlyOtherExists) {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Combines seven fields into a single hash. Each step adds the constant, the field's
            /// hash and the running hash shifted left by 6 plus shifted right by 2, and all of it
            /// wraps silently on overflow. The fields go in from syntheticActualFinishes back to
            /// events, so the same values always give the same hash, while the same hashes in a
            /// different order would usually give a different one. The same seven fields are the
            /// ones Equals checks, which keeps equal values hashing alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                if (this != null) {
                    int hash = 0;
                    // With hash still 0 the shift terms vanish, so after this step hash is the
                    // constant plus the hash of syntheticActualFinishes. For example, a field hash
                    // of 10 gives -1640531517.
                    hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ActivityFinishedEvent[]>(comp, syntheticActualFinishes) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ActivityStartedEvent[]>(comp, syntheticActualStarts) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Simulation.DurationConsumptionInterval[]>(comp, consumptionIntervals) + ((hash << 6) + (hash >> 2)));
                    // The int fields add their raw value rather than a separately computed hash.
                    hash = -1640531527 + (figure3 + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (figure2 + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (figure1 + ((hash << 6) + (hash >> 2)));
                    // events goes in last, and its mixed value is returned directly without being
                    // stored in hash.
                    return -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SimulationEvent[]>(comp, events) + ((hash << 6) + (hash >> 2)));
                }

                return 0;
            }

            /// <summary>
            /// Hashes with F#'s default generic equality comparer, matching the comparer-free
            /// Equals overloads.
            /// </summary>
            public override int GetHashCode() {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality under a supplied comparer. The fields are checked in the same
            /// order as the hash, starting with events and ending with syntheticActualFinishes, and
            /// the method returns false at the first mismatch. An argument that is not a CachedGo,
            /// including null, yields false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                if (this != null) {
                    // The as-cast gives null for any other type, which sends it to the false
                    // branch instead of throwing.
                    Simulation.CachedGo cachedGo = obj as Simulation.CachedGo;
                    bool isCachedGo = cachedGo != null;
                    if (isCachedGo) {
                        // The events array is compared first; the cheaper int checks only run once
                        // it matches.
                        bool eventsEqual = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SimulationEvent[]>(comp, events, cachedGo.events);
                        if (eventsEqual) {
                            bool figure1Equal = figure1 == cachedGo.figure1;
                            if (figure1Equal) {
                                bool figure2Equal = figure2 == cachedGo.figure2;
                                if (figure2Equal) {
                                    bool figure3Equal = figure3 == cachedGo.figure3;
                                    if (figure3Equal) {
                                        // The three array fields are compared through the supplied
                                        // comparer, so its semantics also apply to their elements.
                                        bool consumptionIntervalsEqual = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Simulation.DurationConsumptionInterval[]>(comp, consumptionIntervals, cachedGo.consumptionIntervals);
                                        if (consumptionIntervalsEqual) {
                                            bool syntheticActualStartsEqual = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ActivityStartedEvent[]>(comp, syntheticActualStarts, cachedGo.syntheticActualStarts);
                                            if (syntheticActualStartsEqual) {
                                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ActivityFinishedEvent[]>(comp, syntheticActualFinishes, cachedGo.syntheticActualFinishes);
                                            }

                                            return false;
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// Typed equality over the same seven fields in the same order as the comparer-based
            /// overload. It uses F#'s ER (equivalence-relation) equality, the mode behind .Equals,
            /// so floating-point NaN inside nested values counts as equal to itself.
            /// </summary>
            public bool Equals(Simulation.CachedGo obj) {
                if (this != null) {
                    bool otherExists = obj != null;
                    if (otherExists) {
                        // ER equality on arrays compares length and then elements; this is the
                        // first of the seven checks and short-circuits the rest when it fails.
                        bool eventsEqual = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<SimulationEvent[]>(events, obj.events);
                        if (eventsEqual) {
                            bool figure1Equal = figure1 == obj.figure1;
                            if (figure1Equal) {
                                bool figure2Equal = figure2 == obj.figure2;
                                if (figure2Equal) {
                                    bool figure3Equal = figure3 == obj.figure3;
                                    if (figure3Equal) {
                                        bool consumptionIntervalsEqual = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Simulation.DurationConsumptionInterval[]>(consumptionIntervals, obj.consumptionIntervals);
                                        if (consumptionIntervalsEqual) {
                                            bool syntheticActualStartsEqual = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ActivityStartedEvent[]>(syntheticActualStarts, obj.syntheticActualStarts);
                                            if (syntheticActualStartsEqual) {
                                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ActivityFinishedEvent[]>(syntheticActualFinishes, obj.syntheticActualFinishes);
                                            }

                                            return false;
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                // Mirrors the non-null path, where a null argument gives false.
                return obj == null;
            }

            /// <summary>
            /// Forwards to the typed overload when obj is a CachedGo. Null and objects of other
            /// types give false rather than throwing.
            /// </summary>
            public sealed override bool Equals(object obj) {
                Simulation.CachedGo cachedGo = obj as Simulation.CachedGo;
                bool isCachedGo = cachedGo != null;
                if (isCachedGo) {
                    return Equals(cachedGo);
                }

                return false;
            }
        }

        /// <summary>
        /// Holds the output of one diff simulation: the customized diff, the event list, a set of
        /// indices and counts, target finishes and revision figures. ReferenceEquality means two
        /// instances are equal only when they are the same object, so no structural Equals,
        /// GetHashCode or CompareTo is provided. SourceConstructFlags 2 marks it as an F# record,
        /// and every field is read-only after construction.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.ReferenceEquality]
        [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)2)]
        public sealed class DiffSimulation
        {
            /// <summary>
            /// The customized diff this result belongs to, stored as passed.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Customization.CustomizedDiff _diff;

            /// <summary>
            /// The full event sequence. firstGoEventIdx, switchToSDAModeEventIdx and
            /// switchToP6ModeEventIdx are plain ints, and no code here ties them to its bounds.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal TypedIndexArray<SimulationEvent> _events;

            /// <summary>
            /// firstGoEventIdx and numGoEvents are stored as given. This type does not check that
            /// they describe a range inside events.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _firstGoEventIdx;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _numGoEvents;

            /// <summary>
            /// Pairs of an int and a ScheduleRevisionBatch, kept in the order supplied.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal (int, Simulation.ScheduleRevisionBatch) [] _scheduleRevisionEvents;

            /// <summary>
            /// The synthetic start and finish arrays have the same element types as the fields that
            /// CachedGo compares and hashes.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ActivityStartedEvent[] _syntheticActualStarts;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ActivityFinishedEvent[] _syntheticActualFinishes;

            /// <summary>
            /// Two event indices for the mode switches, with no range or sentinel enforced here.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _switchToSDAModeEventIdx;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _switchToP6ModeEventIdx;

            /// <summary>
            /// Three target-finish values, initial, after go and final, kept as independent ints
            /// with no ordering between them checked.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _initialTargetFinish;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _targetFinishAfterGo;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _finalTargetFinish;

            /// <summary>
            /// Revision count, revision impact, maximum project finish and maximum activity float,
            /// stored without derivation or validation.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _totalNumRevisions;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _revisionImpact;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _maxProjectFinish;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _maxActivityFloat;

            /// <summary>
            /// Duration consumption intervals, of the same element type that CachedGo compares and
            /// hashes.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Simulation.DurationConsumptionInterval[] _consumptionIntervals;

            /// <summary>
            /// The second argument of each CompilationMapping (0 to 16) records the field's
            /// position in the record, which matches the constructor's parameter order.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 0)]
            public Customization.CustomizedDiff diff => _diff;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 1)]
            public TypedIndexArray<SimulationEvent> events => _events;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 2)]
            public int firstGoEventIdx => _firstGoEventIdx;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 3)]
            public int numGoEvents => _numGoEvents;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 4)]
            public (int, Simulation.ScheduleRevisionBatch) [] scheduleRevisionEvents => _scheduleRevisionEvents;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 5)]
            public ActivityStartedEvent[] syntheticActualStarts => _syntheticActualStarts;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 6)]
            public ActivityFinishedEvent[] syntheticActualFinishes => _syntheticActualFinishes;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 7)]
            public int switchToSDAModeEventIdx => _switchToSDAModeEventIdx;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 8)]
            public int switchToP6ModeEventIdx => _switchToP6ModeEventIdx;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 9)]
            public int initialTargetFinish => _initialTargetFinish;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 10)]
            public int targetFinishAfterGo => _targetFinishAfterGo;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 11)]
            public int finalTargetFinish => _finalTargetFinish;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 12)]
            public int totalNumRevisions => _totalNumRevisions;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 13)]
            public int revisionImpact => _revisionImpact;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 14)]
            public int maxProjectFinish => _maxProjectFinish;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 15)]
            public int maxActivityFloat => _maxActivityFloat;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 16)]
            public Simulation.DurationConsumptionInterval[] consumptionIntervals => _consumptionIntervals;

            /// <summary>
            /// Assigns every argument straight to its field. Arrays and the TypedIndexArray are
            /// kept by reference, not copied, so later changes to them by the caller show through
            /// this instance.
            /// </summary>
            public DiffSimulation(Customization.CustomizedDiff diff, TypedIndexArray<SimulationEvent> events, int firstGoEventIdx, int numGoEvents, (int, Simulation.ScheduleRevisionBatch) [] scheduleRevisionEvents, ActivityStartedEvent[] syntheticActualStarts, ActivityFinishedEvent[] syntheticActualFinishes, int switchToSDAModeEventIdx, int switchToP6ModeEventIdx, int initialTargetFinish, int targetFinishAfterGo, int finalTargetFinish, int totalNumRevisions, int revisionImpact, int maxProjectFinish, int maxActivityFloat, Simulation.DurationConsumptionInterval[] consumptionIntervals) {
                _diff = diff;
                _events = events;
                _firstGoEventIdx = firstGoEventIdx;
                _numGoEvents = numGoEvents;
                _scheduleRevisionEvents = scheduleRevisionEvents;
                _syntheticActualStarts = syntheticActualStarts;
                _syntheticActualFinishes = syntheticActualFinishes;
                _switchToSDAModeEventIdx = switchToSDAModeEventIdx;
                _switchToP6ModeEventIdx = switchToP6ModeEventIdx;
                _initialTargetFinish = initialTargetFinish;
                _targetFinishAfterGo = targetFinishAfterGo;
                _finalTargetFinish = finalTargetFinish;
                _totalNumRevisions = totalNumRevisions;
                _revisionImpact = revisionImpact;
                _maxProjectFinish = maxProjectFinish;
                _maxActivityFloat = maxActivityFloat;
                _consumptionIntervals = consumptionIntervals;
            }

            /// <summary>
            /// Formats with F#'s %+A, which prints the record structurally with field names.
            /// </summary>
            public override string ToString() {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Simulation.DiffSimulation, string>>(new PrintfFormat<FSharpFunc<Simulation.DiffSimulation, string>, Unit, string, string, Simulation.DiffSimulation>("%+A")).Invoke(this);
            }
        }

        /// <summary>
        /// Pairs a backward-pass target with an int nearCriticalMax. Equality, hashing and ordering
        /// are structural over these two fields, target first, so instances can serve as dictionary
        /// keys or be sorted. SourceConstructFlags 2 marks it as an F# record.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)2)]
        public sealed class SimulationParameters : IEquatable<SimulationParameters>, IStructuralEquatable, IComparable<SimulationParameters>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The BackwardPassTarget used for this simulation; it is compared, equated and hashed
            /// through its own structural members.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Drarotro.Scheduling.Engine.BackwardPassTarget _target;

            /// <summary>
            /// An int limit compared with plain integer ordering; no range is enforced here.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _nearCriticalMax;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 0)]
            public global::Drarotro.Scheduling.Engine.BackwardPassTarget target => _target;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 1)]
            public int nearCriticalMax => _nearCriticalMax;

            /// <summary>
            /// Stores both arguments without validation.
            /// </summary>
            public SimulationParameters(global::Drarotro.Scheduling.Engine.BackwardPassTarget target, int nearCriticalMax) {
                _target = target;
                _nearCriticalMax = nearCriticalMax;
            }

            /// <summary>
            /// Uses %+A, so the output lists target and nearCriticalMax by name.
            /// </summary>
            public override string ToString() {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Simulation.SimulationParameters, string>>(new PrintfFormat<FSharpFunc<Simulation.SimulationParameters, string>, Unit, string, string, Simulation.SimulationParameters>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by target first and then by nearCriticalMax, using F#'s default generic
            /// comparer for target. For example, equal targets with nearCriticalMax 2 and 5 give
            /// -1. A non-null instance ranks after null.
            /// </summary>
            public int CompareTo(Simulation.SimulationParameters obj) {
                if (this != null) {
                    bool otherExists = obj != null;
                    if (otherExists) {
                        // Any non-zero target result decides the order immediately;
                        // nearCriticalMax is only consulted on a tie.
                        int targetOrder = _target.CompareTo(obj._target, LanguagePrimitives.GenericComparer);
                        bool targetLess = targetOrder < 0;
                        if (targetLess) {
                            return targetOrder;
                        }

                        bool targetGreater = targetOrder > 0;
                        if (targetGreater) {
                            return targetOrder;
                        }

                        // Compared with explicit tests rather than subtraction so that extreme
                        // values cannot overflow.
                        int thisNearCriticalMax = _nearCriticalMax;
                        int otherNearCriticalMax = obj._nearCriticalMax;
                        if (thisNearCriticalMax < otherNearCriticalMax) {
                            return -1;
                        }

                        return (thisNearCriticalMax > otherNearCriticalMax) ? 1 : 0;
                    }

                    // A null argument sorts first, so this instance compares as greater.
                    return 1;
                }

                bool onlyOtherExists = obj != null;
                if (onlyOtherExists) {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// The cast throws InvalidCastException for a non-null object of another type; null
            /// passes through and compares as smaller.
            /// </summary>
            public int CompareTo(object obj) {
                return CompareTo((SimulationParameters)obj);
            }

            /// <summary>
            /// Same ordering as the typed overload, except that target is compared with the
            /// caller's comparer instead of the default.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                Simulation.SimulationParameters simulationParameters = (Simulation.SimulationParameters)obj;
                if (this != null) {
                    bool otherExists = simulationParameters != null;
                    if (otherExists) {
                        // Passing comp down keeps the ordering consistent when a custom comparer
                        // is in use.
                        int targetOrder = _target.CompareTo(simulationParameters._target, comp);
                        bool targetLess = targetOrder < 0;
                        if (targetLess) {
                            return targetOrder;
                        }

                        bool targetGreater = targetOrder > 0;
                        if (targetGreater) {
                            return targetOrder;
                        }

                        int thisNearCriticalMax = _nearCriticalMax;
                        int otherNearCriticalMax = simulationParameters._nearCriticalMax;
                        if (thisNearCriticalMax < otherNearCriticalMax) {
                            return -1;
                        }

                        return (thisNearCriticalMax > otherNearCriticalMax) ? 1 : 0;
                    }

                    return 1;
                }

                bool onlyOtherExists = simulationParameters != null;
                if (onlyOtherExists) {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Mixes nearCriticalMax first and target second with the same add-and-shift step
            /// CachedGo uses, so both fields that Equals checks feed the hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                if (this != null) {
                    int hash = 0;
                    // From an initial 0, nearCriticalMax 5 leaves hash at the constant plus 5,
                    // which is -1640531522.
                    hash = -1640531527 + (_nearCriticalMax + ((hash << 6) + (hash >> 2)));
                    // The target's hash under comp goes in last, and the result is returned
                    // directly.
                    return -1640531527 + (_target.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                }

                return 0;
            }

            /// <summary>
            /// Uses F#'s default generic equality comparer, so it agrees with the comparer-free
            /// Equals.
            /// </summary>
            public override int GetHashCode() {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only when obj is a SimulationParameters whose target is equal under comp and
            /// whose nearCriticalMax is identical. Null and other types give false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                if (this != null) {
                    Simulation.SimulationParameters simulationParameters = obj as Simulation.SimulationParameters;
                    bool isSimulationParameters = simulationParameters != null;
                    if (isSimulationParameters) {
                        // target is checked first; nearCriticalMax is never read once the targets
                        // differ.
                        bool targetsEqual = _target.Equals(simulationParameters._target, comp);
                        if (targetsEqual) {
                            return _nearCriticalMax == simulationParameters._nearCriticalMax;
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// The typed equality used by IEquatable. It defers to BackwardPassTarget's own Equals
            /// for target, then compares nearCriticalMax exactly.
            /// </summary>
            public bool Equals(Simulation.SimulationParameters obj) {
                if (this != null) {
                    bool otherExists = obj != null;
                    if (otherExists) {
                        // Calls target's parameterless Equals, not the comparer-based overload
                        // used above.
                        bool targetsEqual = _target.Equals(obj._target);
                        if (targetsEqual) {
                            return _nearCriticalMax == obj._nearCriticalMax;
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// Returns false for null or another type and otherwise uses the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj) {
                Simulation.SimulationParameters simulationParameters = obj as Simulation.SimulationParameters;
                bool isSimulationParameters = simulationParameters != null;
                if (isSimulationParameters) {
                    return Equals(simulationParameters);
                }

                return false;
            }
        }

        /// <summary>
        /// A single shared predicate over simulation events that rejects two kinds of event detail,
        /// so callers can drop them before comparing event lists.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsComparableEvent : FSharpFunc<SimulationEvent, bool>
        {
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IsComparableEvent() { }

            /// <summary>
            /// Tag is the index of the union case in the event's detail. Cases 4 and 5 give false
            /// and every other case gives true.
            /// </summary>
            public override bool Invoke(SimulationEvent evt) {
                switch (evt.detail.Tag) {
                    case 4:
                    case 5:
                        return false;
                }

                return true;
            }

            /// <summary>
            /// The one instance, created in the static constructor, that callers pass around
            /// instead of allocating a new predicate.
            /// </summary>
            internal static readonly IsComparableEvent Instance;

            static IsComparableEvent() {
                Simulation.IsComparableEvent.Instance = new Simulation.IsComparableEvent();
            }
        }

        /// <summary>
        /// Tests whether a start jump from a second run has a matching start jump in a first run
        /// with the same activity id.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StartJumpMatches : FSharpFunc<Simulation.StartJump, bool>
        {
            /// <summary>
            /// Maps an activity id to the isPostponement and isPartialDriver flags of the first
            /// run's start jump. Because the key is the activity id, it can hold at most one entry
            /// per activity.
            /// </summary>
            public Dictionary<int, (bool isPostponement, bool isPartialDriver)> startJumps1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal StartJumpMatches(Dictionary<int, (bool isPostponement, bool isPartialDriver)> startJumps1ByActId) {
                this.startJumps1ByActId = startJumps1ByActId;
            }

            /// <summary>
            /// Returns true only when the activity id is in the dictionary and both flags agree.
            /// For example, with {7: (true, false)}, a jump for activity 7 with isPostponement true
            /// and isPartialDriver false matches. The same jump with isPartialDriver true does not
            /// match, and any jump for activity 8 does not match.
            /// </summary>
            public override bool Invoke(Simulation.StartJump jump2) {
                // The lookup returns ValueNone for an absent key rather than throwing.
                FSharpValueOption<(bool isPostponement, bool isPartialDriver)> jump1 = UtilFs.General.tryGetDictionaryValue<int, (bool isPostponement, bool isPartialDriver)>(startJumps1ByActId, jump2.activityId);
                if (jump1.IsNone) {
                    return false;
                }

                // The tuple's named elements are read out before the comparison.
                var payload1 = jump1.Item;
                bool isPostponement1 = payload1.isPostponement;
                bool isPartialDriver1 = payload1.isPartialDriver;
                // isPostponement is compared first, and isPartialDriver decides the result only
                // when it agrees.
                if (jump2.isPostponement == isPostponement1) {
                    return jump2.isPartialDriver == isPartialDriver1;
                }

                return false;
            }
        }

        /// <summary>
        /// Does the same job as StartJumpMatches, but for finish jumps, and keeps its own
        /// dictionary for them.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FinishJumpMatches : FSharpFunc<Simulation.FinishJump, bool>
        {
            /// <summary>
            /// Maps an activity id to the isPostponement and isPartialDriver flags of the first
            /// run's finish jump, with at most one entry per activity.
            /// </summary>
            public Dictionary<int, (bool isPostponement, bool isPartialDriver)> finishJumps1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FinishJumpMatches(Dictionary<int, (bool isPostponement, bool isPartialDriver)> finishJumps1ByActId) {
                this.finishJumps1ByActId = finishJumps1ByActId;
            }

            /// <summary>
            /// A finish jump from the second run matches when its activity id is present and both
            /// isPostponement and isPartialDriver are equal; a missing id gives false.
            /// </summary>
            public override bool Invoke(Simulation.FinishJump jump2) {
                FSharpValueOption<(bool isPostponement, bool isPartialDriver)> jump1 = UtilFs.General.tryGetDictionaryValue<int, (bool isPostponement, bool isPartialDriver)>(finishJumps1ByActId, jump2.activityId);
                if (jump1.IsNone) {
                    return false;
                }

                var payload1 = jump1.Item;
                bool isPostponement1 = payload1.isPostponement;
                bool isPartialDriver1 = payload1.isPartialDriver;
                if (jump2.isPostponement == isPostponement1) {
                    return jump2.isPartialDriver == isPartialDriver1;
                }

                return false;
            }
        }

        /// <summary>
        /// Tests whether an early actual from a second run equals the first run's early actual for
        /// the same activity on all five recorded fields.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EarlyActualMatches : FSharpFunc<Simulation.EarlyActual, bool>
        {
            /// <summary>
            /// Maps an activity id to the first run's forecast, workingTimeDelta, isStart,
            /// forcedStart and hasImpact values.
            /// </summary>
            public Dictionary<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actuals1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EarlyActualMatches(Dictionary<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actuals1ByActId) {
                this.actuals1ByActId = actuals1ByActId;
            }

            /// <summary>
            /// A missing activity id gives false. Otherwise all five fields must be equal, so a
            /// difference in any single field, such as forecast 10 against 11, is enough to make
            /// the result false.
            /// </summary>
            public override bool Invoke(Simulation.EarlyActual actual2) {
                FSharpValueOption<(int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actual1 = UtilFs.General.tryGetDictionaryValue<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)>(actuals1ByActId, actual2.activityId);
                if (actual1.IsNone) {
                    return false;
                }

                var payload1 = actual1.Item;
                int workingTimeDelta1 = payload1.workingTimeDelta;
                bool isStart1 = payload1.isStart;
                bool hasImpact1 = payload1.hasImpact;
                int forecast1 = payload1.forecast;
                bool forcedStart1 = payload1.forcedStart;
                // forecast and workingTimeDelta are compared as exact ints, with no tolerance.
                if (actual2.forecast == forecast1) {
                    if (actual2.workingTimeDelta == workingTimeDelta1) {
                        if (actual2.isStart == isStart1 && actual2.forcedStart == forcedStart1) {
                            return actual2.hasImpact == hasImpact1;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Tests whether an activity interval from a second run has the same status and criticality
        /// as the first run's interval for that activity.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IntervalMatches : FSharpFunc<Simulation.ActivityInterval, bool>
        {
            /// <summary>
            /// Maps an activity id to the status and criticality of the first run's interval, with
            /// at most one entry per activity.
            /// </summary>
            public Dictionary<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)> intervals1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IntervalMatches(Dictionary<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)> intervals1ByActId) {
                this.intervals1ByActId = intervals1ByActId;
            }

            /// <summary>
            /// A missing activity id gives false. Otherwise status must be identical and
            /// criticality equal.
            /// </summary>
            public override bool Invoke(Simulation.ActivityInterval interval2) {
                FSharpValueOption<(Simulation.IntervalStatus status, Simulation.Criticality criticality)> interval1 = UtilFs.General.tryGetDictionaryValue<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)>(intervals1ByActId, interval2.activityId);
                if (interval1.IsNone) {
                    return false;
                }

                var payload1 = interval1.Item;
                Simulation.IntervalStatus status1 = payload1.status;
                Simulation.Criticality criticality1 = payload1.criticality;
                // status is compared with == and criticality is checked only when the statuses
                // agree.
                if (interval2.status == status1) {
                    // criticality is compared structurally with F#'s generic equality comparer
                    // rather than by reference.
                    return interval2.criticality.Equals(criticality1, LanguagePrimitives.GenericEqualityComparer);
                }

                return false;
            }
        }

        [global::System.Serializable]
        internal sealed partial class EventsMatch : FSharpFunc<Tuple<SimulationEvent, SimulationEvent>, bool>
        {
            /// <summary>
            /// Holds the same four dictionaries, built from a first run, that the individual
            /// matchers use: intervals, start jumps, finish jumps and early actuals, each keyed by
            /// activity id.
            /// </summary>
            public Dictionary<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)> intervals1ByActId;

            public Dictionary<int, (bool isPostponement, bool isPartialDriver)> startJumps1ByActId;

            public Dictionary<int, (bool isPostponement, bool isPartialDriver)> finishJumps1ByActId;

            public Dictionary<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actuals1ByActId;

            /// <summary>
            /// Stores the four dictionaries by reference. The predicate takes a tuple of two events
            /// and returns a bool.
            /// </summary>
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EventsMatch(Dictionary<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)> intervals1ByActId, Dictionary<int, (bool isPostponement, bool isPartialDriver)> startJumps1ByActId, Dictionary<int, (bool isPostponement, bool isPartialDriver)> finishJumps1ByActId, Dictionary<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actuals1ByActId) {
                this.intervals1ByActId = intervals1ByActId;
                this.startJumps1ByActId = startJumps1ByActId;
                this.finishJumps1ByActId = finishJumps1ByActId;
                this.actuals1ByActId = actuals1ByActId;
            }
        }
    }
}
