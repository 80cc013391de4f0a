using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace Da
{
    public static partial class Program
    {
        [global::System.Serializable]
        internal sealed class WbsKey2IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal WbsKey2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                return model.clp.Item2.Equals((object)global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.WbsKey2IsAscending<T1, T2> Instance = new Program.WbsKey2IsAscending<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class WbsKey2DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal WbsKey2DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg94)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.WbsKey2DirectionChanged<T1, T2> Instance = new Program.WbsKey2DirectionChanged<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKeyLabels<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, string[]>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKeyLabels()
            {
            }

            public override string[] Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg95)
            {
                return Program.activityBeforeAfterFloatLabels;
            }

            internal static readonly Program.ActivityNameKeyLabels<T1, T2> Instance = new Program.ActivityNameKeyLabels<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey1Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys r;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1Matches(TimelineModule.RevisionSortKeys r)
            {
                this.r = r;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals((object)r.clq.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey1Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                FSharpFunc<global::Da.Shared.RevisionKey, bool> predicate = new Program.ActivityNameKey1Matches(model);
                global::Da.Shared.RevisionKey[] array = Program.activityBeforeAfterFloatKeys;
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(predicate, array);
            }

            internal static readonly Program.ActivityNameKey1Index<T1, T2> Instance = new Program.ActivityNameKey1Index<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey1Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg97)
            {
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityNameChangedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly Program.ActivityNameKey1Changed<T1, T2> Instance = new Program.ActivityNameKey1Changed<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey1IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                return model.clq.Item2.Equals((object)global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.ActivityNameKey1IsAscending<T1, T2> Instance = new Program.ActivityNameKey1IsAscending<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey1DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg99)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityNameChangedKind, 1, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.ActivityNameKey1DirectionChanged<T1, T2> Instance = new Program.ActivityNameKey1DirectionChanged<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey2Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys r;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2Matches(TimelineModule.RevisionSortKeys r)
            {
                this.r = r;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals((object)r.clr.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey2Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                FSharpFunc<global::Da.Shared.RevisionKey, bool> predicate = new Program.ActivityNameKey2Matches(model);
                global::Da.Shared.RevisionKey[] array = Program.activityBeforeAfterFloatKeys;
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(predicate, array);
            }

            internal static readonly Program.ActivityNameKey2Index<T1, T2> Instance = new Program.ActivityNameKey2Index<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey2Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg101)
            {
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityNameChangedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly Program.ActivityNameKey2Changed<T1, T2> Instance = new Program.ActivityNameKey2Changed<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey2IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                return model.clr.Item2.Equals((object)global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.ActivityNameKey2IsAscending<T1, T2> Instance = new Program.ActivityNameKey2IsAscending<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class ActivityNameKey2DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg103)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityNameChangedKind, 2, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.ActivityNameKey2DirectionChanged<T1, T2> Instance = new Program.ActivityNameKey2DirectionChanged<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKeyLabels<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, string[]>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKeyLabels()
            {
            }

            public override string[] Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg104)
            {
                return Program.lagChangedKeyLabels;
            }

            internal static readonly Program.LagKeyLabels<T1, T2> Instance = new Program.LagKeyLabels<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey1Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys r;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1Matches(TimelineModule.RevisionSortKeys r)
            {
                this.r = r;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals((object)r.cls.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [global::System.Serializable]
        internal sealed class LagKey1Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                FSharpFunc<global::Da.Shared.RevisionKey, bool> predicate = new Program.LagKey1Matches(model);
                global::Da.Shared.RevisionKey[] array = Program.lagChangedKeys;
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(predicate, array);
            }

            internal static readonly Program.LagKey1Index<T1, T2> Instance = new Program.LagKey1Index<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey1Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg106)
            {
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 1, Program.lagChangedKeys[idx]);
            }

            internal static readonly Program.LagKey1Changed<T1, T2> Instance = new Program.LagKey1Changed<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey1IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                return model.cls.Item2.Equals((object)global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.LagKey1IsAscending<T1, T2> Instance = new Program.LagKey1IsAscending<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey1DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg108)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 1, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.LagKey1DirectionChanged<T1, T2> Instance = new Program.LagKey1DirectionChanged<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey2Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys r;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2Matches(TimelineModule.RevisionSortKeys r)
            {
                this.r = r;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals((object)r.clt.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [global::System.Serializable]
        internal sealed class LagKey2Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                FSharpFunc<global::Da.Shared.RevisionKey, bool> predicate = new Program.LagKey2Matches(model);
                global::Da.Shared.RevisionKey[] array = Program.lagChangedKeys;
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(predicate, array);
            }

            internal static readonly Program.LagKey2Index<T1, T2> Instance = new Program.LagKey2Index<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey2Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg110)
            {
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 2, Program.lagChangedKeys[idx]);
            }

            internal static readonly Program.LagKey2Changed<T1, T2> Instance = new Program.LagKey2Changed<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey2IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                return model.clt.Item2.Equals((object)global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.LagKey2IsAscending<T1, T2> Instance = new Program.LagKey2IsAscending<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey2DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg112)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 2, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.LagKey2DirectionChanged<T1, T2> Instance = new Program.LagKey2DirectionChanged<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey3Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys r;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3Matches(TimelineModule.RevisionSortKeys r)
            {
                this.r = r;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals((object)r.clu.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [global::System.Serializable]
        internal sealed class LagKey3Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                FSharpFunc<global::Da.Shared.RevisionKey, bool> predicate = new Program.LagKey3Matches(model);
                global::Da.Shared.RevisionKey[] array = Program.lagChangedKeys;
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(predicate, array);
            }

            internal static readonly Program.LagKey3Index<T1, T2> Instance = new Program.LagKey3Index<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey3Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg114)
            {
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 3, Program.lagChangedKeys[idx]);
            }

            internal static readonly Program.LagKey3Changed<T1, T2> Instance = new Program.LagKey3Changed<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey3IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                Tuple<T1, T2> item = tupledArg.Item1;
                TimelineModule.RevisionSortKeys model = tupledArg.Item2;
                return model.clu.Item2.Equals((object)global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.LagKey3IsAscending<T1, T2> Instance = new Program.LagKey3IsAscending<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class LagKey3DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg116)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 3, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.LagKey3DirectionChanged<T1, T2> Instance = new Program.LagKey3DirectionChanged<T1, T2>();
        }

        [global::System.Serializable]
        internal sealed class DatasetRangeStart : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, DateTime>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DatasetRangeStart()
            {
            }

            public override DateTime Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                Program.Model item = tupledArg.Item1;
                Annotations.DatasetModel model = tupledArg.Item2;
                return model.timeline.renderedInstant;
            }

            internal static readonly Program.DatasetRangeStart Instance = new Program.DatasetRangeStart();
        }

        [global::System.Serializable]
        internal sealed class DatasetRangeEnd : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, DateTime>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DatasetRangeEnd()
            {
            }

            public override DateTime Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                Program.Model item = tupledArg.Item1;
                Annotations.DatasetModel model = tupledArg.Item2;
                return model.timeline.renderedTargetFinish;
            }

            internal static readonly Program.DatasetRangeEnd Instance = new Program.DatasetRangeEnd();
        }

        [global::System.Serializable]
        internal sealed class PushPullScale : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, double>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PushPullScale()
            {
            }

            public override double Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                Program.Model item = tupledArg.Item1;
                Annotations.DatasetModel model = tupledArg.Item2;
                if (model.partitioned.timeline.maxPushPullSize == 0)
                {
                    return 1.0;
                }
                return 1.0 / model.partitioned.timeline.maxPushPullSize;
            }

            internal static readonly Program.PushPullScale Instance = new Program.PushPullScale();
        }

        [global::System.Serializable]
        internal sealed class PartitionSchemeOptions : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, global::Da.Shared.TimelinePartitionScheme[]>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PartitionSchemeOptions()
            {
            }

            public override global::Da.Shared.TimelinePartitionScheme[] Invoke(Tuple<Program.Model, Annotations.DatasetModel> _arg1)
            {
                return Program.partitionSchemes;
            }

            internal static readonly Program.PartitionSchemeOptions Instance = new Program.PartitionSchemeOptions();
        }

        [global::System.Serializable]
        internal sealed class PartitionSchemeMatches : FSharpFunc<global::Da.Shared.TimelinePartitionScheme, bool>
        {
            public Annotations.DatasetModel d;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PartitionSchemeMatches(Annotations.DatasetModel d)
            {
                this.d = d;
            }

            public override bool Invoke(global::Da.Shared.TimelinePartitionScheme mode)
            {
                return mode.Equals((object)d.partitioned.timeline.partitionScheme, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [global::System.Serializable]
        internal sealed partial class SelectedPartitionSchemeIndex : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SelectedPartitionSchemeIndex()
            {
            }

            public override int Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                return global::Microsoft.FSharp.Collections.ArrayModule.FindIndex(new Program.PartitionSchemeMatches(tupledArg.Item2), Program.partitionSchemes);
            }

            internal static readonly Program.SelectedPartitionSchemeIndex Instance = new Program.SelectedPartitionSchemeIndex();
        }
    }
}
