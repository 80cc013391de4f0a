using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Drarotro.Scheduling;
using UtilFs;
using UtilFs.Collections;

namespace Drarotro.Xer {
  internal static class XerParser {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly DateTime oleBaseDate = new DateTime(1899, 12, 30);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static int counter;
  }
}

namespace Drarotro {

[CompilationMapping(SourceConstructFlags.Module)]
public static class Helpers {
  [CompilationArgumentCounts(new int[] { 1, 1 })]
  public static Span<RelationshipInputs> getActivityPredecessorRelationships<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule,
    ActivityInputs activity) {
    // The returned span aliases the schedule's predecessor array, so writes through it change the
    // schedule itself.
    TypedIndexArray<RelationshipInputs> relationships = schedule.predecessorRelationships;
    // Predecessors are stored contiguously from index numericPayloadX3 >> 3; a negative start means the
    // activity has none and yields an empty span.
    bool runEnded = (activity.numericPayloadX3 >> 3) < 0;
    int runLength = 0;
    int index;
    // The loop counts entries up to and including the first one whose bit 27 is set. Each run must
    // end with such an entry inside the array.
    for (index = activity.numericPayloadX3 >> 3; !runEnded; ++index) {
      ++runLength;
      RelationshipInputs relationship = relationships.rawArrayUnsafe[index];
      runEnded = (relationship.numericPayloadX1 & 134217728) != 0;
    }

    // index has moved one past the last entry, so index - runLength is the first. Example: start 5 with the
    // flag on index 7 gives runLength 3, index 8, span [5..7].
    return runLength != 0 ? new Span<RelationshipInputs>(relationships.rawArrayUnsafe, index - runLength, runLength) : Span<RelationshipInputs>.Empty;
  }

