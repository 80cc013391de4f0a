/*
 * An immutable record that pairs the start-date and finish-date arrays of a schedule. Equality and
 * hashing are structural over both arrays and are handed to F#'s generic equality and hashing
 * intrinsics. Whether two instances count as equal therefore depends on how TypedIndexArray itself
 * compares. ToString prints the record through F#'s structured formatter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Drarotro.Scheduling
{
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class CalculatedScheduleDates : IEquatable<CalculatedScheduleDates>, IStructuralEquatable
  {
    /// <summary>
    /// The backing fields are hidden from the debugger so that only the properties show. They are
    /// assigned once, in the constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly TypedIndexArray<DateTime> _startDates;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly TypedIndexArray<DateTime> _finishDates;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public TypedIndexArray<DateTime> StartDates
    {
      get
      {
        return this._startDates;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public TypedIndexArray<DateTime> FinishDates
    {
      get
      {
        return this._finishDates;
      }
    }

    /// <summary>
    /// Both references are stored as given, with no copy, no null check and no check that the two
    /// arrays have matching lengths.
    /// </summary>
    public CalculatedScheduleDates(TypedIndexArray<DateTime> startDates, TypedIndexArray<DateTime> finishDates)
    {
      this._startDates = startDates;
      this._finishDates = finishDates;
    }

    /// <summary>
    /// The "%+A" format prints the record with its field names and nested structure.
    /// </summary>
    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CalculatedScheduleDates, string>>(new PrintfFormat<FSharpFunc<CalculatedScheduleDates, string>, Unit, string, string, CalculatedScheduleDates>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Folds the finish-date hash first and then the start-date hash. Each step computes acc =
    /// -1640531527 + fieldHash + (acc &lt;&lt; 6) + (acc &gt;&gt; 2), with arithmetic that wraps on
    /// overflow. On the first step acc is 0, so the intermediate value is simply -1640531527 plus
    /// the finish hash. Feeding that value through the shifts makes the result depend on field
    /// order.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        int acc = 0;
        acc = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TypedIndexArray<DateTime>>(comp, this._finishDates) + ((acc << 6) + (acc >> 2));
        acc = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TypedIndexArray<DateTime>>(comp, this._startDates) + ((acc << 6) + (acc >> 2));
        return acc;
      }
      return 0;
    }

    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Compares the start dates first with the supplied comparer and short-circuits to false on a
    /// mismatch, so the finish dates are compared only when the starts are equal. A non-record or
    /// null argument gives false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        CalculatedScheduleDates other = obj as CalculatedScheduleDates;
        if (other != null)
        {
          if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TypedIndexArray<DateTime>>(comp, this._startDates, other._startDates))
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TypedIndexArray<DateTime>>(comp, this._finishDates, other._finishDates);
          else
            return false;
        }
        else
          return false;
      }
      else
        return obj == null;
    }

    /// <summary>
    /// The typed overload uses F#'s equivalence-relation equality intrinsic instead of a
    /// caller-supplied comparer. A null argument gives false.
    /// </summary>
    public bool Equals(CalculatedScheduleDates obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TypedIndexArray<DateTime>>(this._startDates, obj._startDates))
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TypedIndexArray<DateTime>>(this._finishDates, obj._finishDates);
          else
            return false;
        }
        else
          return false;
      }
      else
        return obj == null;
    }

    /// <summary>
    /// Returns false for null or for any object that is not this record type. Otherwise it defers
    /// to the typed overload, so both overloads agree.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      CalculatedScheduleDates other = obj as CalculatedScheduleDates;
      if (other != null)
        return this.Equals(other);
      else
        return false;
    }
  }
}
