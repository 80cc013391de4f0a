/*
 * Turns picks from the timeline's sort menus into update messages, and reads back the current sort
 * state for each event kind and column. Four private helpers do the work. SortKeyChosen maps a
 * menu position to a RevisionKey taken from a key array. SortDirectionChosen maps a bool to a
 * direction message, while IsAscending and IndexOfSortKey read a (key, direction) pair from the
 * model's RevisionSortKeys. Each public wrapper only fixes the event kind, the 1-based column
 * number, the key array and the RevisionSortKeys field. A column's chosen position and its
 * reported index go through the same array, so a menu position maps back to the same key.
 */
using System;
using System.Collections.Generic;
using Da.Shared;

namespace Da
{
    public static partial class Program
    {
        private static Msg SortKeyChosen(SyntheticEventKind eventKind, int column, RevisionKey[] keys, int idx)
        {
            // Indexes the array directly, so idx must lie in 0..keys.Length-1; an out-of-range idx
            // throws IndexOutOfRangeException instead of producing a message. For example, idx 2
            // on a five-key array sends keys[2] with the given event kind and column.
            return Msg.NewChangeRevisionSortKey(eventKind, column, keys[idx]);
        }

        private static Msg SortDirectionChosen(SyntheticEventKind eventKind, int column, bool isAsc)
        {
            // True maps to Ascending and false to Descending, so every call yields one of the two
            // directions.
            RevisionKeyDirection direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
            return Msg.NewChangeRevisionSortKeyDirection(eventKind, column, direction);
        }

        private static bool IsAscending(ValueTuple<RevisionKey, RevisionKeyDirection> sortKey)
        {
            // Only the direction half of the pair is read; the key half plays no part here.
            return sortKey.Item2.Equals(RevisionKeyDirection.Ascending);
        }

        private static int IndexOfSortKey(RevisionKey[] keys, ValueTuple<RevisionKey, RevisionKeyDirection> sortKey)
        {
            // This is a linear search using RevisionKey.Equals; if a key occurs twice, the first
            // position is returned.
            int index = Array.FindIndex(keys, key => key.Equals(sortKey.Item1));
            // A current key absent from the array throws KeyNotFoundException instead of returning
            // -1, so callers never receive a negative selection. The stored key must therefore
            // always be one of the array's entries.
            if (index < 0)
            {
                throw new KeyNotFoundException("The sort key is not among the available keys.");
            }
            return index;
        }

        // Forecast duration, column 1
        internal static Msg ForecastDurationKeyChosen1<TA, TB>(int idx, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Uses forecastDurationChangedKeys, the same array ForecastDurationKeyIndex1 searches,
            // so position idx here and the index reported there name the same key.
            return SortKeyChosen(SyntheticEventKind.ForecastDurationChangedKind, 1, forecastDurationChangedKeys, idx);
        }

        internal static bool IsForecastDurationAscending1<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Reads forecastDurationChangedLevel1, the same pair ForecastDurationKeyIndex1 reads, so the key
            // and the direction shown for column 1 come from one stored value.
            return IsAscending(model.Item2.forecastDurationChangedLevel1);
        }

        internal static Msg ForecastDurationDirectionChosen1<TA, TB>(bool isAsc, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return SortDirectionChosen(SyntheticEventKind.ForecastDurationChangedKind, 1, isAsc);
        }

