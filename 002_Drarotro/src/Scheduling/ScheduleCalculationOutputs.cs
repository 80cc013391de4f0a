/*
 * An immutable record that bundles the buffers of a schedule calculation with the outputs of its
 * forward pass and its backward pass. Equality and hashing call each component's own Equals and
 * GetHashCode overloads directly, so all three fields must be non-null for those members to work.
 * The comparer-taking overloads pass the caller's comparer down to each component. The
 * parameterless overloads use the components' default equality or F#'s generic comparer. ToString
 * prints the record with F#'s structured formatter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using UtilFs;

namespace Drarotro.Scheduling
{
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ScheduleCalculationOutputs : IEquatable<ScheduleCalculationOutputs>, IStructuralEquatable
  {
    /// <summary>
    /// The fields are hidden from the debugger and keep the references exactly as they were passed
    /// in.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ScheduleCalculationBuffers _buffers;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ForwardPassOutput _forwardPass;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly BackwardPassOutput _backwardPass;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public ScheduleCalculationBuffers buffers
    {
      get
      {
        return this._buffers;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public ForwardPassOutput forwardPass
    {
      get
      {
        return this._forwardPass;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public BackwardPassOutput backwardPass
    {
      get
      {
        return this._backwardPass;
      }
    }

    /// <summary>
    /// The three references are stored as given. Nothing here checks that the two pass outputs were
    /// produced from these buffers.
    /// </summary>
    public ScheduleCalculationOutputs(ScheduleCalculationBuffers buffers, ForwardPassOutput forwardPass, BackwardPassOutput backwardPass)
    {
      this._buffers = buffers;
      this._forwardPass = forwardPass;
      this._backwardPass = backwardPass;
    }

    /// <summary>
    /// The "%+A" format prints every field with its name, recursing into the component records.
    /// </summary>
    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScheduleCalculationOutputs, string>>(new PrintfFormat<FSharpFunc<ScheduleCalculationOutputs, string>, Unit, string, string, ScheduleCalculationOutputs>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Folds the hashes in reverse declaration order: backward pass, then forward pass, then
    /// buffers. The result is stable only if each component's hash is stable for the same comparer.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        int acc = 0;
        // acc starts at 0, so this step yields -1640531527 plus the backward hash. The next step
        // shifts that value left by 6 and right by 2 before adding the forward hash. Swapping two
        // component hashes would therefore change the total.
        acc = -1640531527 + this._backwardPass.GetHashCode(comp) + ((acc << 6) + (acc >> 2));
        acc = -1640531527 + this._forwardPass.GetHashCode(comp) + ((acc << 6) + (acc >> 2));
        acc = -1640531527 + this._buffers.GetHashCode(comp) + ((acc << 6) + (acc >> 2));
        return acc;
      }
      return 0;
    }

    /// <summary>
    /// Uses F#'s generic equality comparer, so this hash stays consistent with the structural
    /// Equals overloads.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Compares buffers, then the forward pass, then the backward pass, stopping at the first
    /// mismatch. A null or foreign argument gives false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        ScheduleCalculationOutputs other = obj as ScheduleCalculationOutputs;
        if (other != null)
        {
          if (this._buffers.Equals(other._buffers, comp))
          {
            if (this._forwardPass.Equals(other._forwardPass, comp))
            {
              return this._backwardPass.Equals(other._backwardPass, comp);
            }
            else
              return false;
          }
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
    /// Calls each component's typed Equals without a comparer, in the same order and with the same
    /// short-circuiting. A null argument gives false.
    /// </summary>
    public bool Equals(ScheduleCalculationOutputs obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (this._buffers.Equals(obj._buffers))
          {
            if (this._forwardPass.Equals(obj._forwardPass))
              return this._backwardPass.Equals(obj._backwardPass);
            else
              return false;
          }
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
    /// Rejects null and other types. Otherwise it forwards to the typed overload.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      ScheduleCalculationOutputs other = obj as ScheduleCalculationOutputs;
      if (other != null)
        return this.Equals(other);
      else
        return false;
    }
  }
}
