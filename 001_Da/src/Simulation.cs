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
            public int CompareTo(object obj, IComparer comp) {
                Simulation.CachedGo other = (Simulation.CachedGo)obj;
                if (this != null) {
                    bool flag = other != null;
                    if (flag) {
                        int num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<SimulationEvent[]>(comp, cqx, other.cqx);
                        bool flag2 = num < 0;
                        if (flag2) {
                            return num;
                        }
                        bool flag3 = num > 0;
                        if (flag3) {
                            return num;
                        }
                        int num2;
                        int num3 = cqy;
                        int num4 = other.cqy;
                        if (num3 < num4) {
                            num2 = -1;
                        }
                        else {
                            num2 = ((num3 > num4) ? 1 : 0);
                        }

                        int num5 = num2;
                        bool flag4 = num5 < 0;
                        if (flag4) {
                            return num5;
                        }
                        bool flag5 = num5 > 0;
                        if (flag5) {
                            return num5;
                        }
                        return cqb(comp, this, other, null);
                    }

                    return 1;
                }

                bool flag6 = other != null;
                if (flag6) {
                    return -1;
                }

                return 0;
            }

            public int GetHashCode(IEqualityComparer comp) {
                if (this != null) {
                    int num = 0;
                    num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ActivityFinishedEvent[]>(comp, crd) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ActivityStartedEvent[]>(comp, crc) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Simulation.DurationConsumptionInterval[]>(comp, crb) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (cra + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (cqz + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (cqy + ((num << 6) + (num >> 2)));
                    return -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SimulationEvent[]>(comp, cqx) + ((num << 6) + (num >> 2)));
                }

                return 0;
            }

            public override int GetHashCode() {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp) {
                if (this != null) {
                    Simulation.CachedGo cachedGo = obj as Simulation.CachedGo;
                    bool flag = cachedGo != null;
                    if (flag) {
                        bool flag2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SimulationEvent[]>(comp, cqx, cachedGo.cqx);
                        if (flag2) {
                            bool flag3 = cqy == cachedGo.cqy;
                            if (flag3) {
                                bool flag4 = cqz == cachedGo.cqz;
                                if (flag4) {
                                    bool flag5 = cra == cachedGo.cra;
                                    if (flag5) {
                                        bool flag6 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Simulation.DurationConsumptionInterval[]>(comp, crb, cachedGo.crb);
                                        if (flag6) {
                                            bool flag7 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ActivityStartedEvent[]>(comp, crc, cachedGo.crc);
                                            if (flag7) {
                                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ActivityFinishedEvent[]>(comp, crd, cachedGo.crd);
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

            public bool Equals(Simulation.CachedGo obj) {
                if (this != null) {
                    bool flag = obj != null;
                    if (flag) {
                        bool flag2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<SimulationEvent[]>(cqx, obj.cqx);
                        if (flag2) {
                            bool flag3 = cqy == obj.cqy;
                            if (flag3) {
                                bool flag4 = cqz == obj.cqz;
                                if (flag4) {
                                    bool flag5 = cra == obj.cra;
                                    if (flag5) {
                                        bool flag6 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Simulation.DurationConsumptionInterval[]>(crb, obj.crb);
                                        if (flag6) {
                                            bool flag7 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ActivityStartedEvent[]>(crc, obj.crc);
                                            if (flag7) {
                                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ActivityFinishedEvent[]>(crd, obj.crd);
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

            public sealed override bool Equals(object obj) {
                Simulation.CachedGo cachedGo = obj as Simulation.CachedGo;
                bool flag = cachedGo != null;
                if (flag) {
                    return Equals(cachedGo);
                }

                return false;
            }
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.ReferenceEquality]
        [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)2)]
        public sealed class DiffSimulation
        {
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Customization.CustomizedDiff _diff;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal TypedIndexArray<SimulationEvent> _events;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _firstGoEventIdx;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _numGoEvents;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal (int, Simulation.ScheduleRevisionBatch) [] _scheduleRevisionEvents;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ActivityStartedEvent[] _syntheticActualStarts;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ActivityFinishedEvent[] _syntheticActualFinishes;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _switchToSDAModeEventIdx;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _switchToP6ModeEventIdx;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _initialTargetFinish;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _targetFinishAfterGo;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _finalTargetFinish;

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

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Simulation.DurationConsumptionInterval[] _consumptionIntervals;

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

            public override string ToString() {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Simulation.DiffSimulation, string>>(new PrintfFormat<FSharpFunc<Simulation.DiffSimulation, string>, Unit, string, string, Simulation.DiffSimulation>("%+A")).Invoke(this);
            }
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)2)]
        public sealed class SimulationParameters : IEquatable<SimulationParameters>, IStructuralEquatable, IComparable<SimulationParameters>, IComparable, IStructuralComparable
        {
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Drarotro.Scheduling.Engine.BackwardPassTarget _target;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int _nearCriticalMax;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 0)]
            public global::Drarotro.Scheduling.Engine.BackwardPassTarget target => _target;

            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags)4, 1)]
            public int nearCriticalMax => _nearCriticalMax;

            public SimulationParameters(global::Drarotro.Scheduling.Engine.BackwardPassTarget target, int nearCriticalMax) {
                _target = target;
                _nearCriticalMax = nearCriticalMax;
            }

            public override string ToString() {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Simulation.SimulationParameters, string>>(new PrintfFormat<FSharpFunc<Simulation.SimulationParameters, string>, Unit, string, string, Simulation.SimulationParameters>("%+A")).Invoke(this);
            }

            public int CompareTo(Simulation.SimulationParameters obj) {
                if (this != null) {
                    bool flag = obj != null;
                    if (flag) {
                        int num = _target.CompareTo((object)obj._target, LanguagePrimitives.GenericComparer);
                        bool flag2 = num < 0;
                        if (flag2) {
                            return num;
                        }

                        bool flag3 = num > 0;
                        if (flag3) {
                            return num;
                        }

                        int num2 = _nearCriticalMax;
                        int num3 = obj._nearCriticalMax;
                        if (num2 < num3) {
                            return -1;
                        }

                        return (num2 > num3) ? 1 : 0;
                    }

                    return 1;
                }

                bool flag4 = obj != null;
                if (flag4) {
                    return -1;
                }

                return 0;
            }

            public int CompareTo(object obj) {
                return CompareTo((SimulationParameters)obj);
            }

            public int CompareTo(object obj, IComparer comp) {
                Simulation.SimulationParameters simulationParameters = (Simulation.SimulationParameters)obj;
                if (this != null) {
                    bool flag = simulationParameters != null;
                    if (flag) {
                        int num = _target.CompareTo((object)simulationParameters._target, comp);
                        bool flag2 = num < 0;
                        if (flag2) {
                            return num;
                        }

                        bool flag3 = num > 0;
                        if (flag3) {
                            return num;
                        }

                        int num2 = _nearCriticalMax;
                        int num3 = simulationParameters._nearCriticalMax;
                        if (num2 < num3) {
                            return -1;
                        }

                        return (num2 > num3) ? 1 : 0;
                    }

                    return 1;
                }

                bool flag4 = simulationParameters != null;
                if (flag4) {
                    return -1;
                }

                return 0;
            }

            public int GetHashCode(IEqualityComparer comp) {
                if (this != null) {
                    int num = 0;
                    num = -1640531527 + (_nearCriticalMax + ((num << 6) + (num >> 2)));
                    return -1640531527 + (_target.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                }

                return 0;
            }

            public override int GetHashCode() {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp) {
                if (this != null) {
                    Simulation.SimulationParameters simulationParameters = obj as Simulation.SimulationParameters;
                    bool flag = simulationParameters != null;
                    if (flag) {
                        bool flag2 = _target.Equals(simulationParameters._target, comp);
                        if (flag2) {
                            return _nearCriticalMax == simulationParameters._nearCriticalMax;
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            public bool Equals(Simulation.SimulationParameters obj) {
                if (this != null) {
                    bool flag = obj != null;
                    if (flag) {
                        bool flag2 = _target.Equals(obj._target);
                        if (flag2) {
                            return _nearCriticalMax == obj._nearCriticalMax;
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            public sealed override bool Equals(object obj) {
                Simulation.SimulationParameters simulationParameters = obj as Simulation.SimulationParameters;
                bool flag = simulationParameters != null;
                if (flag) {
                    return Equals(simulationParameters);
                }

                return false;
            }
        }

        [global::System.Serializable]
        internal sealed class IsComparableEvent : FSharpFunc<SimulationEvent, bool>
        {
            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IsComparableEvent() { }

            public override bool Invoke(SimulationEvent evt) {
                switch (evt.cqt.Tag) {
                    case 4:
                    case 5:
                        return false;
                }

                return true;
            }

            internal static readonly IsComparableEvent Instance;

            static IsComparableEvent() {
                Simulation.IsComparableEvent.Instance = new Simulation.IsComparableEvent();
            }
        }

        [global::System.Serializable]
        internal sealed class StartJumpMatches : FSharpFunc<Simulation.StartJump, bool>
        {
            public Dictionary<int, (bool isPostponement, bool isPartialDriver)> startJumps1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal StartJumpMatches(Dictionary<int, (bool isPostponement, bool isPartialDriver)> startJumps1ByActId) {
                this.startJumps1ByActId = startJumps1ByActId;
            }

            public override bool Invoke(Simulation.StartJump jump2) {
                FSharpValueOption<(bool isPostponement, bool isPartialDriver)> fSharpValueOption = UtilFs.General.tryGetDictionaryValue<int, (bool isPostponement, bool isPartialDriver)>(startJumps1ByActId, jump2.activityId);
                if (fSharpValueOption.IsNone) {
                    return false;
                }

                var item = fSharpValueOption.Item;
                bool item2 = item.isPostponement;
                item = fSharpValueOption.Item;
                bool item3 = item.isPartialDriver;
                if (jump2.isPostponement == item2) {
                    return jump2.isPartialDriver == item3;
                }

                return false;
            }
        }

        [global::System.Serializable]
        internal sealed class FinishJumpMatches : FSharpFunc<Simulation.FinishJump, bool>
        {
            public Dictionary<int, (bool isPostponement, bool isPartialDriver)> finishJumps1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FinishJumpMatches(Dictionary<int, (bool isPostponement, bool isPartialDriver)> finishJumps1ByActId) {
                this.finishJumps1ByActId = finishJumps1ByActId;
            }

            public override bool Invoke(Simulation.FinishJump jump2) {
                FSharpValueOption<(bool isPostponement, bool isPartialDriver)> fSharpValueOption = UtilFs.General.tryGetDictionaryValue<int, (bool isPostponement, bool isPartialDriver)>(finishJumps1ByActId, jump2.activityId);
                if (fSharpValueOption.IsNone) {
                    return false;
                }

                var item = fSharpValueOption.Item;
                bool item2 = item.isPostponement;
                item = fSharpValueOption.Item;
                bool item3 = item.isPartialDriver;
                if (jump2.isPostponement == item2) {
                    return jump2.isPartialDriver == item3;
                }

                return false;
            }
        }

        [global::System.Serializable]
        internal sealed class EarlyActualMatches : FSharpFunc<Simulation.EarlyActual, bool>
        {
            public Dictionary<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actuals1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EarlyActualMatches(Dictionary<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actuals1ByActId) {
                this.actuals1ByActId = actuals1ByActId;
            }

            public override bool Invoke(Simulation.EarlyActual actual2) {
                FSharpValueOption<(int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> fSharpValueOption = UtilFs.General.tryGetDictionaryValue<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)>(actuals1ByActId, actual2.activityId);
                if (fSharpValueOption.IsNone) {
                    return false;
                }

                var item = fSharpValueOption.Item;
                int item2 = item.workingTimeDelta;
                item = fSharpValueOption.Item;
                bool item3 = item.isStart;
                item = fSharpValueOption.Item;
                bool item4 = item.hasImpact;
                item = fSharpValueOption.Item;
                int item5 = item.forecast;
                item = fSharpValueOption.Item;
                bool item6 = item.forcedStart;
                if (actual2.forecast == item5) {
                    int workingTimeDelta = actual2.workingTimeDelta;
                    item = fSharpValueOption.Item;
                    if (workingTimeDelta == item2) {
                        bool isStart = actual2.isStart;
                        item = fSharpValueOption.Item;
                        if (isStart == item3 && actual2.forcedStart == item6) {
                            return actual2.hasImpact == item4;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }
        }

        [global::System.Serializable]
        internal sealed class IntervalMatches : FSharpFunc<Simulation.ActivityInterval, bool>
        {
            public Dictionary<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)> intervals1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IntervalMatches(Dictionary<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)> intervals1ByActId) {
                this.intervals1ByActId = intervals1ByActId;
            }

            public override bool Invoke(Simulation.ActivityInterval interval2) {
                FSharpValueOption<(Simulation.IntervalStatus status, Simulation.Criticality criticality)> fSharpValueOption = UtilFs.General.tryGetDictionaryValue<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)>(intervals1ByActId, interval2.activityId);
                if (fSharpValueOption.IsNone) {
                    return false;
                }

                var item = fSharpValueOption.Item;
                Simulation.IntervalStatus item2 = item.status;
                item = fSharpValueOption.Item;
                Simulation.Criticality item3 = item.criticality;
                if (interval2.status == item2) {
                    Simulation.Criticality criticality = interval2.criticality;
                    return criticality.Equals(item3, LanguagePrimitives.GenericEqualityComparer);
                }

                return false;
            }
        }

        [global::System.Serializable]
        internal sealed partial class akd : FSharpFunc<Tuple<SimulationEvent, SimulationEvent>, bool>
        {
            public Dictionary<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)> intervals1ByActId;

            public Dictionary<int, (bool isPostponement, bool isPartialDriver)> startJumps1ByActId;

            public Dictionary<int, (bool isPostponement, bool isPartialDriver)> finishJumps1ByActId;

            public Dictionary<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actuals1ByActId;

            [global::System.Runtime.CompilerServices.CompilerGenerated]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal akd(Dictionary<int, (Simulation.IntervalStatus status, Simulation.Criticality criticality)> intervals1ByActId, Dictionary<int, (bool isPostponement, bool isPartialDriver)> startJumps1ByActId, Dictionary<int, (bool isPostponement, bool isPartialDriver)> finishJumps1ByActId, Dictionary<int, (int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)> actuals1ByActId) {
                this.intervals1ByActId = intervals1ByActId;
                this.startJumps1ByActId = startJumps1ByActId;
                this.finishJumps1ByActId = finishJumps1ByActId;
                this.actuals1ByActId = actuals1ByActId;
            }
        }
    }
}
