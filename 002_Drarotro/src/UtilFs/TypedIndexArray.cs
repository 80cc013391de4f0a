using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace UtilFs.Collections
{
  /// <summary>
  /// An array indexed by a typed index. Callers read and write rawArrayUnsafe directly; equality and
  /// hashing compare the elements, so records holding it compare by content.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed class TypedIndexArray<T> : IEnumerable<T>, IEquatable<TypedIndexArray<T>>, IStructuralEquatable
  {
    public readonly T[] rawArrayUnsafe;

    public TypedIndexArray(T[] rawArrayUnsafe)
    {
      this.rawArrayUnsafe = rawArrayUnsafe;
    }

    public static TypedIndexArray<T> Empty { get; } = new TypedIndexArray<T>(System.Array.Empty<T>());

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)this.rawArrayUnsafe).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.rawArrayUnsafe.GetEnumerator();

    public bool Equals(object obj, IEqualityComparer comp) =>
      obj is TypedIndexArray<T> other && ((IStructuralEquatable)this.rawArrayUnsafe).Equals(other.rawArrayUnsafe, comp);

    public int GetHashCode(IEqualityComparer comp) => ((IStructuralEquatable)this.rawArrayUnsafe).GetHashCode(comp);

    public bool Equals(TypedIndexArray<T> other) => this.Equals(other, EqualityComparer<object>.Default);

    public override bool Equals(object obj) => this.Equals(obj, EqualityComparer<object>.Default);

    public override int GetHashCode() => this.GetHashCode(EqualityComparer<object>.Default);
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Array
  {
    /// <summary>The first element that the predicate accepts, as a value option.</summary>
    public static FSharpValueOption<T> tryFindv<T>(FSharpFunc<T, bool> predicate, T[] array)
    {
      foreach (T item in array)
        if (predicate.Invoke(item))
          return FSharpValueOption<T>.NewValueSome(item);
      return FSharpValueOption<T>.ValueNone;
    }
  }
}
