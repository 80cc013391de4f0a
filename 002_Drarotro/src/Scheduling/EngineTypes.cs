/*
 * Defines the records the scheduling engine reads and writes. Activities and relationships pack
 * several values into single ints, and the pass results are arrays indexed by activity or by
 * relationship; there are also a critical-set holder and two tags that choose how a pass runs.
 * Equality, hashing and ordering hand most fields to StructuralOperations helpers, and some
 * compare the leading fields inline, so changing or reordering a field affects both places.
 * InstantWithStability packs a minute and a flag into one int, so a single integer comparison
 * orders both. Engine.schedule writes into the ForwardPassOutput and BackwardPassOutput its caller
 * supplies, passing Impulse.None and ImpulseDataModule.empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Drarotro.Scheduling
{
  /// <summary>
  /// One activity as the engine reads it. flags: bit 7 included, bit 6 suspended. numericPayloadX3:
  /// (first predecessor relationship index &lt;&lt; 3) | ActivityType. constraintPayload: (minutes
  /// &lt;&lt; 3) | ActivityConstraintType. Dates are minutes from the base date, int.MaxValue for none.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ActivityInputs : IEquatable<ActivityInputs>, IStructuralEquatable, IComparable<ActivityInputs>, IComparable
  {
    /// <summary>
    /// Engine code indexes its activity arrays with linkedActivityId values, and CompareTo orders
    /// by this field first.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)] public int id;
    [CompilationMapping(SourceConstructFlags.Field, 1)] public byte flags;
    [CompilationMapping(SourceConstructFlags.Field, 2)] public int calendarId;
    /// <summary>
    /// Example: first predecessor relationship 5 and ActivityType value 1 give (5 &lt;&lt; 3) | 1 =
    /// 41; shifting right by 3 recovers 5, and the low three bits leave room for eight type values.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 3)] public int numericPayloadX3;
    /// <summary>
    /// Unlike the predecessor index, this one is stored unpacked.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 4)] public int firstSuccessorRelationship;
    /// <summary>
    /// Example: 90 minutes with constraint type value 3 gives (90 &lt;&lt; 3) | 3 = 723.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 5)] public int constraintPayload;
    [CompilationMapping(SourceConstructFlags.Field, 6)] public int remainingDuration;
    [CompilationMapping(SourceConstructFlags.Field, 7)] public int actualStart;
    /// <summary>
    /// The critical-set walk in Engine adds a predecessor only while this is int.MaxValue, that is,
    /// while the activity is unfinished; computeRemainingLagOther returns 0 once this and the
    /// predecessor's matching actual date are both set.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 8)] public int actualFinish;

    public ActivityInputs(int id, byte flags, int calendarId, int numericPayloadX3, int firstSuccessorRelationship,
      int constraintPayload, int remainingDuration, int actualStart, int actualFinish)
    {
      this.id = id;
      this.flags = flags;
      this.calendarId = calendarId;
      this.numericPayloadX3 = numericPayloadX3;
      this.firstSuccessorRelationship = firstSuccessorRelationship;
      this.constraintPayload = constraintPayload;
      this.remainingDuration = remainingDuration;
      this.actualStart = actualStart;
      this.actualFinish = actualFinish;
    }

    /// <summary>
    /// Uses F#'s %+A structured formatting, which lists the record's field names with their values.
    /// </summary>
    public override string ToString() =>
      ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ActivityInputs, string>, Unit, string, string, ActivityInputs>("%+A")).Invoke(this);

    /// <summary>The leading id and flags are compared here; the shared helper compares the rest.</summary>
    public int CompareTo(ActivityInputs obj)
    {
      // A null argument sorts before every instance.
      if (obj == null) return 1;
      int order = this.id.CompareTo(obj.id);
      if (order != 0) return order;
      order = this.flags.CompareTo(obj.flags);
      // Only when id and flags tie does the helper decide the order.
      return order != 0 ? order : StructuralOperations.CompareActivityInputs(this, obj, null);
    }

    /// <summary>
    /// A null object casts to null and gives 1; an object of any other type throws
    /// InvalidCastException.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((ActivityInputs)obj);

    /// <summary>
    /// The comparer is ignored: this hash and the parameterless one both come from the same helper.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) => StructuralOperations.HashActivityInputs(this, null);

    public override int GetHashCode() => StructuralOperations.HashActivityInputs(this, null);

    /// <summary>
    /// Also ignores comp; only another ActivityInputs can be equal.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) => obj is ActivityInputs other && StructuralOperations.EqualsActivityInputsObject(this, other, null);

    public bool Equals(ActivityInputs obj) => obj != null && StructuralOperations.EqualsActivityInputs(this, obj, null);

    public override bool Equals(object obj) => obj is ActivityInputs other && this.Equals(other);
  }

  /// <summary>
  /// One relationship in an activity's run. numericPayloadX1: bits 0-24 relationship id, 25-26
  /// RelationshipType, 27 last link of the run, 29 has lag, 31-30 binary 10 for an active link.
  /// linkedActivityId is the activity at the other end.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public struct RelationshipInputs
  {
    /// <summary>
    /// Engine treats a link as active when the top two bits read 10 and takes bits 0-24 as the
    /// index into relTotalFloats. Example: 0x80000007 passes the active test and reads
    /// relTotalFloats at 7.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)] public int numericPayloadX1;
    /// <summary>
    /// In a predecessor run this is the predecessor; in a successor run it is the successor.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)] public int linkedActivityId;

    /// <summary>
    /// Stores both ints as given; no bits are checked.
    /// </summary>
    public RelationshipInputs(int numericPayloadX1, int linkedActivityId)
    {
      this.numericPayloadX1 = numericPayloadX1;
      this.linkedActivityId = linkedActivityId;
    }
  }

  /// <summary>
  /// A minute packed above bit 0, with a stability flag in bit 0; int.MaxValue stands for no bound.
  /// Ordered by the packed value.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public struct InstantWithStability : IEquatable<InstantWithStability>, IComparable<InstantWithStability>, IComparable
  {
    [CompilationMapping(SourceConstructFlags.Field, 0)] public int data;

    public InstantWithStability(int rawData)
    {
      this.data = rawData;
    }

    /// <summary>
    /// Example: minute 100 gives 201 when stable and 200 when not. The minute must fit in 31 bits
    /// for the shift to keep it.
    /// </summary>
    public static InstantWithStability CreateNoMaxValue(int minute, bool stable) =>
      new InstantWithStability((minute << 1) | (stable ? 1 : 0));

    /// <summary>
    /// Comparing the packed ints orders first by minute and then puts the unstable instant just
    /// before the stable one at the same minute; negative minutes also keep their order.
    /// </summary>
    public int CompareTo(InstantWithStability other) => this.data.CompareTo(other.data);

    public int CompareTo(object obj) => this.CompareTo((InstantWithStability)obj);

    public bool Equals(InstantWithStability other) => this.data == other.data;

    public override bool Equals(object obj) => obj is InstantWithStability other && this.Equals(other);

    /// <summary>
    /// The packed value itself is the hash, so equal instants hash alike.
    /// </summary>
    public override int GetHashCode() => this.data;
  }

  /// <summary>Results of a forward pass, by activity and by relationship index.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ForwardPassOutput : IEquatable<ForwardPassOutput>, IStructuralEquatable
  {
    /// <summary>
    /// Every field has a setter, so an object the caller passes to a pass can be written in place;
    /// its equality and hash then change with it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)] public int inputDataDate { get; set; }
    /// <summary>
    /// actRemEarlyStarts returns this very array, not a copy.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<int> actEarlyStarts { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<int> actEarlyFinishes { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 3)] public TypedIndexArray<int> actLogicalStarts { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 4)] public TypedIndexArray<int> relLogicalDates { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 5)] public TypedIndexArray<bool> relHasImpulse { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 6)] public TypedIndexArray<bool> relDrivenByActual { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 7)] public TypedIndexArray<bool> actHasImpulse { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 8)] public TypedIndexArray<bool> actStartHasImpulse { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 9)] public TypedIndexArray<ActivityStatus> actStatuses { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 10)] public Dictionary<int, int> actAlternativeFinishes { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 11)] public int projectFinish { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 12)] public int postALAPProjectFinish { get; set; }

    public ForwardPassOutput(int inputDataDate, TypedIndexArray<int> actEarlyStarts, TypedIndexArray<int> actEarlyFinishes,
      TypedIndexArray<int> actLogicalStarts, TypedIndexArray<int> relLogicalDates, TypedIndexArray<bool> relHasImpulse,
      TypedIndexArray<bool> relDrivenByActual, TypedIndexArray<bool> actHasImpulse, TypedIndexArray<bool> actStartHasImpulse,
      TypedIndexArray<ActivityStatus> actStatuses, Dictionary<int, int> actAlternativeFinishes, int projectFinish, int postALAPProjectFinish)
    {
      this.inputDataDate = inputDataDate;
      this.actEarlyStarts = actEarlyStarts;
      this.actEarlyFinishes = actEarlyFinishes;
      this.actLogicalStarts = actLogicalStarts;
      this.relLogicalDates = relLogicalDates;
      this.relHasImpulse = relHasImpulse;
      this.relDrivenByActual = relDrivenByActual;
      this.actHasImpulse = actHasImpulse;
      this.actStartHasImpulse = actStartHasImpulse;
      this.actStatuses = actStatuses;
      this.actAlternativeFinishes = actAlternativeFinishes;
      this.projectFinish = projectFinish;
      this.postALAPProjectFinish = postALAPProjectFinish;
    }

    /// <summary>The remaining early starts, as Da reads them: the same array as actEarlyStarts.</summary>
    public TypedIndexArray<int> actRemEarlyStarts => this.actEarlyStarts;

    /// <summary>
    /// Aliases actEarlyFinishes, so a write through either name is seen through both.
    /// </summary>
    public TypedIndexArray<int> actRemEarlyFinishes => this.actEarlyFinishes;

    public int GetHashCode(IEqualityComparer comp) => StructuralOperations.HashForwardPassOutput(comp, this, null);

    /// <summary>
    /// Hashes through the generic equality comparer and the same helper as the comparer overload.
    /// </summary>
    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>The helper starts at relLogicalDates, so the fields before it are compared here.</summary>
    public bool Equals(object obj, IEqualityComparer comp) =>
      obj is ForwardPassOutput that && this.inputDataDate == that.inputDataDate
      && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.actEarlyStarts, that.actEarlyStarts)
      && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.actEarlyFinishes, that.actEarlyFinishes)
      && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.actLogicalStarts, that.actLogicalStarts)
      && StructuralOperations.EqualsForwardPassOutputWithComparer(this, that, comp, null);

    /// <summary>
    /// Compares inputDataDate and the first two arrays inline with F# equivalence-relation equality
    /// and no comparer, then leaves the rest to the helper.
    /// </summary>
    public bool Equals(ForwardPassOutput obj) =>
      obj != null && this.inputDataDate == obj.inputDataDate
      && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.actEarlyStarts, obj.actEarlyStarts)
      && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.actEarlyFinishes, obj.actEarlyFinishes)
      && StructuralOperations.EqualsForwardPassOutput(this, obj, null);

    /// <summary>
    /// Any object that is not a ForwardPassOutput, null included, is unequal.
    /// </summary>
    public override bool Equals(object obj) => obj is ForwardPassOutput other && this.Equals(other);
  }

  /// <summary>Results of a backward pass: late dates, floats and driving flags.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class BackwardPassOutput : IEquatable<BackwardPassOutput>, IStructuralEquatable
  {
    [CompilationMapping(SourceConstructFlags.Field, 0)] public int inputDataDate { get; set; }
    /// <summary>
    /// Each entry is an InstantWithStability, so the minute is the stored int shifted right by one;
    /// int.MaxValue means there is no bound.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<InstantWithStability> actLateStarts { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 2)] public TypedIndexArray<InstantWithStability> actLateFinishes { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 3)] public TypedIndexArray<InstantWithStability> actLogicalLateStarts { get; set; }
    /// <summary>
    /// Engine's addition walk treats a link as driving its successor when the link's float equals
    /// the smaller of this and the successor's finish float.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 4)] public TypedIndexArray<int> actStartTotalFloats { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 5)] public TypedIndexArray<int> actFinishTotalFloats { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 6)] public TypedIndexArray<int> actDrivingDates { get; set; }
    /// <summary>
    /// Indexed by the relationship id in bits 0-24 of numericPayloadX1. The normal critical walk
    /// follows links whose float is 0 or less; the addition walk skips links whose float is
    /// int.MaxValue.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 7)] public TypedIndexArray<int> relTotalFloats { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 8)] public TypedIndexArray<int> relDrivingFloats { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 9)] public TypedIndexArray<bool> actFloatIsFromProjectFinish { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 10)] public TypedIndexArray<bool> actStartIsDriving { get; set; }
    [CompilationMapping(SourceConstructFlags.Field, 11)] public TypedIndexArray<bool> actFinishIsDriving { get; set; }

    public BackwardPassOutput(int inputDataDate, TypedIndexArray<InstantWithStability> actLateStarts,
      TypedIndexArray<InstantWithStability> actLateFinishes, TypedIndexArray<InstantWithStability> actLogicalLateStarts,
      TypedIndexArray<int> actStartTotalFloats, TypedIndexArray<int> actFinishTotalFloats, TypedIndexArray<int> actDrivingDates,
      TypedIndexArray<int> relTotalFloats, TypedIndexArray<int> relDrivingFloats, TypedIndexArray<bool> actFloatIsFromProjectFinish,
      TypedIndexArray<bool> actStartIsDriving, TypedIndexArray<bool> actFinishIsDriving)
    {
      this.inputDataDate = inputDataDate;
      this.actLateStarts = actLateStarts;
      this.actLateFinishes = actLateFinishes;
      this.actLogicalLateStarts = actLogicalLateStarts;
      this.actStartTotalFloats = actStartTotalFloats;
      this.actFinishTotalFloats = actFinishTotalFloats;
      this.actDrivingDates = actDrivingDates;
      this.relTotalFloats = relTotalFloats;
      this.relDrivingFloats = relDrivingFloats;
      this.actFloatIsFromProjectFinish = actFloatIsFromProjectFinish;
      this.actStartIsDriving = actStartIsDriving;
      this.actFinishIsDriving = actFinishIsDriving;
    }

    public int GetHashCode(IEqualityComparer comp) => StructuralOperations.HashBackwardPassOutput(comp, this, null);

    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>The helpers start at actStartTotalFloats and actLateFinishes, so the fields before are compared here.</summary>
    public bool Equals(object obj, IEqualityComparer comp) =>
      obj is BackwardPassOutput that && this.inputDataDate == that.inputDataDate
      && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.actLateStarts, that.actLateStarts)
      && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.actLateFinishes, that.actLateFinishes)
      && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.actLogicalLateStarts, that.actLogicalLateStarts)
      && StructuralOperations.EqualsBackwardPassOutputWithComparer(this, that, comp, null);

    /// <summary>
    /// Inlines only inputDataDate and actLateStarts, using equivalence-relation equality, before
    /// handing over to the helper.
    /// </summary>
    public bool Equals(BackwardPassOutput obj) =>
      obj != null && this.inputDataDate == obj.inputDataDate
      && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.actLateStarts, obj.actLateStarts)
      && StructuralOperations.EqualsBackwardPassOutput(this, obj, null);

    public override bool Equals(object obj) => obj is BackwardPassOutput other && this.Equals(other);
  }

  /// <summary>The critical activities, and those added to the set while shifting.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class CriticalSetOutput
  {
    /// <summary>
    /// Getter-only, but the sets stay mutable; Engine's critical-set methods add to the HashSet
    /// instances they are given.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)] public HashSet<int> criticalSet { get; }
    [CompilationMapping(SourceConstructFlags.Field, 1)] public HashSet<int> criticalSetAdditions { get; }

    public CriticalSetOutput(HashSet<int> criticalSet, HashSet<int> criticalSetAdditions)
    {
      this.criticalSet = criticalSet;
      this.criticalSetAdditions = criticalSetAdditions;
    }
  }

  /// <summary>
  /// How the forward pass computes logical dates: P6 (tag 0) as the scheduling tool that wrote the
  /// file does, SDA (tag 1) aware of impulses.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class ForwardPassMode : IEquatable<ForwardPassMode>, IStructuralEquatable, IComparable<ForwardPassMode>, IComparable
  {
    /// <summary>
    /// 0 for P6 and 1 for SDA; ordering, equality and hashing all go by this value alone.
    /// </summary>
    internal readonly int _tag;

    internal ForwardPassMode(int tag)
    {
      this._tag = tag;
    }

        /// <summary>
        /// Each case is one shared instance, but equality compares tags, so a separately built
        /// ForwardPassMode with the same tag is equal.
        /// </summary>
        public static ForwardPassMode P6 { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get; } = new ForwardPassMode(0);

        public static ForwardPassMode SDA { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get; } = new ForwardPassMode(1);

    public int Tag => this._tag;

    /// <summary>
    /// Any tag other than 0 prints as SDA.
    /// </summary>
    public override string ToString() => this._tag == 0 ? "P6" : "SDA";

    /// <summary>
    /// A null argument sorts first; otherwise the order follows the tags.
    /// </summary>
    public int CompareTo(ForwardPassMode obj) => obj == null ? 1 : this._tag.CompareTo(obj._tag);

    public int CompareTo(object obj) => this.CompareTo((ForwardPassMode)obj);

    public int GetHashCode(IEqualityComparer comp) => this._tag;

    public override int GetHashCode() => this._tag;

    /// <summary>
    /// The comparer is ignored; an object of another type becomes null through the as cast and
    /// compares unequal.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) => this.Equals(obj as ForwardPassMode);

    public bool Equals(ForwardPassMode obj) => obj != null && this._tag == obj._tag;

    public override bool Equals(object obj) => this.Equals(obj as ForwardPassMode);
  }

  /// <summary>Which impulse a forward pass propagates.</summary>
  [Serializable]
  public enum Impulse
  {
    /// <summary>
    /// The implicit numbers are None 0, Backward 1 and Forward 2; Engine.schedule passes None to
    /// both passes.
    /// </summary>
    None,
    Backward,
    Forward
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class ImpulseDataModule
  {
    /// <summary>
    /// Hands back ImpulseDefaults.DefaultImpulse, which Engine.schedule pairs with Impulse.None for
    /// both passes.
    /// </summary>
    public static Engine.ImpulseData empty => Impulses.ImpulseDefaults.DefaultImpulse;
  }
}
