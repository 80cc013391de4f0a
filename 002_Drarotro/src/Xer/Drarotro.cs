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
  public static Span<RelationshipInputs> getActivityPredecessorRelationships<a>(ScheduleInputs<a> schedule,
    ActivityInputs activity) {
    TypedIndexArray<RelationshipInputs> tia = schedule.predecessorRelationships;
    // Predecessors are stored contiguously from index fn >> 3; a negative start means the activity
    // has none and yields an empty span.
    bool flag = (activity.numericPayloadX3 >> 3) * 1 < 0;
    int n = 0;
    int num;
    for (num = (activity.numericPayloadX3 >> 3) * 1; !flag; ++num) {
      ++n;
      RelationshipInputs relationshipInputs;
      relationshipInputs = (tia).rawArrayUnsafe[num];
      // Bit 134217728 (bit 27) marks the last link in an activity's run, so the loop stops after
      // reading the entry that carries it; a run with no such bit reads past its end.
      flag = ((relationshipInputs.numericPayloadX1 & 134217728) == 0) == false;
    }

    // num has moved one past the last entry, so num - n is the first. Example: start 5 with the
    // flag on index 7 gives n 3, num 8, span [5..7].
    return n != 0 ? new Span<RelationshipInputs>((tia).rawArrayUnsafe, num - n, n) : Span<RelationshipInputs>.Empty;
  }

  [CompilationArgumentCounts(new int[] { 1, 1 })]
  public static Span<RelationshipInputs> getActivitySuccessorRelationships<a>(ScheduleInputs<a> schedule,
    ActivityInputs activity) {
    RelationshipInputs[] gg = schedule.successorRelationships;
    int num1 = 0;
    // The successor run starts at fo and ends at the entry with bit 27 set, the same layout as
    // predecessors.
    bool flag = activity.firstSuccessorRelationship < 0;
    int num2;
    for (num2 = activity.firstSuccessorRelationship; !flag; ++num2) {
      ++num1;
      ref RelationshipInputs local = ref gg[num2];
      flag = ((local.numericPayloadX1 & 134217728) == 0) == false;
    }

    return num1 != 0 ? new Span<RelationshipInputs>(gg, num2 - num1, num1) : Span<RelationshipInputs>.Empty;
  }

  [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
  public static ref RelationshipInputs getPredecessorRelationshipWithId<a>(ScheduleInputs<a> schedule,
    ActivityInputs activity, int relId) {
    Span<RelationshipInputs> relationshipsInputs =
      getActivityPredecessorRelationships<a>(schedule, activity);
    int index = 0;
    bool flag;
    // The low 25 bits of ft hold the link number and are compared with relId.
    for (flag = false; !flag && index < relationshipsInputs.Length;)
      if ((relationshipsInputs[index].numericPayloadX1 & 33554431) * 1 == relId)
        flag = true;
      else
        ++index;
    // If no link matches, index equals Length and this indexer throws; with an empty run it always
    // throws.
    return ref relationshipsInputs[index];
  }

  [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
  public static ref RelationshipInputs getSuccessorRelationshipWithId<a>(ScheduleInputs<a> schedule,
    ActivityInputs activity, int relId) {
    Span<RelationshipInputs> relationshipsInputs = getActivitySuccessorRelationships<a>(schedule, activity);
    int index = 0;
    bool flag;
    for (flag = false; !flag && index < relationshipsInputs.Length;)
      if ((relationshipsInputs[index].numericPayloadX1 & 33554431) * 1 == relId)
        flag = true;
      else
        ++index;
    // Indexing past the end throws when relId is absent, as in the predecessor lookup.
    return ref relationshipsInputs[index];
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class AutoIncrementDictionary<TKey> : IEnumerable<KeyValuePair<TKey, int>> {
    internal int firstValue;
    internal Dictionary<TKey, int> dictionary;
    internal int counter;

    /// <summary>Values are handed out from firstValue on.</summary>
    public AutoIncrementDictionary(int firstValue) {
      this.firstValue = firstValue;
      this.dictionary = new Dictionary<TKey, int>();
      this.counter = firstValue;
    }

    /// <summary>
    /// New keys get the current counter and then advance it, so values are handed out in insertion
    /// order without gaps.
    /// </summary>
    public int GetOrIncrement(TKey key) {
      FSharpValueOption<int> fsharpValueOption =
        General.tryGetDictionaryValue<TKey, int>(this.dictionary, key);
      if (fsharpValueOption.Tag == 0) {
        int num = this.counter;
        this.counter = num + 1;
        this.dictionary[key] = num;
        return num;
      }

      return fsharpValueOption.Item;
    }

    public int this[TKey key] {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get => this.dictionary[key];
    }

    public FSharpValueOption<int> TryGet(TKey key) {
      return General.tryGetDictionaryValue<TKey, int>(this.dictionary, key);
    }

    public int Count => this.dictionary.Count;

    /// <summary>
    /// Nothing has been assigned while counter still equals firstValue; otherwise the last value is
    /// counter - 1.
    /// </summary>
    public FSharpValueOption<int> LastAssignedValue =>
      this.counter != this.firstValue
        ? FSharpValueOption<int>.NewValueSome(this.counter - 1)
        : FSharpValueOption<int>.ValueNone;

    /// <summary>
    /// The array is sized by Count and indexed by value, so it relies on values running 0..Count-1;
    /// a nonzero firstValue leads to indexes out of range.
    /// </summary>
    public TypedIndexArray<TKey> GetInvertedArray() {
      int count = this.dictionary.Count;
      var tia = new TypedIndexArray<TKey>(ArrayModule.ZeroCreate<TKey>(count));
      foreach (KeyValuePair<TKey, int> keyValuePair in this.dictionary) {
        count = keyValuePair.Value;
        tia.rawArrayUnsafe[count] = keyValuePair.Key;
      }

      return tia;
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
    int pack(DateTime date, ActivityConstraintType type) => (Calendars.dateTimeToMin(baseDate, date) << 3) | (int) type;
    int packEarly(EarlyDateConstraint early) => early is EarlyDateConstraint.StartOnOrAfter s
      ? pack(s.Item, ActivityConstraintType.SOOA)
      : pack(((EarlyDateConstraint.FinishOnOrAfter) early).Item, ActivityConstraintType.FOOA);
    switch (constraint) {
      case ActivityConstraint.StartOn c: return pack(c.Item, ActivityConstraintType.SOOA);
      case ActivityConstraint.FinishOn c: return pack(c.Item, ActivityConstraintType.FOOA);
      case ActivityConstraint.MandatoryStart c: return pack(c.Item, ActivityConstraintType.MS);
      case ActivityConstraint.MandatoryFinish c: return pack(c.Item, ActivityConstraintType.MF);
      case ActivityConstraint.EarlyDate c: return packEarly(c.Item.Item1);
      case ActivityConstraint.LateDate c: return c.Item.Item2.Tag == 0 ? (int) ActivityConstraintType.ASAP : packEarly(c.Item.Item2.Item);
      default: return constraint.Tag == 7 ? (int) ActivityConstraintType.ALAP : (int) ActivityConstraintType.ASAP;
    }
  }

  /// <summary>
  /// int.MinValue is the sentinel for an absent integer.
  /// </summary>
  public static bool isMinValue(int intOrMinValue) => intOrMinValue == int.MinValue;

  public static FSharpValueOption<int> toVOptionMin(int intOrMinValue) {
    return intOrMinValue == int.MinValue ? General.VNone<int>() : General.VSome<int>(intOrMinValue);
  }

  public static int toIntOrMinValue(FSharpValueOption<int> optInt) {
    return optInt.Tag == 0 ? int.MinValue : optInt.Item * 1;
  }

  [CompilationArgumentCounts(new int[] { 1, 1 })]
  public static ValueTuple<int, int> mapActualDates(System.DateTime baseDate, Activity activity) {
    FSharpValueOption<System.DateTime> csv = activity.ActualStart;
    FSharpValueOption<System.DateTime> idv = activity.ActualFinish;
    if (csv.Tag == 0 && idv.Tag == 0)
      return new ValueTuple<int, int>(int.MaxValue, int.MaxValue);
    if (csv.Tag != 0 && idv.Tag != 0) {
      System.DateTime dateTime = csv.Item;
      TimeSpan timeSpan = dateTime - baseDate;
      int num1 = (int) timeSpan.TotalMinutes;
      dateTime = idv.Item;
      timeSpan = dateTime - baseDate;
      int num2 = (int) timeSpan.TotalMinutes;
      return new ValueTuple<int, int>(num1, num2);
    }

    // A finish with no start falls through to the throw below.
    if (csv.Tag != 0 && idv.Tag == 0) {
      System.DateTime dateTime = csv.Item;
      TimeSpan timeSpan = dateTime - baseDate;
      return new ValueTuple<int, int>((int) timeSpan.TotalMinutes, int.MaxValue);
    }

    throw new Exception("impossible");
  }
}

}
