/*
 * Converts between the revision sort settings stored in the model and the plain values that a
 * selection list and a direction toggle bind to, for the constraint-changed, actual-start,
 * actual-finish and forecast-duration change reports. On the read side, each getter takes a pair
 * whose second item holds the RevisionSortKeys. It picks one report's sort level, a (key,
 * direction) pair, and turns the key into a position in a key array or the direction into a bool.
 * On the write side, each selected handler ignores the model and builds a Msg carrying the event
 * kind, the level number 1 or 2, and either the key at the chosen position or the direction
 * rebuilt from the bool. TParent and TItem are never inspected, so the same methods serve any
 * parent and item types.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Da.Shared;

#nullable enable

namespace Da {
    public static partial class Program {
        /// <summary>
        /// Compares with Equals, so any direction other than Ascending, not only Descending, reads
        /// as false.
        /// </summary>
        static bool IsAscending (RevisionKeyDirection direction) =>
            direction.Equals (RevisionKeyDirection.Ascending);

        /// <summary>
        /// Inverse of IsAscending for the two known directions: true gives Ascending and false
        /// gives Descending, so reading and then writing a direction leaves it unchanged.
        /// </summary>
        static RevisionKeyDirection ToDirection (bool isAsc) =>
            isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;

        /// <summary>
        /// Returns the position of the first key equal to the selected one, so a duplicate in the
        /// array always resolves to its earlier slot. Array.findIndex throws when nothing matches,
        /// so the stored key must be one of the array's entries.
        /// </summary>
        static int IndexOfKey (RevisionKey[] keys, RevisionKey selected) =>
            ArrayModule.FindIndex<RevisionKey> (FuncConvert.FromFunc<RevisionKey, bool> (key => key.Equals (selected)), keys);

        // Constraint changed, first sort level
        internal static Msg ConstraintChanged1KeySelected<TParent, TItem> (int idx, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKey (SyntheticEventKind.ConstraintChangedKind, 1, activityBeforeAfterFloatKeys[idx]);

        /// <summary>
        /// Item2 of the model is the sort-key record, and Item2 of each level pair is its
        /// direction.
        /// </summary>
        internal static bool ConstraintChanged1IsAscending<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IsAscending (model.Item2.constraintChangedLevel1.Item2);

        /// <summary>
        /// The model is ignored; the update step owns the change, and this handler only names the
        /// report kind, level 1 and the new direction.
        /// </summary>
        internal static Msg ConstraintChanged1DirectionSelected<TParent, TItem> (bool isAsc, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKeyDirection (SyntheticEventKind.ConstraintChangedKind, 1, ToDirection (isAsc));

        // Constraint changed, second sort level
        internal static int ConstraintChanged2KeyIndex<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IndexOfKey (activityBeforeAfterFloatKeys, model.Item2.constraintChangedLevel2.Item1);

        /// <summary>
        /// The index comes from the selection list and is used directly into
        /// activityBeforeAfterFloatKeys. The list must therefore offer entries in that array's
        /// order, and an index outside it throws.
        /// </summary>
        internal static Msg ConstraintChanged2KeySelected<TParent, TItem> (int idx, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKey (SyntheticEventKind.ConstraintChangedKind, 2, activityBeforeAfterFloatKeys[idx]);

        /// <summary>
        /// Reads the direction of level 2, independent of level 1's direction.
        /// </summary>
        internal static bool ConstraintChanged2IsAscending<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IsAscending (model.Item2.constraintChangedLevel2.Item2);

        /// <summary>
        /// Same message shape as level 1, with level number 2.
        /// </summary>
        internal static Msg ConstraintChanged2DirectionSelected<TParent, TItem> (bool isAsc, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKeyDirection (SyntheticEventKind.ConstraintChangedKind, 2, ToDirection (isAsc));

        /// <summary>
        /// Returns the same label array as the other activity-based reports, so its positions line
        /// up with activityBeforeAfterFloatKeys used by the index getters below.
        /// </summary>
        internal static string[] ActualStartImproperlyChangedKeyLabels<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            activityBeforeAfterFloatLabels;

        // Actual start improperly changed, first sort level
        internal static int ActualStartImproperlyChanged1KeyIndex<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IndexOfKey (activityBeforeAfterFloatKeys, model.Item2.actualStartImproperlyChangedLevel1.Item1);

        /// <summary>
        /// Example: idx 0 sends activityBeforeAfterFloatKeys[0] as the level 1 key for the
        /// actual-start report.
        /// </summary>
        internal static Msg ActualStartImproperlyChanged1KeySelected<TParent, TItem> (int idx, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKey (SyntheticEventKind.ActualStartImproperlyChangedKind, 1, activityBeforeAfterFloatKeys[idx]);

        /// <summary>
        /// Item2 of the level pair is the direction; Item1, used by the index getter above, is the
        /// key.
        /// </summary>
        internal static bool ActualStartImproperlyChanged1IsAscending<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IsAscending (model.Item2.actualStartImproperlyChangedLevel1.Item2);

        /// <summary>
        /// Passing false produces Descending for level 1 of this report.
        /// </summary>
        internal static Msg ActualStartImproperlyChanged1DirectionSelected<TParent, TItem> (bool isAsc, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKeyDirection (SyntheticEventKind.ActualStartImproperlyChangedKind, 1, ToDirection (isAsc));

        // Actual start improperly changed, second sort level
        internal static int ActualStartImproperlyChanged2KeyIndex<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IndexOfKey (activityBeforeAfterFloatKeys, model.Item2.actualStartImproperlyChangedLevel2.Item1);

        /// <summary>
        /// Same lookup as level 1, but the message carries level number 2, so only the second sort
        /// level changes.
        /// </summary>
        internal static Msg ActualStartImproperlyChanged2KeySelected<TParent, TItem> (int idx, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKey (SyntheticEventKind.ActualStartImproperlyChangedKind, 2, activityBeforeAfterFloatKeys[idx]);

        /// <summary>
        /// Reads the level 2 direction of the actual-start report.
        /// </summary>
        internal static bool ActualStartImproperlyChanged2IsAscending<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IsAscending (model.Item2.actualStartImproperlyChangedLevel2.Item2);

        /// <summary>
        /// Rebuilds the level 2 direction from the toggle's bool.
        /// </summary>
        internal static Msg ActualStartImproperlyChanged2DirectionSelected<TParent, TItem> (bool isAsc, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKeyDirection (SyntheticEventKind.ActualStartImproperlyChangedKind, 2, ToDirection (isAsc));

        /// <summary>
        /// Shares activityBeforeAfterFloatLabels with the constraint and actual-start reports, so
        /// the same positions mean the same fields.
        /// </summary>
        internal static string[] ActualFinishImproperlyChangedKeyLabels<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            activityBeforeAfterFloatLabels;

        // Actual finish improperly changed, first sort level
        internal static int ActualFinishImproperlyChanged1KeyIndex<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IndexOfKey (activityBeforeAfterFloatKeys, model.Item2.actualFinishImproperlyChangedLevel1.Item1);

        /// <summary>
        /// The key is taken by position from activityBeforeAfterFloatKeys, the array the index
        /// getter searches, so reading and then writing a key round-trips.
        /// </summary>
        internal static Msg ActualFinishImproperlyChanged1KeySelected<TParent, TItem> (int idx, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKey (SyntheticEventKind.ActualFinishImproperlyChangedKind, 1, activityBeforeAfterFloatKeys[idx]);

        /// <summary>
        /// Any non-Ascending stored value shows as a descending toggle.
        /// </summary>
        internal static bool ActualFinishImproperlyChanged1IsAscending<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IsAscending (model.Item2.actualFinishImproperlyChangedLevel1.Item2);

        /// <summary>
        /// Sends level 1 together with the actual-finish event kind.
        /// </summary>
        internal static Msg ActualFinishImproperlyChanged1DirectionSelected<TParent, TItem> (bool isAsc, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKeyDirection (SyntheticEventKind.ActualFinishImproperlyChangedKind, 1, ToDirection (isAsc));

        // Actual finish improperly changed, second sort level
        internal static int ActualFinishImproperlyChanged2KeyIndex<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IndexOfKey (activityBeforeAfterFloatKeys, model.Item2.actualFinishImproperlyChangedLevel2.Item1);

        /// <summary>
        /// An index outside activityBeforeAfterFloatKeys throws before any message is built.
        /// </summary>
        internal static Msg ActualFinishImproperlyChanged2KeySelected<TParent, TItem> (int idx, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKey (SyntheticEventKind.ActualFinishImproperlyChangedKind, 2, activityBeforeAfterFloatKeys[idx]);

        /// <summary>
        /// Reads level 2 of the actual-finish report.
        /// </summary>
        internal static bool ActualFinishImproperlyChanged2IsAscending<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IsAscending (model.Item2.actualFinishImproperlyChangedLevel2.Item2);

        /// <summary>
        /// Level 2 direction message for the actual-finish report.
        /// </summary>
        internal static Msg ActualFinishImproperlyChanged2DirectionSelected<TParent, TItem> (bool isAsc, Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            Msg.NewChangeRevisionSortKeyDirection (SyntheticEventKind.ActualFinishImproperlyChangedKind, 2, ToDirection (isAsc));

        // Forecast duration changed, first sort level
        internal static string[] ForecastDurationChangedKeyLabels<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> _) =>
            forecastDurationChangedKeyLabels;

        /// <summary>
        /// Searches forecastDurationChangedKeys rather than the activity array, so this report's
        /// stored key must come from its own key set, which matches forecastDurationChangedKeyLabels
        /// above.
        /// </summary>
        internal static int ForecastDurationChanged1KeyIndex<TParent, TItem> (Tuple<Tuple<TParent, TItem>, TimelineModule.RevisionSortKeys> model) =>
            IndexOfKey (forecastDurationChangedKeys, model.Item2.forecastDurationChangedLevel1.Item1);
    }
}
