/*
 * Defines a project-level record and a two-way choice of how its critical path is determined.
 * CriticalPathType is a union with two cases: a TotalFloatMinutesAtMost case that carries an int
 * threshold, and a shared LongestPath instance. Its Tag, equality, hashing and ordering all tell
 * the cases apart by testing for _LongestPath and treating anything else as the threshold case, so
 * adding a case would mean updating each of those tests. ProjectInfo is an immutable record that
 * holds identifiers, dates, optional values and one CriticalPathType, and its instances are equal
 * only when they are the same reference. Both types produce their text through the F# %A
 * structured formatter.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Drarotro
{
[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class CriticalPathType : IEquatable<CriticalPathType>, IStructuralEquatable, IComparable<CriticalPathType>, IComparable, System.Collections.IStructuralComparable
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly CriticalPathType _unique_LongestPath = new _LongestPath();
  [DebuggerNonUserCode]
  internal CriticalPathType()
  {
  }

  [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
  public static CriticalPathType NewTotalFloatMinutesAtMost(int item)
  {
    return new TotalFloatMinutesAtMost(item);
  }

  /// <summary>Checks if this is the TotalFloatMinutesAtMost case.</summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  [DebuggerNonUserCode]
  public bool IsTotalFloatMinutesAtMost
  {
    [DebuggerNonUserCode] get { return this is TotalFloatMinutesAtMost; }
  }

  /// <summary>Get an instance of the LongestPath case.</summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  [DebuggerNonUserCode]
  public static CriticalPathType LongestPath
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    get { return _unique_LongestPath; }
  }
  /// <summary>Checks if this is the LongestPath case.</summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  [DebuggerNonUserCode]
  public bool IsLongestPath
  {
    [DebuggerNonUserCode] get { return this is _LongestPath; }
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  [DebuggerNonUserCode]
  public int Tag
  {
    // Tag 0 is TotalFloatMinutesAtMost and tag 1 is LongestPath; any object that is not a
    // _LongestPath reports 0.
    [DebuggerNonUserCode] get { return this is _LongestPath ? 1 : 0; }
  }

  [SpecialName]
  [DebuggerNonUserCode]
  internal object __DebugDisplay()
  {
    return PrintFormatToString(
      new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Drarotro.CriticalPathType, string>,
        Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
  }

  public override String ToString()
  {
    return PrintFormatToString(
      new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Drarotro.CriticalPathType, string>,
        Microsoft.FSharp.Core.Unit, string, string, CriticalPathType>("%+A")).Invoke(this);
  }

  /// <summary>
  /// Orders every TotalFloatMinutesAtMost before LongestPath, and thresholds by ascending minutes.
  /// For example, 30 against 45 gives -1, 45 against LongestPath gives 0 - 1 = -1, and LongestPath
  /// against LongestPath gives 0. A null argument sorts before any value.
  /// </summary>
  public int CompareTo(CriticalPathType obj)
  {
    if (this == null)
      return (obj == null) ? 0 : -1;
    else if (obj == null)
      return 1;
    else
    {
      var thisTag = this is _LongestPath ? 1 : 0;
      var otherTag = obj is _LongestPath ? 1 : 0;
      if (thisTag == otherTag)
      {
        if (this is TotalFloatMinutesAtMost)
        {
          var thisCase = (TotalFloatMinutesAtMost)this;
          var otherCase = (TotalFloatMinutesAtMost)obj;
          int thisMinutes = thisCase.item;
          int otherMinutes = otherCase.item;
          // Explicit comparisons rather than subtraction keep the result correct for extremes such
          // as int.MinValue against int.MaxValue, where subtraction would overflow.
          return (thisMinutes < otherMinutes) ? -1 : ((thisMinutes > otherMinutes) ? 1 : 0);
        }
        return 0;
      }
      return thisTag - otherTag;
    }
  }

  /// <summary>
  /// Casts the argument, so a non-null object of another type throws InvalidCastException, while
  /// null compares as less than this.
  /// </summary>
  public int CompareTo(object obj)
  {
    return CompareTo((CriticalPathType)obj);
  }

  /// <summary>
  /// Gives the same ordering as CompareTo(CriticalPathType); the comparer argument does not affect
  /// the result.
  /// </summary>
  public int CompareTo(object obj, IComparer comp)
  {
    var other = (CriticalPathType)obj;
    if (this == null)
      return (other != null) ? -1 : 0;
    else if (other == null)
      return 1;
    else
    {
      var thisTag = this is _LongestPath ? 1 : 0;
      var otherTag = other is _LongestPath ? 1 : 0;
      if (thisTag == otherTag)
      {
        if (this is TotalFloatMinutesAtMost)
        {
          var thisCase = (TotalFloatMinutesAtMost)this;
          var otherCase = (TotalFloatMinutesAtMost)other;
          int thisMinutes = thisCase.item;
          int otherMinutes = otherCase.item;
          return (thisMinutes < otherMinutes) ? -1 : ((thisMinutes > otherMinutes) ? 1 : 0);
        }
        return 0;
      }
      return thisTag - otherTag;
    }
  }

  public int GetHashCode(IEqualityComparer comp)
  {
    if (this != null)
    {
      int hash = 0;
      if (this is TotalFloatMinutesAtMost)
      {
        TotalFloatMinutesAtMost thisCase = (TotalFloatMinutesAtMost)this;
        // With hash still 0 the shift terms vanish, so the hash is -1640531527 + item, e.g. a
        // threshold of 0 hashes to -1640531527.
        hash = -1640531527 + (thisCase.item + ((hash << 6) + (hash >> 2)));
        return hash;
      }

      // Every LongestPath yields 1, so all of them share one hash, as Equals requires.
      return this is _LongestPath ? 1 : 0;
    }
    return 0;
  }

  public sealed override int GetHashCode()
  {
    // Sealed, like Equals(object), so the cases cannot change hashing apart from equality.
    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  /// <summary>
  /// Uses the same rules as Equals(CriticalPathType); any obj that is not a CriticalPathType,
  /// including null, is unequal.
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp)
  {
    if (this != null)
    {
      if (obj is CriticalPathType other)
      {
        int thisTag = this is _LongestPath ? 1 : 0;
        int otherTag = other is _LongestPath ? 1 : 0;
        // A different case means unequal even if the threshold would match, so casting other below
        // is safe.
        if (thisTag == otherTag)
        {
          if (this is TotalFloatMinutesAtMost thisCase)
          {
            TotalFloatMinutesAtMost otherCase = (TotalFloatMinutesAtMost)other;
            return thisCase.item == otherCase.item;
          }
          return true;
        }
        return false;
      }
      return false;
    }
    return obj == null;
  }

  /// <summary>
  /// Equal only when both values are the same case and, for thresholds, carry the same minutes; a
  /// null argument is unequal.
  /// </summary>
  public bool Equals(CriticalPathType obj)
  {
    if (this != null)
    {
      if (obj != null)
      {
        int thisTag = this is _LongestPath ? 1 : 0;
        int otherTag = obj is _LongestPath ? 1 : 0;
        if (thisTag == otherTag)
        {
          if (this is TotalFloatMinutesAtMost thisCase)
          {
            TotalFloatMinutesAtMost otherCase = (TotalFloatMinutesAtMost)obj;
            return thisCase.item == otherCase.item;
          }
          return true;
        }
        return false;
      }
      return false;
    }
    return obj == null;
  }

  public sealed override bool Equals(object obj)
  {
    // The pattern match rejects null and other types before the typed overload runs.
    if (obj is CriticalPathType other)
      return Equals(other);
    return false;
  }

  [Serializable]
  [SpecialName]
  [DebuggerTypeProxy(typeof(TotalFloatMinutesAtMostDebugView))]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class TotalFloatMinutesAtMost : CriticalPathType
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int item;
    [DebuggerNonUserCode]
    internal TotalFloatMinutesAtMost(int item)
    {
      this.item = item;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public int Item
    {
      [DebuggerNonUserCode] get { return item; }
    }
  }

  [Serializable]
  [SpecialName]
  [DebuggerTypeProxy(typeof(LongestPathDebugView))]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  internal class _LongestPath : CriticalPathType
  {
    [DebuggerNonUserCode]
    internal _LongestPath()
    {
    }
  }

  [SpecialName]
  internal class TotalFloatMinutesAtMostDebugView
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal TotalFloatMinutesAtMost _obj;

    [DebuggerNonUserCode]
    public TotalFloatMinutesAtMostDebugView(CriticalPathType.TotalFloatMinutesAtMost obj)
    {
      _obj = obj;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public int Item
    {
      [DebuggerNonUserCode] get { return _obj.item; }
    }
  }

  [SpecialName]
  internal class LongestPathDebugView
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal _LongestPath _obj;
    [DebuggerNonUserCode]
    public LongestPathDebugView(_LongestPath obj)
    {
      _obj = obj;
    }
  }
}

/// <summary>
/// ReferenceEquality makes equality identity-based, so two ProjectInfo values built from identical
/// arguments are not equal. NoComparison gives the type no structural ordering.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
[ReferenceEquality]
[NoComparison]
public sealed class ProjectInfo
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal int xerId;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal string containingFile;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal string projectId;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal string projectName;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal DateTime dataDate;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal DateTime plannedStart;
  /// <summary>
  /// This field and the two after it are struct options that hold ValueNone when no value is
  /// present, so they need no allocation.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal FSharpValueOption<DateTime> currentFinish;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal FSharpValueOption<DateTime> mustFinishBy;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal FSharpValueOption<int> defaultCalendarXerId;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal CriticalPathType criticalPathType;

  [CompilationMapping(SourceConstructFlags.Field, 0)]
  public int XerId => xerId;

  [CompilationMapping(SourceConstructFlags.Field, 1)]
  public string ContainingFile => containingFile;

  [CompilationMapping(SourceConstructFlags.Field, 2)]
  public string ProjectId => projectId;

  [CompilationMapping(SourceConstructFlags.Field, 3)]
  public string ProjectName => projectName;

  [CompilationMapping(SourceConstructFlags.Field, 4)]
  public DateTime DataDate => dataDate;

  [CompilationMapping(SourceConstructFlags.Field, 5)]
  public DateTime PlannedStart => plannedStart;

  [CompilationMapping(SourceConstructFlags.Field, 6)]
  public FSharpValueOption<DateTime> CurrentFinish => currentFinish;

  [CompilationMapping(SourceConstructFlags.Field, 7)]
  public FSharpValueOption<DateTime> MustFinishBy => mustFinishBy;

  [CompilationMapping(SourceConstructFlags.Field, 8)]
  public FSharpValueOption<int> DefaultCalendarXerId => defaultCalendarXerId;

  [CompilationMapping(SourceConstructFlags.Field, 9)]
  public CriticalPathType CriticalPathType => criticalPathType;

  /// <summary>
  /// Stores each argument as given, without validation, so null strings or a null criticalPathType
  /// are accepted and only show up when read or printed.
  /// </summary>
  public ProjectInfo(int xerId, string containingFile, string projectId, string projectName, DateTime dataDate,
    DateTime plannedStart, FSharpValueOption<DateTime> currentFinish, FSharpValueOption<DateTime> mustFinishBy,
    FSharpValueOption<int> defaultCalendarXerId, CriticalPathType criticalPathType)
  {
    this.xerId = xerId;
    this.containingFile = containingFile;
    this.projectId = projectId;
    this.projectName = projectName;
    this.dataDate = dataDate;
    this.plannedStart = plannedStart;
    this.currentFinish = currentFinish;
    this.mustFinishBy = mustFinishBy;
    this.defaultCalendarXerId = defaultCalendarXerId;
    this.criticalPathType = criticalPathType;
  }

  public override string ToString()
  {
    // Prints the record field by field with %+A, which also prints the nested CriticalPathType by
    // its case name.
    return PrintFormatToString(
      new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Drarotro.ProjectInfo, string>,
        Microsoft.FSharp.Core.Unit, string, string, Drarotro.ProjectInfo>("%+A")).Invoke(this);
  }
}
}
