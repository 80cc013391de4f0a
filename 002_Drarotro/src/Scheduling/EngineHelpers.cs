/*
 * Defines two F# style types for scheduling: an exception that carries an array of Activity
 * values, and a three-case tag struct, VisitState. Both get value semantics by comparing their
 * contents rather than object identity. The exception compares and hashes its activity array
 * through F# generic equality. VisitState keeps only an integer tag, so its equality, ordering and
 * hashing all use that tag.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Microsoft.FSharp.Core;

using T = Drarotro.Scheduling.EngineHelpers;

namespace Drarotro.Scheduling
{
	[CompilationMapping(SourceConstructFlags.Module)]
	public static class EngineHelpers
	{
		[Serializable]
		[CompilationMapping(SourceConstructFlags.Exception)]
		public class CycleDetectedExn : Exception, IStructuralEquatable
		{
			/// <summary>
			/// Set only by the constructor that takes an array; the parameterless and serialization
			/// constructors leave it null.
			/// </summary>
			internal Activity[] cycleActivities;

			[CompilationMapping(SourceConstructFlags.Field, 0)]
			public Activity[] Data0 => this.cycleActivities;

			public CycleDetectedExn(Activity[] data0) => this.cycleActivities = data0;

			public CycleDetectedExn() : base()
			{
			}

			/// <summary>
			/// Restores only base Exception state; cycleActivities is not serialized, so Data0 is null after
			/// deserialization.
			/// </summary>
			protected CycleDetectedExn(SerializationInfo info, StreamingContext context) : base(info, context)
			{
			}

			public int GetHashCode(IEqualityComparer comp)
			{
				if (!(this is CycleDetectedExn))
				{
					return 0;
				}
				int hash = 0;
				// Golden-ratio hash mix over the activity array; with hash starting at 0 the shift
				// terms add nothing, so the result is -1640531527 plus the array hash.
				hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Activity[]>(comp, this.Data0) + ((hash << 6) + (hash >> 2)));
				return hash;
			}

			/// <summary>
			/// The F# generic equality comparer hashes the array element by element, so two
			/// exceptions holding equal activities in the same order hash alike.
			/// </summary>
			public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

			/// <summary>
			/// Two instances are equal only when both are CycleDetectedExn and their arrays match
			/// element-wise under comp; any other object, including another Exception type, gives
			/// false.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (this is CycleDetectedExn)
				{
					if (!(obj is Exception exception))
					{
						return false;
					}
					if (exception is CycleDetectedExn otherCycle)
					{
						return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Activity[]>(comp, this.Data0, otherCycle.Data0);
					}
					return false;
				}
				return obj == null;
			}

			/// <summary>
			/// Uses the equivalence-relation form of F# generic equality over the two arrays; a
			/// null argument gives false.
			/// </summary>
			public bool Equals(Exception obj)
			{
				if (!(this is CycleDetectedExn))
				{
					return obj == null;
				}
				if (obj == null)
				{
					return false;
				}
				if (obj is CycleDetectedExn otherCycle)
				{
					return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Activity[]>(this.Data0, otherCycle.Data0);
				}
				return false;
			}

			/// <summary>
			/// Non-exception arguments are rejected here, so the typed overload only ever sees an
			/// Exception or null.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is Exception exception))
				{
					return false;
				}
				return Equals(exception);
			}
		}

		/// <summary>
		/// The struct holds just the integer tag: 0 for NotVisited, 1 for Visiting, 2 for Visited.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Size = 1, CharSet = CharSet.Auto)]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[CompilationMapping(SourceConstructFlags.SumType)]
		public struct VisitState : IEquatable<T.VisitState>, IStructuralEquatable, IComparable<T.VisitState>, IComparable, IStructuralComparable
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal int _tag;

			/// <summary>
			/// default(VisitState) also has tag 0, so an uninitialised value equals NotVisited.
			/// </summary>
			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public static VisitState NotVisited
			{
				[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
				get => new VisitState(0, false);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsNotVisited
			{
				[DebuggerNonUserCode]
				get => Tag == 0;
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public static VisitState Visiting
			{
				[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
				get => new VisitState(1, (byte)0);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsVisiting
			{
				[DebuggerNonUserCode]
				get => Tag == 1;
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public static VisitState Visited
			{
				[CompilationMapping(SourceConstructFlags.UnionCase, 2)]
				get => new VisitState(2, (sbyte)0);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsVisited
			{
				[DebuggerNonUserCode]
				get => Tag == 2;
			}

			/// <summary>
			/// The second parameter is ignored. The three constructors differ only in its type,
			/// which gives each case its own overload.
			/// </summary>
			[DebuggerNonUserCode]
			internal VisitState(int _tag, bool c)
			{
				this._tag = _tag;
			}

			[DebuggerNonUserCode]
			internal VisitState(int _tag, byte c)
			{
				this._tag = _tag;
			}

			[DebuggerNonUserCode]
			internal VisitState(int _tag, sbyte c)
			{
				this._tag = _tag;
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int Tag
			{
				[DebuggerNonUserCode]
				get => _tag;
			}

			[SpecialName]
			[DebuggerNonUserCode]
			internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<VisitState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

			/// <summary>
			/// Formats with F# %+A structured printing, which shows the case name.
			/// </summary>
			public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<VisitState, string>, Unit, string, string, T.VisitState>("%+A")).Invoke(this);

			/// <summary>
			/// Orders by tag, NotVisited &lt; Visiting &lt; Visited. For example,
			/// Visited.CompareTo(NotVisited) gives 2 - 0 = 2, and the reverse call gives -2.
			/// </summary>
			public int CompareTo(T.VisitState obj)
			{
				if (_tag == obj._tag)
				{
					return 0;
				}
				return _tag - obj._tag;
			}

			/// <summary>
			/// A non-VisitState argument makes the unboxing cast throw. A null argument also throws
			/// instead of returning a result.
			/// </summary>
			public int CompareTo(object obj) => CompareTo((T.VisitState)obj);

			/// <summary>
			/// comp is not used. The result is the same tag difference as the typed overload.
			/// </summary>
			public int CompareTo(object obj, IComparer comp)
			{
				VisitState other = (VisitState)obj;
				if (_tag == other._tag)
				{
					return 0;
				}
				return _tag - other._tag;
			}

			/// <summary>
			/// The hash is the tag itself, so it can only be 0, 1 or 2.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp) => _tag;

			public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

			/// <summary>
			/// Boxed VisitState values of the same case are equal; anything else gives false.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (obj is T.VisitState other)
				{
					return _tag == other._tag;
				}
				return false;
			}

			public bool Equals(T.VisitState obj)
			{
				return _tag == obj._tag;
			}

			public override bool Equals(object obj)
			{
				if (obj is T.VisitState other)
				{
					return Equals(other);
				}
				return false;
			}
		}
	}
}
