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
    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg11)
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
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      // Item2 of each sort-key pair is its direction; Item1 is the RevisionKey.
      RevisionKeyDirection direction = item2.ckx.Item2;
      // True only for Ascending, so any other RevisionKeyDirection value shows as not ascending.
      return direction.Equals((object)RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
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
    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg13)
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
    public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg14)
    {
      return Program.calendarDefinitionRevisedKeyLabels;
    }

    internal static readonly Program.CalendarDefinitionKeyLabels<TFirst, TSecond> Instance = new Program.CalendarDefinitionKeyLabels<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate closed over one RevisionSortKeys snapshot. It is true for a key structurally equal
  /// to the calendar-definition key, whatever that key's direction. Unlike the other classes it has
  /// no shared Instance, because each search needs its own captured r.
  /// </summary>
  [Serializable]
  internal sealed class CalendarDefinitionKeyMatches : FSharpFunc<RevisionKey, bool>
  {
    /// <summary>
    /// Captured sort keys; set once in the constructor and read on every Invoke.
    /// </summary>
    public TimelineModule.RevisionSortKeys r;

    [DebuggerNonUserCodeAttribute]
    internal CalendarDefinitionKeyMatches(TimelineModule.RevisionSortKeys r)
    {
      this.r = r;
    }

    public override bool Invoke(RevisionKey key)
    {
      // Compares with F# structural equality through GenericEqualityComparer, not reference
      // identity.
      return key.Equals((object)r.cky.Item1, LanguagePrimitives.GenericEqualityComparer);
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
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      // FindIndex returns the first matching position, so a key stored twice would always report
      // its earlier copy. When nothing matches, Array.findIndex throws KeyNotFoundException
      // instead of returning -1. Example: keys [a; b; c] with current key b gives 1, and
      // CalendarDefinitionKeySelected given 1 yields b again.
      return ArrayModule.FindIndex<RevisionKey>(new Program.CalendarDefinitionKeyMatches(item2), Program.calendarDefinitionRevisedKeys);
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

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg16)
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
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      RevisionKeyDirection direction = item2.cky.Item2;
      // Same test as NetworkKeyIsAscending, applied to calendarDefinitionKey's direction.
      return direction.Equals((object)RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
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

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg18)
    {
      // Kind and number match CalendarDefinitionKeySelected. The boolean maps directly, with no
      // check against the current direction.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.CalendarEditedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.CalendarDefinitionDirectionChanged<TFirst, TSecond> Instance = new Program.CalendarDefinitionDirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Supplies the choices for the activity-before key.
  /// </summary>
  [Serializable]
  internal sealed class ActivityBeforeKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityBeforeKeyLabels()
    {
    }

    public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg19)
    {
      // The same activityBeforeAfterFloatLabels array is returned by the activity-type and
      // position label functions, so one label list serves all of them.
      return Program.activityBeforeAfterFloatLabels;
    }

    internal static readonly Program.ActivityBeforeKeyLabels<TFirst, TSecond> Instance = new Program.ActivityBeforeKeyLabels<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate over a captured snapshot that matches the key part of activityBeforeKey. The
  /// direction part plays no role in the match.
  /// </summary>
  [Serializable]
  internal sealed class ActivityBeforeKeyMatches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys r;

    [DebuggerNonUserCodeAttribute]
    internal ActivityBeforeKeyMatches(TimelineModule.RevisionSortKeys r)
    {
      this.r = r;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals((object)r.ckz.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Finds where the current activity-before key sits in activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class ActivityBeforeKeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityBeforeKeyIndex()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      // Searches the array that ActivityBeforeKeySelected indexes, so the position maps back to
      // the same key. Throws KeyNotFoundException when activityBeforeKey is not one of its
      // elements.
      return ArrayModule.FindIndex<RevisionKey>(new Program.ActivityBeforeKeyMatches(item2), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.ActivityBeforeKeyIndex<TFirst, TSecond> Instance = new Program.ActivityBeforeKeyIndex<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position to a change of the activity-before key.
  /// </summary>
  [Serializable]
  internal sealed class ActivityBeforeKeySelected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityBeforeKeySelected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg21)
    {
      // CalendarReassignedKind with 1. ActivityAfterKeySelected sends the same kind with 2, so
      // only the number tells the before and after messages apart.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.CalendarReassignedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
    }

    internal static readonly Program.ActivityBeforeKeySelected<TFirst, TSecond> Instance = new Program.ActivityBeforeKeySelected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the activity-before key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class ActivityBeforeKeyIsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityBeforeKeyIsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      RevisionKeyDirection direction = item2.ckz.Item2;
      // Reads activityBeforeKey's direction; activityAfterKey is untouched even though both share
      // one key array.
      return direction.Equals((object)RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.ActivityBeforeKeyIsAscending<TFirst, TSecond> Instance = new Program.ActivityBeforeKeyIsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the activity-before direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class ActivityBeforeDirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityBeforeDirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg23)
    {
      // Uses the same CalendarReassignedKind and 1 as the selection message for this key.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.CalendarReassignedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.ActivityBeforeDirectionChanged<TFirst, TSecond> Instance = new Program.ActivityBeforeDirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate that matches the key part of the captured activityAfterKey.
  /// </summary>
  [Serializable]
  internal sealed class ActivityAfterKeyMatches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys r;

    [DebuggerNonUserCodeAttribute]
    internal ActivityAfterKeyMatches(TimelineModule.RevisionSortKeys r)
    {
      this.r = r;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals((object)r.cla.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Position of the current activity-after key within activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class ActivityAfterKeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityAfterKeyIndex()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      // Searches the same array as the before-key index. Before and after can therefore report the
      // same position when they hold the same key, and each reports independently.
      return ArrayModule.FindIndex<RevisionKey>(new Program.ActivityAfterKeyMatches(item2), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.ActivityAfterKeyIndex<TFirst, TSecond> Instance = new Program.ActivityAfterKeyIndex<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position to a change of the activity-after key.
  /// </summary>
  [Serializable]
  internal sealed class ActivityAfterKeySelected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityAfterKeySelected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg25)
    {
      // CalendarReassignedKind with 2, the pair ActivityAfterDirectionChanged also sends. An idx
      // outside the shared array throws.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.CalendarReassignedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
    }

    internal static readonly Program.ActivityAfterKeySelected<TFirst, TSecond> Instance = new Program.ActivityAfterKeySelected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the activity-after key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class ActivityAfterKeyIsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityAfterKeyIsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      RevisionKeyDirection direction = item2.cla.Item2;
      // True only when activityAfterKey's direction equals Ascending.
      return direction.Equals((object)RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.ActivityAfterKeyIsAscending<TFirst, TSecond> Instance = new Program.ActivityAfterKeyIsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the activity-after direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class ActivityAfterDirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityAfterDirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg27)
    {
      // The number 2 separates this message from the activity-before direction message, which
      // shares its kind.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.CalendarReassignedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.ActivityAfterDirectionChanged<TFirst, TSecond> Instance = new Program.ActivityAfterDirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Supplies the choices for the activity-type key.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKeyLabels()
    {
    }

    public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg28)
    {
      // The shared activityBeforeAfterFloatLabels instance, not a copy.
      return Program.activityBeforeAfterFloatLabels;
    }

    internal static readonly Program.ActivityTypeKeyLabels<TFirst, TSecond> Instance = new Program.ActivityTypeKeyLabels<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate that matches the key part of the captured activityTypeKey.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKeyMatches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys r;

    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKeyMatches(TimelineModule.RevisionSortKeys r)
    {
      this.r = r;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals((object)r.clb.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Position of the current activity-type key within the shared activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKeyIndex()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      // Throws KeyNotFoundException if activityTypeKey is not in the array. Otherwise returns its
      // first position, which ActivityTypeKeySelected maps back.
      return ArrayModule.FindIndex<RevisionKey>(new Program.ActivityTypeKeyMatches(item2), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.ActivityTypeKeyIndex<TFirst, TSecond> Instance = new Program.ActivityTypeKeyIndex<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position to a change of the activity-type key.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKeySelected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKeySelected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg30)
    {
      // ActivityTypeChangedKind with 1. ActivityActualKeySelected sends the same kind with 2, so
      // only the number separates the two.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityTypeChangedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
    }

    internal static readonly Program.ActivityTypeKeySelected<TFirst, TSecond> Instance = new Program.ActivityTypeKeySelected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the activity-type key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeKeyIsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeKeyIsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      RevisionKeyDirection direction = item2.clb.Item2;
      // Reads activityTypeKey's direction and compares it structurally with Ascending.
      return direction.Equals((object)RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.ActivityTypeKeyIsAscending<TFirst, TSecond> Instance = new Program.ActivityTypeKeyIsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the activity-type direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class ActivityTypeDirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityTypeDirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg32)
    {
      // Same kind and number as ActivityTypeKeySelected.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityTypeChangedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.ActivityTypeDirectionChanged<TFirst, TSecond> Instance = new Program.ActivityTypeDirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate that matches the key part of the captured activityActualKey.
  /// </summary>
  [Serializable]
  internal sealed class ActivityActualKeyMatches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys r;

    [DebuggerNonUserCodeAttribute]
    internal ActivityActualKeyMatches(TimelineModule.RevisionSortKeys r)
    {
      this.r = r;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals((object)r.clc.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Position of the current activity-actual key within activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class ActivityActualKeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityActualKeyIndex()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      // Throws when activityActualKey is absent from the array. With keys [a; b; c] and current
      // key c it returns 2.
      return ArrayModule.FindIndex<RevisionKey>(new Program.ActivityActualKeyMatches(item2), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.ActivityActualKeyIndex<TFirst, TSecond> Instance = new Program.ActivityActualKeyIndex<TFirst, TSecond>();
  }

  /// <summary>
  /// Maps a picked position to a change of the activity-actual key.
  /// </summary>
  [Serializable]
  internal sealed class ActivityActualKeySelected<TFirst, TSecond> : FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityActualKeySelected()
    {
    }

    public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg34)
    {
      // ActivityTypeChangedKind with 2, matching ActivityActualDirectionChanged. For the [a; b; c]
      // example, idx 2 yields c.
      return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityTypeChangedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
    }

    internal static readonly Program.ActivityActualKeySelected<TFirst, TSecond> Instance = new Program.ActivityActualKeySelected<TFirst, TSecond>();
  }

  /// <summary>
  /// Tells the view whether the activity-actual key sorts ascending.
  /// </summary>
  [Serializable]
  internal sealed class ActivityActualKeyIsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityActualKeyIsAscending()
    {
    }

    public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      RevisionKeyDirection direction = item2.clc.Item2;
      // False for Descending and for any other non-Ascending direction.
      return direction.Equals((object)RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
    }

    internal static readonly Program.ActivityActualKeyIsAscending<TFirst, TSecond> Instance = new Program.ActivityActualKeyIsAscending<TFirst, TSecond>();
  }

  /// <summary>
  /// Turns the activity-actual direction toggle into a message.
  /// </summary>
  [Serializable]
  internal sealed class ActivityActualDirectionChanged<TFirst, TSecond> : FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
  {
    [DebuggerNonUserCodeAttribute]
    internal ActivityActualDirectionChanged()
    {
    }

    public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg36)
    {
      // The number 2 keeps this apart from the activity-type direction message, which shares
      // ActivityTypeChangedKind.
      return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityTypeChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
    }

    internal static readonly Program.ActivityActualDirectionChanged<TFirst, TSecond> Instance = new Program.ActivityActualDirectionChanged<TFirst, TSecond>();
  }

  /// <summary>
  /// Supplies the choices for the position key.
  /// </summary>
  [Serializable]
  internal sealed class PositionKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
  {
    [DebuggerNonUserCodeAttribute]
    internal PositionKeyLabels()
    {
    }

    public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg37)
    {
      // Returns the same shared label array used for the activity keys, independent of the model.
      return Program.activityBeforeAfterFloatLabels;
    }

    internal static readonly Program.PositionKeyLabels<TFirst, TSecond> Instance = new Program.PositionKeyLabels<TFirst, TSecond>();
  }

  /// <summary>
  /// Predicate that matches the key part of the captured positionKey.
  /// </summary>
  [Serializable]
  internal sealed class PositionKeyMatches : FSharpFunc<RevisionKey, bool>
  {
    public TimelineModule.RevisionSortKeys r;

    [DebuggerNonUserCodeAttribute]
    internal PositionKeyMatches(TimelineModule.RevisionSortKeys r)
    {
      this.r = r;
    }

    public override bool Invoke(RevisionKey key)
    {
      return key.Equals((object)r.cld.Item1, LanguagePrimitives.GenericEqualityComparer);
    }
  }

  /// <summary>
  /// Position of the current position key within activityBeforeAfterFloatKeys.
  /// </summary>
  [Serializable]
  internal sealed class PositionKeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
  {
    [DebuggerNonUserCodeAttribute]
    internal PositionKeyIndex()
    {
    }

    public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
    {
      TimelineModule.RevisionSortKeys item2 = tupledArg.Item2;
      // Follows the other index functions. It returns the first structural match and throws
      // KeyNotFoundException when positionKey's key is not in the shared array.
      return ArrayModule.FindIndex<RevisionKey>(new Program.PositionKeyMatches(item2), Program.activityBeforeAfterFloatKeys);
    }

    internal static readonly Program.PositionKeyIndex<TFirst, TSecond> Instance = new Program.PositionKeyIndex<TFirst, TSecond>();
  }
}
