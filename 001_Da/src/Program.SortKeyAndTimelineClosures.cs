using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Tells the view whether the second WBS-node key sorts ascending. Only the
        /// RevisionSortKeys in Item2 is read; the inner T1/T2 tuple is ignored, which is why the
        /// class stays generic over it.
        /// </summary>
        [global::System.Serializable]
        internal sealed class WbsKey2IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal WbsKey2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Item2 of each sort-key pair is its direction. The result is true only for
                // Ascending, so any other RevisionKeyDirection value shows as not ascending.
                return sortKeys.activityWbsNodeChangedLevel2.Item2.Equals(global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// The class holds no fields, so this one instance per closed T1/T2 pair serves every
            /// call.
            /// </summary>
            internal static readonly Program.WbsKey2IsAscending<T1, T2> Instance = new Program.WbsKey2IsAscending<T1, T2>();
        }

        /// <summary>
        /// Turns the view's direction toggle for the second WBS-node key into a message. There is
        /// no matching selection function for this key here, so only the direction can be changed
        /// through these bindings.
        /// </summary>
        [global::System.Serializable]
        internal sealed class WbsKey2DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal WbsKey2DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // The current model is not consulted, so a message is produced even when the
                // requested direction already matches the stored one. True becomes Ascending and
                // false becomes Descending; no other direction can come from this toggle.
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.WbsKey2DirectionChanged<T1, T2> Instance = new Program.WbsKey2DirectionChanged<T1, T2>();
        }

        /// <summary>
        /// Supplies the fixed list of choices for the activity-name keys, returning the static
        /// activityBeforeAfterFloatLabels array itself whatever the model holds.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKeyLabels<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, string[]>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKeyLabels()
            {
            }

            public override string[] Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // The shared instance is returned, not a copy, so a change to its elements shows
                // wherever it is bound.
                return Program.activityBeforeAfterFloatLabels;
            }

            internal static readonly Program.ActivityNameKeyLabels<T1, T2> Instance = new Program.ActivityNameKeyLabels<T1, T2>();
        }

        /// <summary>
        /// Predicate closed over one RevisionSortKeys snapshot that is true for a key structurally
        /// equal to the key part of activityNameChangedLevel1, whatever its direction. It has no
        /// shared Instance because each search needs its own captured sortKeys.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey1Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            /// <summary>
            /// Set once in the constructor and read on every Invoke.
            /// </summary>
            public TimelineModule.RevisionSortKeys sortKeys;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1Matches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                // GenericEqualityComparer gives F# structural equality rather than reference
                // identity, so an equal key built elsewhere still matches.
                return key.Equals(sortKeys.activityNameChangedLevel1.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Gives the view the position of the current first activity-name key within
        /// activityBeforeAfterFloatKeys.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey1Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // A new predicate is built per call, so the search always sees the sort keys
                // passed in now. FindIndex returns the first matching position and throws
                // KeyNotFoundException instead of returning -1 when nothing matches. Example: keys
                // [a; b; c] with current key b gives 1, and ActivityNameKey1Changed given 1 yields
                // b again.
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(new Program.ActivityNameKey1Matches(sortKeys), Program.activityBeforeAfterFloatKeys);
            }

            internal static readonly Program.ActivityNameKey1Index<T1, T2> Instance = new Program.ActivityNameKey1Index<T1, T2>();
        }

        /// <summary>
        /// Maps a picked position in the activity-name list back to a change of the first
        /// activity-name key.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey1Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // idx indexes the array ActivityNameKey1Index searches, so positions round-trip.
                // An idx outside 0..Length-1, including a negative one, throws
                // IndexOutOfRangeException and produces no message. ActivityNameChangedKind with 1
                // is the pair ActivityNameKey1DirectionChanged also sends.
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityNameChangedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly Program.ActivityNameKey1Changed<T1, T2> Instance = new Program.ActivityNameKey1Changed<T1, T2>();
        }

        /// <summary>
        /// Tells the view whether the first activity-name key sorts ascending by testing the
        /// direction part of activityNameChangedLevel1.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey1IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // activityNameChangedLevel2 is not read here even though both levels share one key
                // array.
                return sortKeys.activityNameChangedLevel1.Item2.Equals(global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.ActivityNameKey1IsAscending<T1, T2> Instance = new Program.ActivityNameKey1IsAscending<T1, T2>();
        }

        /// <summary>
        /// Turns the first activity-name direction toggle into a message, with the same kind and
        /// number as ActivityNameKey1Changed and no check against the current direction.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey1DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey1DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityNameChangedKind, 1, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.ActivityNameKey1DirectionChanged<T1, T2> Instance = new Program.ActivityNameKey1DirectionChanged<T1, T2>();
        }

        /// <summary>
        /// Predicate over a captured snapshot that matches the key part of
        /// activityNameChangedLevel2; the direction part plays no role in the match.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey2Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2Matches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals(sortKeys.activityNameChangedLevel2.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Position of the current second activity-name key within activityBeforeAfterFloatKeys.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey2Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Searches the same array as the first-level index, so both keys report the same
                // position when they hold the same key. Throws KeyNotFoundException when
                // activityNameChangedLevel2's key is absent.
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(new Program.ActivityNameKey2Matches(sortKeys), Program.activityBeforeAfterFloatKeys);
            }

            internal static readonly Program.ActivityNameKey2Index<T1, T2> Instance = new Program.ActivityNameKey2Index<T1, T2>();
        }

        /// <summary>
        /// Maps a picked position to a change of the second activity-name key.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey2Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // ActivityNameChangedKind with 2. The first-level selection sends the same kind
                // with 1, so only the number tells the two messages apart. For the [a; b; c]
                // example, idx 2 yields c.
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityNameChangedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly Program.ActivityNameKey2Changed<T1, T2> Instance = new Program.ActivityNameKey2Changed<T1, T2>();
        }

        /// <summary>
        /// Tells the view whether the second activity-name key sorts ascending.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey2IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // False for Descending and for any other non-Ascending direction.
                return sortKeys.activityNameChangedLevel2.Item2.Equals(global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.ActivityNameKey2IsAscending<T1, T2> Instance = new Program.ActivityNameKey2IsAscending<T1, T2>();
        }

        /// <summary>
        /// Turns the second activity-name direction toggle into a message; the number 2 keeps it
        /// apart from the first-level direction message, which shares ActivityNameChangedKind.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ActivityNameKey2DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ActivityNameKey2DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityNameChangedKind, 2, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.ActivityNameKey2DirectionChanged<T1, T2> Instance = new Program.ActivityNameKey2DirectionChanged<T1, T2>();
        }

        /// <summary>
        /// Supplies the choices for the lag keys. Unlike the activity-name labels, it returns
        /// lagChangedKeyLabels, and this one static array serves all three lag levels.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKeyLabels<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, string[]>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKeyLabels()
            {
            }

            public override string[] Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // The shared instance, not a copy, independent of the model.
                return Program.lagChangedKeyLabels;
            }

            internal static readonly Program.LagKeyLabels<T1, T2> Instance = new Program.LagKeyLabels<T1, T2>();
        }

        /// <summary>
        /// Predicate over a captured snapshot that matches the key part of lagChangedLevel1
        /// structurally, ignoring its direction.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey1Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1Matches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals(sortKeys.lagChangedLevel1.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Position of the current first lag key within lagChangedKeys, the array that all three
        /// lag index and selection functions share.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey1Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Returns the first structural match and throws KeyNotFoundException when
                // lagChangedLevel1's key is not in lagChangedKeys.
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(new Program.LagKey1Matches(sortKeys), Program.lagChangedKeys);
            }

            internal static readonly Program.LagKey1Index<T1, T2> Instance = new Program.LagKey1Index<T1, T2>();
        }

        /// <summary>
        /// Maps a picked position to a change of the first lag key.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey1Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // LagChangedKind with 1, the pair LagKey1DirectionChanged also sends. idx indexes
                // the array LagKey1Index searches and throws when out of range.
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 1, Program.lagChangedKeys[idx]);
            }

            internal static readonly Program.LagKey1Changed<T1, T2> Instance = new Program.LagKey1Changed<T1, T2>();
        }

        /// <summary>
        /// Tells the view whether the first lag key sorts ascending by comparing lagChangedLevel1's
        /// direction structurally with Ascending.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey1IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                return sortKeys.lagChangedLevel1.Item2.Equals(global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.LagKey1IsAscending<T1, T2> Instance = new Program.LagKey1IsAscending<T1, T2>();
        }

        /// <summary>
        /// Turns the first lag direction toggle into a message. The boolean maps directly, with no
        /// check against the stored direction.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey1DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey1DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 1, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.LagKey1DirectionChanged<T1, T2> Instance = new Program.LagKey1DirectionChanged<T1, T2>();
        }

        /// <summary>
        /// Predicate over a captured snapshot that matches the key part of lagChangedLevel2.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey2Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2Matches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals(sortKeys.lagChangedLevel2.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Position of the current second lag key within lagChangedKeys.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey2Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // The three lag levels search one array independently, so two levels holding the
                // same key report the same position.
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(new Program.LagKey2Matches(sortKeys), Program.lagChangedKeys);
            }

            internal static readonly Program.LagKey2Index<T1, T2> Instance = new Program.LagKey2Index<T1, T2>();
        }

        /// <summary>
        /// Maps a picked position to a change of the second lag key.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey2Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // LagChangedKind with 2. All lag messages share one kind, so the number alone
                // selects the level the update applies to.
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 2, Program.lagChangedKeys[idx]);
            }

            internal static readonly Program.LagKey2Changed<T1, T2> Instance = new Program.LagKey2Changed<T1, T2>();
        }

        /// <summary>
        /// Tells the view whether the second lag key sorts ascending; true only when
        /// lagChangedLevel2's direction equals Ascending.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey2IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                return sortKeys.lagChangedLevel2.Item2.Equals(global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.LagKey2IsAscending<T1, T2> Instance = new Program.LagKey2IsAscending<T1, T2>();
        }

        /// <summary>
        /// Turns the second lag direction toggle into a message, with the same kind and number as
        /// LagKey2Changed.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey2DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey2DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 2, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.LagKey2DirectionChanged<T1, T2> Instance = new Program.LagKey2DirectionChanged<T1, T2>();
        }

        /// <summary>
        /// Predicate over a captured snapshot that matches the key part of lagChangedLevel3.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey3Matches : FSharpFunc<global::Da.Shared.RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3Matches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(global::Da.Shared.RevisionKey key)
            {
                return key.Equals(sortKeys.lagChangedLevel3.Item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Position of the current third lag key within lagChangedKeys.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey3Index<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3Index()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Throws KeyNotFoundException when lagChangedLevel3's key is absent. With keys [x;
                // y] and current key y it returns 1, which LagKey3Changed maps back to y.
                return ArrayModule.FindIndex<global::Da.Shared.RevisionKey>(new Program.LagKey3Matches(sortKeys), Program.lagChangedKeys);
            }

            internal static readonly Program.LagKey3Index<T1, T2> Instance = new Program.LagKey3Index<T1, T2>();
        }

        /// <summary>
        /// Maps a picked position to a change of the third lag key.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey3Changed<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3Changed()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // LagChangedKind with 3, matching LagKey3DirectionChanged. An idx outside
                // lagChangedKeys throws.
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 3, Program.lagChangedKeys[idx]);
            }

            internal static readonly Program.LagKey3Changed<T1, T2> Instance = new Program.LagKey3Changed<T1, T2>();
        }

        /// <summary>
        /// Tells the view whether the third lag key sorts ascending.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey3IsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                return sortKeys.lagChangedLevel3.Item2.Equals(global::Da.Shared.RevisionKeyDirection.Ascending, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly Program.LagKey3IsAscending<T1, T2> Instance = new Program.LagKey3IsAscending<T1, T2>();
        }

        /// <summary>
        /// Turns the third lag direction toggle into a message; the number 3 separates it from the
        /// other two lag direction messages.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LagKey3DirectionChanged<T1, T2> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LagKey3DirectionChanged()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 3, isAsc ? global::Da.Shared.RevisionKeyDirection.Ascending : global::Da.Shared.RevisionKeyDirection.Descending);
            }

            internal static readonly Program.LagKey3DirectionChanged<T1, T2> Instance = new Program.LagKey3DirectionChanged<T1, T2>();
        }

        /// <summary>
        /// Timeline binding that receives a Model and DatasetModel pair, reads only the dataset,
        /// and passes its timeline's renderedInstant through unchanged.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GetRenderedInstant : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, DateTime>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal GetRenderedInstant()
            {
            }

            public override DateTime Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                Annotations.DatasetModel dataset = tupledArg.Item2;
                return dataset.timeline.renderedInstant;
            }

            /// <summary>
            /// Field-free like the sort-key functions, so one shared instance serves every call.
            /// </summary>
            internal static readonly Program.GetRenderedInstant Instance = new Program.GetRenderedInstant();
        }

        /// <summary>
        /// Returns the dataset timeline's renderedTargetFinish as stored; the Model in Item1 is
        /// never read.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GetRenderedTargetFinish : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, DateTime>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal GetRenderedTargetFinish()
            {
            }

            public override DateTime Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                Annotations.DatasetModel dataset = tupledArg.Item2;
                return dataset.timeline.renderedTargetFinish;
            }

            internal static readonly Program.GetRenderedTargetFinish Instance = new Program.GetRenderedTargetFinish();
        }

        /// <summary>
        /// Turns the partitioned timeline's maxPushPullSize into a scale factor equal to its
        /// reciprocal, for the view to multiply sizes by.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PushPullScale : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, double>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PushPullScale()
            {
            }

            public override double Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                Annotations.DatasetModel dataset = tupledArg.Item2;
                // A zero size would make the reciprocal positive infinity, so zero yields a
                // neutral factor of 1.0 instead.
                if (dataset.partitioned.timeline.maxPushPullSize == 0)
                {
                    return 1.0;
                }
                // Example: a maxPushPullSize of 4 gives 0.25, so a push or pull of size 4 scales
                // to 1.0.
                return 1.0 / dataset.partitioned.timeline.maxPushPullSize;
            }

            internal static readonly Program.PushPullScale Instance = new Program.PushPullScale();
        }

        /// <summary>
        /// Supplies the fixed partition-scheme choices, returning the static partitionSchemes array
        /// itself regardless of the dataset.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PartitionSchemeOptions : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, global::Da.Shared.TimelinePartitionScheme[]>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PartitionSchemeOptions()
            {
            }

            public override global::Da.Shared.TimelinePartitionScheme[] Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                return Program.partitionSchemes;
            }

            internal static readonly Program.PartitionSchemeOptions Instance = new Program.PartitionSchemeOptions();
        }

        /// <summary>
        /// Predicate closed over one dataset that is true for a scheme structurally equal to the
        /// dataset's current partitioned timeline scheme. It has no shared Instance because each
        /// search captures its own dataset.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PartitionSchemeMatches : FSharpFunc<global::Da.Shared.TimelinePartitionScheme, bool>
        {
            /// <summary>
            /// Set once in the constructor and read on every Invoke.
            /// </summary>
            public Annotations.DatasetModel dataset;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PartitionSchemeMatches(Annotations.DatasetModel dataset)
            {
                this.dataset = dataset;
            }

            public override bool Invoke(global::Da.Shared.TimelinePartitionScheme scheme)
            {
                return scheme.Equals(dataset.partitioned.timeline.partitionScheme, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [global::System.Serializable]
        internal sealed partial class SelectedPartitionSchemeIndex : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SelectedPartitionSchemeIndex()
            {
            }

            /// <summary>
            /// Gives the view the position of the current partition scheme within partitionSchemes,
            /// the array PartitionSchemeOptions returns, so the position lines up with the listed
            /// choices.
            /// </summary>
            public override int Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
            {
                // A new predicate per call sees the dataset passed in now. The first match is
                // returned, and KeyNotFoundException is thrown instead of -1 when the current
                // scheme is not in the array.
                return global::Microsoft.FSharp.Collections.ArrayModule.FindIndex(new Program.PartitionSchemeMatches(tupledArg.Item2), Program.partitionSchemes);
            }

            internal static readonly Program.SelectedPartitionSchemeIndex Instance = new Program.SelectedPartitionSchemeIndex();
        }
    }
}