        internal static int ForecastDurationKeyIndex1<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return IndexOfSortKey(forecastDurationChangedKeys, model.Item2.forecastDurationChangedLevel1);
        }

        // Forecast duration, column 2
        internal static Msg ForecastDurationKeyChosen2<TA, TB>(int idx, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Column 2 uses the same key array as column 1 and differs only in the column number
            // carried by the message.
            return SortKeyChosen(SyntheticEventKind.ForecastDurationChangedKind, 2, forecastDurationChangedKeys, idx);
        }

        internal static bool IsForecastDurationAscending2<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return IsAscending(model.Item2.forecastDurationChangedLevel2);
        }

        internal static Msg ForecastDurationDirectionChosen2<TA, TB>(bool isAsc, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return SortDirectionChosen(SyntheticEventKind.ForecastDurationChangedKind, 2, isAsc);
        }

        internal static int ForecastDurationKeyIndex2<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Reads forecastDurationChangedLevel2, keeping column 2's reported index separate from column 1's
            // even though both search the same array.
            return IndexOfSortKey(forecastDurationChangedKeys, model.Item2.forecastDurationChangedLevel2);
        }

        // Forecast duration, column 3
        internal static Msg ForecastDurationKeyChosen3<TA, TB>(int idx, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return SortKeyChosen(SyntheticEventKind.ForecastDurationChangedKind, 3, forecastDurationChangedKeys, idx);
        }

        internal static bool IsForecastDurationAscending3<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return IsAscending(model.Item2.forecastDurationChangedLevel3);
        }

        internal static Msg ForecastDurationDirectionChosen3<TA, TB>(bool isAsc, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // The message carries column 3; the direction is built the same way as for the other
            // columns.
            return SortDirectionChosen(SyntheticEventKind.ForecastDurationChangedKind, 3, isAsc);
        }

        // Suspend / resume
        internal static string[] SuspendResumeLabels<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Returns the same array that ActivityWbsNodeLabels returns, and this event kind's
            // index and choice methods use activityBeforeAfterFloatKeys.
            return activityBeforeAfterFloatLabels;
        }

        internal static int SuspendResumeKeyIndex1<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Throws KeyNotFoundException if suspendResumeChangedLevel1 holds a key outside
            // activityBeforeAfterFloatKeys.
            return IndexOfSortKey(activityBeforeAfterFloatKeys, model.Item2.suspendResumeChangedLevel1);
        }

        internal static Msg SuspendResumeKeyChosen1<TA, TB>(int idx, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // The event kind is SuspendResumeChangedKind, while the key comes from
            // activityBeforeAfterFloatKeys.
            return SortKeyChosen(SyntheticEventKind.SuspendResumeChangedKind, 1, activityBeforeAfterFloatKeys, idx);
        }

        internal static bool IsSuspendResumeAscending1<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return IsAscending(model.Item2.suspendResumeChangedLevel1);
        }

        internal static Msg SuspendResumeDirectionChosen1<TA, TB>(bool isAsc, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return SortDirectionChosen(SyntheticEventKind.SuspendResumeChangedKind, 1, isAsc);
        }

        internal static int SuspendResumeKeyIndex2<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Reads suspendResumeChangedLevel2, so column 2 reports its own position independently of column
            // 1.
            return IndexOfSortKey(activityBeforeAfterFloatKeys, model.Item2.suspendResumeChangedLevel2);
        }

        internal static Msg SuspendResumeKeyChosen2<TA, TB>(int idx, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return SortKeyChosen(SyntheticEventKind.SuspendResumeChangedKind, 2, activityBeforeAfterFloatKeys, idx);
        }

        internal static bool IsSuspendResumeAscending2<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return IsAscending(model.Item2.suspendResumeChangedLevel2);
        }

        internal static Msg SuspendResumeDirectionChosen2<TA, TB>(bool isAsc, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return SortDirectionChosen(SyntheticEventKind.SuspendResumeChangedKind, 2, isAsc);
        }

        // Activity WBS node
        internal static string[] ActivityWbsNodeLabels<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Shares its label array with SuspendResumeLabels.
            return activityBeforeAfterFloatLabels;
        }

        internal static int ActivityWbsNodeKeyIndex1<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Searches the same activityBeforeAfterFloatKeys array that ActivityWbsNodeKeyChosen1
            // indexes, so the reported position and a chosen position agree.
            return IndexOfSortKey(activityBeforeAfterFloatKeys, model.Item2.activityWbsNodeChangedLevel1);
        }

        internal static Msg ActivityWbsNodeKeyChosen1<TA, TB>(int idx, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return SortKeyChosen(SyntheticEventKind.ActivityWbsNodeChangedKind, 1, activityBeforeAfterFloatKeys, idx);
        }

        internal static bool IsActivityWbsNodeAscending1<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return IsAscending(model.Item2.activityWbsNodeChangedLevel1);
        }

        internal static Msg ActivityWbsNodeDirectionChosen1<TA, TB>(bool isAsc, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            return SortDirectionChosen(SyntheticEventKind.ActivityWbsNodeChangedKind, 1, isAsc);
        }

        internal static int ActivityWbsNodeKeyIndex2<TA, TB>(Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // Reads activityWbsNodeChangedLevel2; a key outside activityBeforeAfterFloatKeys throws
            // KeyNotFoundException.
            return IndexOfSortKey(activityBeforeAfterFloatKeys, model.Item2.activityWbsNodeChangedLevel2);
        }

        internal static Msg ActivityWbsNodeKeyChosen2<TA, TB>(int idx, Tuple<Tuple<TA, TB>, TimelineModule.RevisionSortKeys> model)
        {
            // The message carries ActivityWbsNodeChangedKind and column 2, with the key at
            // position idx in activityBeforeAfterFloatKeys.
            return SortKeyChosen(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, activityBeforeAfterFloatKeys, idx);
        }
    }
}
