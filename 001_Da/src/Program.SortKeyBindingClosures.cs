/*
 * Supplies the Elmish.WPF binding functions for the revision sort-key panel as F# function
 * objects. For each sort key, they read the current RevisionSortKeys from the model tuple and turn
 * it into a list position or an ascending flag for the view. In the other direction, they turn a
 * picked position or a toggled flag back into a Msg. Every function ignores the first element of
 * the model tuple and works only on Item2. Each index function searches a static key array, and
 * the matching selection function indexes that same array, so a position round-trips to the same
 * key. Selection and direction messages for one key always carry the same event kind and number.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.OptimizedClosures;
using Da.Shared;

namespace Da;

public static partial class Program
{
  internal sealed partial class NetworkKeySelected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    /// <summary>
    /// Maps a list position back to a key by indexing networkRevisedKeys directly. An idx outside
    /// 0..Length-1, including a negative one, throws IndexOutOfRangeException and produces no
    /// message. The model argument is never read. StructureChangedKind with 3 is the same pair
    /// NetworkDirectionChanged sends.
    /// </summary>
    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.StructureChangedKind, 3, Program.networkRevisedKeys[idx]);
    }

    /// <summary>
    /// The class holds no fields, so this one instance per closed TFirst/TSecond pair serves every
    /// call.
    /// </summary>
    internal static readonly Program.NetworkKeySelected<TFirst, TSecond> Instance = new Program.NetworkKeySelected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the network key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class NetworkKeyIsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCode]
    internal NetworkKeyIsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      // Item2 of each sort-key pair is its direction; Item1 is the RevisionKey.
      RevisionKeyDirection direction = sortKeys.structureChangedLevel3.Item2;
      // True only for Ascending, so any other RevisionKeyDirection value shows as not ascending.
      return direction.Equals(RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.NetworkKeyIsAscending<TFirst, TSecond> Instance = new Program.NetworkKeyIsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the view's direction toggle for the network key into a message.
  /// </summary>
  [Serializable]
  internal sealed class NetworkDirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal NetworkDirectionChanged()
    {
    }

    /// <summary>
    /// The current model is not consulted, so a message is produced even when the requested
    /// direction already matches the stored one.
    /// </summary>
    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // True becomes Ascending and false becomes Descending; no other direction can come from this
      // toggle.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.StructureChangedKind, 3, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.NetworkDirectionChanged<TFirst, TSecond> Instance = new Program.NetworkDirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Supplies the fixed list of choices for the calendar-definition key.
  /// </summary>
  [Serializable]
  internal sealed class CalendarDefinitionKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarDefinitionKeyLabels()
    {
    }

    /// <summary>
    /// Returns the static calendarDefinitionRevisedKeyLabels array itself, whatever the model
    /// holds. Every call yields the same instance, and any change to its elements shows wherever it
    /// is bound.
    /// </summary>
    public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      return Program.calendarDefinitionRevisedKeyLabels;
    }

    internal static readonly Program.CalendarDefinitionKeyLabels<TFirst, TSecond> Instance = new Program.CalendarDefinitionKeyLabels<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate closed over one RevisionSortKeys snapshot. It is true for a key structurally equal
  /// to the calendar-definition key, whatever that key's direction. Unlike the other classes it has
  /// no shared Instance, because each search needs its own captured sortKeys.
  /// </summary>
  [Serializable]
  internal sealed class CalendarDefinitionKeyMatches : FSharpFunc<RevisionKey, bool>
  {
    /// <summary>
    /// Captured sort keys; set once in the constructor and read on every Invoke.
    /// </summary>
    public TimelineModule.RevisionSortKeys sortKeys;

    [DebuggerNonUserCodeAttribute]
    internal CalendarDefinitionKeyMatches(TimelineModule.RevisionSortKeys sortKeys)
    {
      this.sortKeys = sortKeys;
    }

    public override bool Invoke(RevisionKey key)
    {
      // Compares with F# structural equality through GenericEqualityComparer, not reference
      // identity.
      return key.Equals(sortKeys.calendarEditedLevel1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Gives the view the position of the current calendar-definition key within
  /// calendarDefinitionRevisedKeys.
  /// </summary>
  [Serializable]
  internal sealed class CalendarDefinitionKeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarDefinitionKeyIndex()
    {
    }

    /// <summary>
    /// A new predicate is built per call, so the search always sees the sort keys passed in now.
    /// </summary>
    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      // FindIndex returns the first matching position, so a key stored twice would always report
      // its earlier copy. When nothing matches, Array.findIndex throws KeyNotFoundException
      // instead of returning -1. Example: keys [a; b; c] with current key b gives 1, and
      // CalendarDefinitionKeySelected given 1 yields b again.
      return ArrayModule.FindIndex<RevisionKey>(new Program.CalendarDefinitionKeyMatches(sortKeys), Program.calendarDefinitionRevisedKeys);
    }

    internal static readonly Program.CalendarDefinitionKeyIndex<TFirst, TSecond> Instance = new Program.CalendarDefinitionKeyIndex<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position in the calendar-definition list to a sort-key change message.
  /// </summary>
  [Serializable]
  internal sealed class CalendarDefinitionKeySelected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarDefinitionKeySelected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // CalendarEditedKind with 1 is the same pair CalendarDefinitionDirectionChanged sends. idx
      // indexes the array that CalendarDefinitionKeyIndex searches, and throws when it is out of
      // range.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.CalendarEditedKind, 1, Program.calendarDefinitionRevisedKeys[idx]);
    }

    internal static readonly Program.CalendarDefinitionKeySelected<TFirst, TSecond> Instance = new Program.CalendarDefinitionKeySelected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the calendar-definition key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class CalendarDefinitionKeyIsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarDefinitionKeyIsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      RevisionKeyDirection direction = sortKeys.calendarEditedLevel1.Item2;
      // Same test as NetworkKeyIsAscending, applied to calendarEditedLevel1's direction.
      return direction.Equals(RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.CalendarDefinitionKeyIsAscending<TFirst, TSecond> Instance = new Program.CalendarDefinitionKeyIsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the calendar-definition direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class CalendarDefinitionDirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarDefinitionDirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // Kind and number match CalendarDefinitionKeySelected. The boolean maps directly, with no
      // check against the current direction.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.CalendarEditedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.CalendarDefinitionDirectionChanged<TFirst, TSecond> Instance = new Program.CalendarDefinitionDirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Supplies the choices for the calendar-assignment keys.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKeyLabels()
    {
    }

    public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // The same activityBeforeAfterFloatLabels array is returned by the activity-type and
      // constraint label functions, so one label list serves all of them.
      return Program.activityBeforeAfterFloatLabels;
    }

    internal static readonly Program.CalendarAssignmentKeyLabels<TFirst, TSecond> Instance = new Program.CalendarAssignmentKeyLabels<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate over a captured snapshot that matches the key part of calendarReassignedLevel1. The
  /// direction part plays no role in the match.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey1Matches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys sortKeys;

    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey1Matches(TimelineModule.RevisionSortKeys sortKeys)
    {
      this.sortKeys = sortKeys;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals(sortKeys.calendarReassignedLevel1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Finds where the current first calendar-assignment key sits in activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey1Index<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey1Index()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      // Searches the array that CalendarAssignmentKey1Selected indexes, so the position maps back to
      // the same key. Throws KeyNotFoundException when calendarReassignedLevel1 is not one of its
      // elements.
      return ArrayModule.FindIndex<RevisionKey>(new Program.CalendarAssignmentKey1Matches(sortKeys), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.CalendarAssignmentKey1Index<TFirst, TSecond> Instance = new Program.CalendarAssignmentKey1Index<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position to a change of the first calendar-assignment key.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey1Selected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey1Selected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // CalendarReassignedKind with 1. CalendarAssignmentKey2Selected sends the same kind with 2, so
      // only the number tells the two calendar-assignment messages apart.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.CalendarReassignedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
    }

    internal static readonly Program.CalendarAssignmentKey1Selected<TFirst, TSecond> Instance = new Program.CalendarAssignmentKey1Selected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the first calendar-assignment key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey1IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey1IsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      RevisionKeyDirection direction = sortKeys.calendarReassignedLevel1.Item2;
      // Reads calendarReassignedLevel1's direction; calendarReassignedLevel2 is untouched even though both share
      // one key array.
      return direction.Equals(RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.CalendarAssignmentKey1IsAscending<TFirst, TSecond> Instance = new Program.CalendarAssignmentKey1IsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the first calendar-assignment direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey1DirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey1DirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // Uses the same CalendarReassignedKind and 1 as the selection message for this key.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.CalendarReassignedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.CalendarAssignmentKey1DirectionChanged<TFirst, TSecond> Instance = new Program.CalendarAssignmentKey1DirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate that matches the key part of the captured calendarReassignedLevel2.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey2Matches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys sortKeys;

    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey2Matches(TimelineModule.RevisionSortKeys sortKeys)
    {
      this.sortKeys = sortKeys;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals(sortKeys.calendarReassignedLevel2.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Position of the current second calendar-assignment key within activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey2Index<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey2Index()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      // Searches the same array as the first key's index. The two keys can therefore report the
      // same position when they hold the same key, and each reports independently.
      return ArrayModule.FindIndex<RevisionKey>(new Program.CalendarAssignmentKey2Matches(sortKeys), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.CalendarAssignmentKey2Index<TFirst, TSecond> Instance = new Program.CalendarAssignmentKey2Index<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position to a change of the second calendar-assignment key.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey2Selected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey2Selected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // CalendarReassignedKind with 2, the pair CalendarAssignmentKey2DirectionChanged also sends. An idx
      // outside the shared array throws.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.CalendarReassignedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
    }

    internal static readonly Program.CalendarAssignmentKey2Selected<TFirst, TSecond> Instance = new Program.CalendarAssignmentKey2Selected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the second calendar-assignment key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey2IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey2IsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      RevisionKeyDirection direction = sortKeys.calendarReassignedLevel2.Item2;
      // True only when calendarReassignedLevel2's direction equals Ascending.
      return direction.Equals(RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.CalendarAssignmentKey2IsAscending<TFirst, TSecond> Instance = new Program.CalendarAssignmentKey2IsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the second calendar-assignment direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class CalendarAssignmentKey2DirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal CalendarAssignmentKey2DirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // The number 2 separates this message from the first calendar-assignment direction message, which
      // shares its kind.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.CalendarReassignedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.CalendarAssignmentKey2DirectionChanged<TFirst, TSecond> Instance = new Program.CalendarAssignmentKey2DirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Supplies the choices for the activity-type keys.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKeyLabels()
    {
    }

    public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // The shared activityBeforeAfterFloatLabels instance, not a copy.
      return Program.activityBeforeAfterFloatLabels;
    }

    internal static readonly Program.ActivityTypeKeyLabels<TFirst, TSecond> Instance = new Program.ActivityTypeKeyLabels<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate that matches the key part of the captured activityTypeChangedLevel1.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey1Matches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys sortKeys;

    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey1Matches(TimelineModule.RevisionSortKeys sortKeys)
    {
      this.sortKeys = sortKeys;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals(sortKeys.activityTypeChangedLevel1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Position of the current first activity-type key within the shared activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey1Index<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey1Index()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      // Throws KeyNotFoundException if activityTypeChangedLevel1 is not in the array. Otherwise returns its
      // first position, which ActivityTypeKey1Selected maps back.
      return ArrayModule.FindIndex<RevisionKey>(new Program.ActivityTypeKey1Matches(sortKeys), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.ActivityTypeKey1Index<TFirst, TSecond> Instance = new Program.ActivityTypeKey1Index<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position to a change of the first activity-type key.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey1Selected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey1Selected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // ActivityTypeChangedKind with 1. ActivityTypeKey2Selected sends the same kind with 2, so
      // only the number separates the two.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityTypeChangedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
    }

    internal static readonly Program.ActivityTypeKey1Selected<TFirst, TSecond> Instance = new Program.ActivityTypeKey1Selected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the first activity-type key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey1IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey1IsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      RevisionKeyDirection direction = sortKeys.activityTypeChangedLevel1.Item2;
      // Reads activityTypeChangedLevel1's direction and compares it structurally with Ascending.
      return direction.Equals(RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.ActivityTypeKey1IsAscending<TFirst, TSecond> Instance = new Program.ActivityTypeKey1IsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the first activity-type direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey1DirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey1DirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // Same kind and number as ActivityTypeKey1Selected.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityTypeChangedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.ActivityTypeKey1DirectionChanged<TFirst, TSecond> Instance = new Program.ActivityTypeKey1DirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate that matches the key part of the captured activityTypeChangedLevel2.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey2Matches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys sortKeys;

    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey2Matches(TimelineModule.RevisionSortKeys sortKeys)
    {
      this.sortKeys = sortKeys;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals(sortKeys.activityTypeChangedLevel2.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Position of the current second activity-type key within activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey2Index<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey2Index()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      // Throws when activityTypeChangedLevel2 is absent from the array. With keys [a; b; c] and current
      // key c it returns 2.
      return ArrayModule.FindIndex<RevisionKey>(new Program.ActivityTypeKey2Matches(sortKeys), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.ActivityTypeKey2Index<TFirst, TSecond> Instance = new Program.ActivityTypeKey2Index<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position to a change of the second activity-type key.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey2Selected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey2Selected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // ActivityTypeChangedKind with 2, matching ActivityTypeKey2DirectionChanged. For the [a; b; c]
      // example, idx 2 yields c.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityTypeChangedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
    }

    internal static readonly Program.ActivityTypeKey2Selected<TFirst, TSecond> Instance = new Program.ActivityTypeKey2Selected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the second activity-type key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey2IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey2IsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      RevisionKeyDirection direction = sortKeys.activityTypeChangedLevel2.Item2;
      // False for Descending and for any other non-Ascending direction.
      return direction.Equals(RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.ActivityTypeKey2IsAscending<TFirst, TSecond> Instance = new Program.ActivityTypeKey2IsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the second activity-type direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKey2DirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKey2DirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // The number 2 keeps this apart from the first activity-type direction message, which shares
      // ActivityTypeChangedKind.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityTypeChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.ActivityTypeKey2DirectionChanged<TFirst, TSecond> Instance = new Program.ActivityTypeKey2DirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Supplies the choices for the constraint keys.
  /// </summary>
  [Serializable]
  internal sealed class ConstraintKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
  {
    [DebuggerNonUserCodeAttribute]
    internal ConstraintKeyLabels()
    {
    }

    public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      // Returns the same shared label array used for the activity keys, independent of the model.
      return Program.activityBeforeAfterFloatLabels;
    }

    internal static readonly Program.ConstraintKeyLabels<TFirst, TSecond> Instance = new Program.ConstraintKeyLabels<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate that matches the key part of the captured constraintChangedLevel1.
  /// </summary>
  [Serializable]
  internal sealed class ConstraintKey1Matches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys sortKeys;

    [DebuggerNonUserCodeAttribute]
    internal ConstraintKey1Matches(TimelineModule.RevisionSortKeys sortKeys)
    {
      this.sortKeys = sortKeys;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals(sortKeys.constraintChangedLevel1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Position of the current constraint key within activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class ConstraintKey1Index<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal ConstraintKey1Index()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
      // Follows the other index functions. It returns the first structural match and throws
      // KeyNotFoundException when constraintChangedLevel1's key is not in the shared array.
      return ArrayModule.FindIndex<RevisionKey>(new Program.ConstraintKey1Matches(sortKeys), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.ConstraintKey1Index<TFirst, TSecond> Instance = new Program.ConstraintKey1Index<TFirst, TSecond>();
  }
}
