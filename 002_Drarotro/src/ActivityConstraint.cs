/*
 * Models an activity's scheduling constraint as an F#-style union. The base class holds an integer
 * tag, and the two data-free cases are shared static instances. Each dated case is a nested
 * subclass that stores its value and passes its own tag to the base constructor. Callers read Tag
 * or type-test the subclass to pick the case, as mapActivityConstraint does. Ordering, equality
 * and hashing are handed to ComparisonHelpers, and Relationship is a separate immutable record
 * linking two activity ids.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Drarotro.Internal;

namespace Drarotro
{
  /// <summary>
  /// Union of an activity's constraint, tags in this order: AsSoonAsPossible 0, StartOn 1, FinishOn
  /// 2, MandatoryStart 3, MandatoryFinish 4, EarlyDate 5 (with an optional late part), LateDate 6
  /// (with an optional early part), AsLateAsPossible 7. Comparison, equality and hashing go through
  /// ComparisonHelpers.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public class ActivityConstraint : IEquatable<ActivityConstraint>, IStructuralEquatable, IComparable<ActivityConstraint>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Set once in the constructor, it is all that tells the data-free instances apart;
    /// mapActivityConstraint checks for tag 7 to detect AsLateAsPossible.
    /// </summary>
    internal readonly int _tag;

    /// <summary>
    /// Internal, so only this assembly can choose a tag, which keeps each subclass paired with its
    /// own number.
    /// </summary>
    internal ActivityConstraint(int tag)
    {
      this._tag = tag;
    }

    /// <summary>
    /// Built once by the static initializer, so every read returns the same instance.
    /// </summary>
    public static ActivityConstraint AsSoonAsPossible { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get; } = new ActivityConstraint(0);

    public static ActivityConstraint AsLateAsPossible { [CompilationMapping(SourceConstructFlags.UnionCase, 7)] get; } = new ActivityConstraint(7);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static ActivityConstraint NewStartOn(DateTime item) => new StartOn(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static ActivityConstraint NewFinishOn(DateTime item) => new FinishOn(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static ActivityConstraint NewMandatoryStart(DateTime item) => new MandatoryStart(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    public static ActivityConstraint NewMandatoryFinish(DateTime item) => new MandatoryFinish(item);

    /// <summary>
    /// The early part is required and the late part optional; mapActivityConstraint packs only the
    /// early part.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    public static ActivityConstraint NewEarlyDate(ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item) => new EarlyDate(item);

    /// <summary>
    /// Mirrors NewEarlyDate with the halves swapped; if the early part is ValueNone (Tag 0),
    /// mapActivityConstraint treats the whole constraint as as-soon-as-possible.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
    public static ActivityConstraint NewLateDate(ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item) => new LateDate(item);

    public int Tag => this._tag;

    /// <summary>
    /// Uses F# %+A structured formatting, so the output shows the case name and its fields.
    /// </summary>
    public override string ToString() =>
      ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ActivityConstraint, string>, Unit, string, string, ActivityConstraint>("%+A")).Invoke(this);

    /// <summary>
    /// A null argument compares as smaller, so null sorts before every constraint.
    /// </summary>
    public int CompareTo(ActivityConstraint obj) => obj == null ? 1 : ComparisonHelpers.CompareActivityConstraints(this, obj, null);

    /// <summary>
    /// The cast throws InvalidCastException for objects that are not constraints; null passes the
    /// cast and reaches the typed overload, which returns 1.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((ActivityConstraint)obj);

    public int CompareTo(object obj, IComparer comp) => obj == null ? 1 : ComparisonHelpers.CompareActivityConstraintsWith(comp, this, (ActivityConstraint)obj, null);

    public int GetHashCode(IEqualityComparer comp) => ComparisonHelpers.HashActivityConstraint(comp, this, null);

    /// <summary>
    /// Passes the F# generic equality comparer to the same helper the structural overload uses, so
    /// both hash paths share one computation.
    /// </summary>
    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// A null argument, or one that is not a constraint, yields false before the helper is called.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) => obj is ActivityConstraint that && ComparisonHelpers.ActivityConstraintsEqualWith(this, that, comp, null);

    public bool Equals(ActivityConstraint obj) => ComparisonHelpers.ActivityConstraintsEqual(this, obj, null);

    /// <summary>
    /// The as-cast turns any other type into null before the typed Equals runs.
    /// </summary>
    public override bool Equals(object obj) => this.Equals(obj as ActivityConstraint);

    [Serializable]
    public class StartOn : ActivityConstraint
    {
      /// <summary>
      /// Readonly and set only by the internal constructor, so a case's date cannot change after
      /// creation.
      /// </summary>
      internal readonly DateTime item;
      internal StartOn(DateTime item) : base(1) { this.item = item; }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public DateTime Item => this.item;
    }

    [Serializable]
    public class FinishOn : ActivityConstraint
    {
      internal readonly DateTime item;
      internal FinishOn(DateTime item) : base(2) { this.item = item; }
      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public DateTime Item => this.item;
    }

    [Serializable]
    public class MandatoryStart : ActivityConstraint
    {
      internal readonly DateTime item;
      internal MandatoryStart(DateTime item) : base(3) { this.item = item; }
      [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
      public DateTime Item => this.item;
    }

    [Serializable]
    public class MandatoryFinish : ActivityConstraint
    {
      internal readonly DateTime item;
      internal MandatoryFinish(DateTime item) : base(4) { this.item = item; }
      [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
      public DateTime Item => this.item;
    }

    [Serializable]
    public class EarlyDate : ActivityConstraint
    {
      /// <summary>
      /// Item1 is the required early constraint and Item2 the optional late one.
      /// </summary>
      internal readonly ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item;
      internal EarlyDate(ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item) : base(5) { this.item = item; }
      [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
      public ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> Item => this.item;
    }

    [Serializable]
    public class LateDate : ActivityConstraint
    {
      internal readonly ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item;
      internal LateDate(ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item) : base(6) { this.item = item; }
      [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
      public ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> Item => this.item;
    }
  }

  /// <summary>A link between two activities of a schedule, by their ids, with its type and lag in minutes.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class Relationship
  {
    /// <summary>
    /// Field indices 0 to 3 fix the record's field order, which matches the constructor's parameter
    /// order.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)] public int PredecessorId { get; }
    [CompilationMapping(SourceConstructFlags.Field, 1)] public int SuccessorId { get; }
    [CompilationMapping(SourceConstructFlags.Field, 2)] public RelationshipType Type { get; }
    [CompilationMapping(SourceConstructFlags.Field, 3)] public int Lag { get; }

    /// <summary>
    /// Stores the arguments unchanged with no checks, so equal ids or a negative lag are kept as
    /// given.
    /// </summary>
    public Relationship(int predecessorId, int successorId, RelationshipType type, int lag)
    {
      this.PredecessorId = predecessorId;
      this.SuccessorId = successorId;
      this.Type = type;
      this.Lag = lag;
    }

    public override string ToString() =>
      ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Relationship, string>, Unit, string, string, Relationship>("%+A")).Invoke(this);
  }
}