  [CompilationArgumentCounts(new int[] { 1, 1 })]
  public static Span<RelationshipInputs> getActivitySuccessorRelationships<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule,
    ActivityInputs activity) {
    // Unlike the predecessor path, this indexes the plain array, so the span and the refs taken
    // from it alias schedule.successorRelationships.
    RelationshipInputs[] relationships = schedule.successorRelationships;
    int runLength = 0;
    // The successor run starts at firstSuccessorRelationship and ends at the entry with bit 27 set, the
    // same layout as predecessors.
    bool runEnded = activity.firstSuccessorRelationship < 0;
    int index;
    for (index = activity.firstSuccessorRelationship; !runEnded; ++index) {
      ++runLength;
      ref RelationshipInputs relationship = ref relationships[index];
      runEnded = (relationship.numericPayloadX1 & 134217728) != 0;
    }

    // As with predecessors, index ends one past the flagged entry, so index - runLength is the
    // run's first entry.
    return runLength != 0 ? new Span<RelationshipInputs>(relationships, index - runLength, runLength) : Span<RelationshipInputs>.Empty;
  }

  /// <summary>
  /// Returns a ref into the schedule's predecessor array, so a caller can update the matching
  /// relationship in place.
  /// </summary>
  [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
  public static ref RelationshipInputs getPredecessorRelationshipWithId<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule,
    ActivityInputs activity, int relId) {
    Span<RelationshipInputs> relationshipsInputs =
      getActivityPredecessorRelationships<TCalendarVersion>(schedule, activity);
    int index = 0;
    bool found;
    // The low 25 bits of numericPayloadX1 hold the link number and are compared with relId.
    for (found = false; !found && index < relationshipsInputs.Length;)
      if ((relationshipsInputs[index].numericPayloadX1 & 33554431) == relId)
        found = true;
      else
        ++index;
    // If no entry matches, including an empty run, index equals the span length and this indexer
    // throws IndexOutOfRangeException.
    return ref relationshipsInputs[index];
  }

  [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
  public static ref RelationshipInputs getSuccessorRelationshipWithId<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule,
    ActivityInputs activity, int relId) {
    Span<RelationshipInputs> relationshipsInputs = getActivitySuccessorRelationships<TCalendarVersion>(schedule, activity);
    int index = 0;
    bool found;
    for (found = false; !found && index < relationshipsInputs.Length;)
      if ((relationshipsInputs[index].numericPayloadX1 & 33554431) == relId)
        found = true;
      else
        ++index;
    // On no match, index equals Length and the span indexer throws, as in the predecessor lookup.
    return ref relationshipsInputs[index];
  }

  /// <summary>
  /// Gives each distinct key a sequential int and keeps the map, so keys can later be turned back
  /// into dense indices.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class AutoIncrementDictionary<TKey> : IEnumerable<KeyValuePair<TKey, int>> {
    internal int firstValue;
    internal Dictionary<TKey, int> dictionary;
    /// <summary>
    /// Next value to hand out. It only grows, since keys are never removed, so the values in use
    /// are firstValue through counter - 1.
    /// </summary>
    internal int counter;

    /// <summary>Values are handed out from firstValue on.</summary>
    public AutoIncrementDictionary(int firstValue) {
      this.firstValue = firstValue;
      this.dictionary = new Dictionary<TKey, int>();
      this.counter = firstValue;
    }

    public int GetOrIncrement(TKey key) {
      FSharpValueOption<int> existing =
        General.tryGetDictionaryValue<TKey, int>(this.dictionary, key);
      // Tag 0 is ValueNone, so an unseen key takes the current counter. Example: with firstValue
      // 0, keys "a", "b", "a" get 0, 1, then 0 again.
      if (existing.Tag == 0) {
        int value = this.counter;
        this.counter = value + 1;
        this.dictionary[key] = value;
        return value;
      }

      return existing.Item;
    }

    public int this[TKey key] {
      // Unlike TryGet, this throws KeyNotFoundException for a key never passed to GetOrIncrement.
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get => this.dictionary[key];
    }

    public FSharpValueOption<int> TryGet(TKey key) {
      return General.tryGetDictionaryValue<TKey, int>(this.dictionary, key);
    }

    public int Count => this.dictionary.Count;

    /// <summary>
    /// Example: firstValue 10 with two keys added leaves counter at 12, so this gives 11. Before
    /// any key it gives ValueNone.
    /// </summary>
    public FSharpValueOption<int> LastAssignedValue =>
      this.counter != this.firstValue
        ? FSharpValueOption<int>.NewValueSome(this.counter - 1)
        : FSharpValueOption<int>.ValueNone;

    /// <summary>
    /// Builds the reverse map by storing each key at the index equal to its value. This relies on
    /// values lying in 0..Count-1, as they do when firstValue is 0.
    /// </summary>
    public TypedIndexArray<TKey> GetInvertedArray() {
      int count = this.dictionary.Count;
      var inverted = new TypedIndexArray<TKey>(ArrayModule.ZeroCreate<TKey>(count));
      foreach (KeyValuePair<TKey, int> keyValuePair in this.dictionary) {
        inverted.rawArrayUnsafe[keyValuePair.Value] = keyValuePair.Key;
      }

      return inverted;
    }

    IEnumerator<KeyValuePair<TKey, int>> IEnumerable<KeyValuePair<TKey, int>>.GetEnumerator() {
      return this.dictionary.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return this.dictionary.GetEnumerator();
    }
  }

  /// <summary>The day that XER calendar exception days are counted from.</summary>
  public static DateTime exceptionDayBaseDate => Drarotro.Xer.XerParser.oleBaseDate;

  /// <summary>
  /// Packs a constraint as the forward pass reads it: (minutes from baseDate &lt;&lt; 3) |
  /// ActivityConstraintType. Start-on and finish-on bound the early dates as on-or-after ones do;
  /// a late-date constraint counts only through its early part, else as as-soon-as-possible.
  /// </summary>
  [CompilationArgumentCounts(new int[] { 1, 1 })]
  public static int mapActivityConstraint(DateTime baseDate, ActivityConstraint constraint) {
    // The minute offset sits above the 3 low bits that carry the type. Example: if dateTimeToMin
    // gives 2880, the result is 23040 | type.
    int pack(DateTime date, ActivityConstraintType type) => (Calendars.dateTimeToMin(baseDate, date) << 3) | (int) type;
    // An early-date constraint is either start-on-or-after or finish-on-or-after. Any other case
    // fails the cast.
    int packEarly(EarlyDateConstraint early) => early is EarlyDateConstraint.StartOnOrAfter s
      ? pack(s.Item, ActivityConstraintType.SOOA)
      : pack(((EarlyDateConstraint.FinishOnOrAfter) early).Item, ActivityConstraintType.FOOA);
    switch (constraint) {
      case ActivityConstraint.StartOn c: return pack(c.Item, ActivityConstraintType.SOOA);
      case ActivityConstraint.FinishOn c: return pack(c.Item, ActivityConstraintType.FOOA);
      case ActivityConstraint.MandatoryStart c: return pack(c.Item, ActivityConstraintType.MS);
      case ActivityConstraint.MandatoryFinish c: return pack(c.Item, ActivityConstraintType.MF);
      case ActivityConstraint.EarlyDate c: return packEarly(c.Item.Item1);
      // Tag 0 on the optional early part means ValueNone. That falls back to ASAP, so the late
      // date itself never reaches the packed value.
      case ActivityConstraint.LateDate c: return c.Item.Item2.Tag == 0 ? (int) ActivityConstraintType.ASAP : packEarly(c.Item.Item2.Item);
      // Any remaining case is mapped by its Tag: 7 gives ALAP and every other tag gives ASAP.
      default: return constraint.Tag == 7 ? (int) ActivityConstraintType.ALAP : (int) ActivityConstraintType.ASAP;
    }
  }

  public static bool isMinValue(int intOrMinValue) => intOrMinValue == int.MinValue;

  /// <summary>
  /// int.MinValue stands for ValueNone, and toIntOrMinValue reverses this. A real value of
  /// int.MinValue therefore cannot round-trip.
  /// </summary>
  public static FSharpValueOption<int> toVOptionMin(int intOrMinValue) {
    return intOrMinValue == int.MinValue ? General.VNone<int>() : General.VSome<int>(intOrMinValue);
  }

  public static int toIntOrMinValue(FSharpValueOption<int> optInt) {
    return optInt.Tag == 0 ? int.MinValue : optInt.Item;
  }

  /// <summary>
  /// Returns (start, finish) in whole minutes from baseDate, with int.MaxValue for a date that is
  /// not set.
  /// </summary>
  [CompilationArgumentCounts(new int[] { 1, 1 })]
  public static ValueTuple<int, int> mapActualDates(System.DateTime baseDate, Activity activity) {
    FSharpValueOption<System.DateTime> actualStart = activity.ActualStart;
    FSharpValueOption<System.DateTime> actualFinish = activity.ActualFinish;
    if (actualStart.Tag == 0 && actualFinish.Tag == 0)
      return new ValueTuple<int, int>(int.MaxValue, int.MaxValue);
    if (actualStart.Tag != 0 && actualFinish.Tag != 0) {
      // The cast truncates toward zero. Example: a start 90 seconds after baseDate gives 1, and
      // one 90 seconds before gives -1.
      int startMinutes = (int) (actualStart.Item - baseDate).TotalMinutes;
      int finishMinutes = (int) (actualFinish.Item - baseDate).TotalMinutes;
      return new ValueTuple<int, int>(startMinutes, finishMinutes);
    }

    if (actualStart.Tag != 0 && actualFinish.Tag == 0) {
      return new ValueTuple<int, int>((int) (actualStart.Item - baseDate).TotalMinutes, int.MaxValue);
    }

    // The only case left is a finish without a start, which is rejected here.
    throw new Exception("impossible");
  }
}

}
