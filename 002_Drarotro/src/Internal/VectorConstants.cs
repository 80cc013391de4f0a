/*
 * Builds per-lane index constants for System.Numerics vector code. The static constructor runs
 * once and fills one int array with each lane's index and another with its negation, then loads
 * each array into a Vector<int>. Both arrays are sized to Vector<int>.Count, so the lane count,
 * and with it every value, depends on the hardware vector width.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using System.Numerics;
using Drarotro;
using Drarotro.Scheduling;

namespace Drarotro.Internal
{
  internal static class VectorConstants
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int[] IndexArray;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Vector<int> IndexVector;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int[] NegatedIndexArray;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Vector<int> NegatedIndexVector;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int InitState;

    /// <summary>
    /// After the loops, IndexArray holds 0, 1, 2, … and NegatedIndexArray holds 0, -1, -2, …; the
    /// vectors are loaded from those arrays. With 8 lanes, IndexVector is &lt;0..7&gt; and
    /// NegatedIndexVector is &lt;0..-7&gt;.
    /// </summary>
    static VectorConstants()
    {
      int i;
      // The length equals Vector<int>.Count, which is exactly the number of elements the
      // Vector<int>(int[]) constructor reads, so the vector takes every element.
      VectorConstants.IndexArray = new int[Vector<int>.Count];
      i = 0;
      while (i < VectorConstants.IndexArray.Length)
      {
        VectorConstants.IndexArray[i] = i;
        i++;
      }
      VectorConstants.IndexVector = new Vector<int>(VectorConstants.IndexArray);
      VectorConstants.NegatedIndexArray = new int[Vector<int>.Count];
      i = 0;
      while (i < VectorConstants.NegatedIndexArray.Length)
      {
        VectorConstants.NegatedIndexArray[i] = -i;
        i++;
      }
      VectorConstants.NegatedIndexVector = new Vector<int>(VectorConstants.NegatedIndexArray);
    }
  }
}
