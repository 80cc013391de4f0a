/*
 * Models a late-date scheduling constraint as a closed two-case union: a date by which something
 * must start, or a date by which it must finish. Each case is a nested subclass holding one
 * readonly DateTime, built only through the static New* factories. Equality, ordering and hashing
 * all work the same way: they first split on the case tag (0 for start, 1 for finish) and only
 * then look at the stored date. The attributes from the F# core library let F# code treat the type
 * as a discriminated union, and F# "%A" formatting drives ToString and the debugger text.
 */
namespace Drarotro;

/// <summary>
/// Marked as an F# sum type, so F# pattern matching sees StartOnOrBefore and FinishOnOrBefore as
/// its cases. The abstract base with an internal constructor means outside this assembly these two
/// nested classes are the only subclasses that can exist.
/// </summary>
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[global::System.Serializable]
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
public abstract class LateDateConstraint : global::System.IEquatable<global::Drarotro.LateDateConstraint>, global::System.IComparable<global::Drarotro.LateDateConstraint>, global::System.IComparable, global::System.Collections.IStructuralEquatable, global::System.Collections.IStructuralComparable
{
	/// <summary>
	/// Internal, so callers in other assemblies cannot add cases and must use NewStartOnOrBefore or
	/// NewFinishOnOrBefore.
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCode]
	internal LateDateConstraint()
	{
	}

	/// <summary>
	/// Union case 0. The date is stored as given, with no check on its Kind or range.
	/// </summary>
	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
	public static Drarotro.LateDateConstraint NewStartOnOrBefore(global::System.DateTime item)
	{
		return new Drarotro.LateDateConstraint.StartOnOrBefore(item);
	}

	/// <summary>
	/// Hidden from the debugger view because the case is already visible from the runtime type.
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public bool IsStartOnOrBefore
	{
		[global::System.Diagnostics.DebuggerNonUserCode]
		get
		{
			return this is Drarotro.LateDateConstraint.StartOnOrBefore;
		}
	}

	/// <summary>
	/// Union case 1. This tag makes FinishOnOrBefore order after every StartOnOrBefore in
	/// CompareTo.
	/// </summary>
	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
	public static Drarotro.LateDateConstraint NewFinishOnOrBefore(global::System.DateTime item)
	{
		return new Drarotro.LateDateConstraint.FinishOnOrBefore(item);
	}

	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public bool IsFinishOnOrBefore
	{
		[global::System.Diagnostics.DebuggerNonUserCode]
		get
		{
			return this is Drarotro.LateDateConstraint.FinishOnOrBefore;
		}
	}

	/// <summary>
	/// Gives the case number that CompareTo, Equals and GetHashCode use. It tests only for
	/// FinishOnOrBefore, so any other instance reports 0.
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public int Tag
	{
		[global::System.Diagnostics.DebuggerNonUserCode]
		get
		{
			return this is Drarotro.LateDateConstraint.FinishOnOrBefore ? 1 : 0;
		}
	}

	/// <summary>
	/// Feeds the DebuggerDisplay attribute. It uses the same F# structured "%A" printing as
	/// ToString, with extra format flags.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	[global::System.Diagnostics.DebuggerNonUserCode]
	internal object __DebugDisplay()
	{
		return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Drarotro.LateDateConstraint, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Drarotro.LateDateConstraint, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
	}

	/// <summary>
	/// Formats through F# "%A" printing, which writes the case name followed by its date.
	/// </summary>
	public override string ToString()
	{
		return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Drarotro.LateDateConstraint, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Drarotro.LateDateConstraint, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Drarotro.LateDateConstraint>("%+A")).Invoke(this);
	}

	/// <summary>
	/// Orders by tag first, then by date within a case. Example: StartOnOrBefore(any date) against
	/// FinishOnOrBefore(any date) gives 0 - 1 = -1, so all start constraints sort before all finish
	/// constraints whatever their dates.
	/// </summary>
	public int CompareTo(global::Drarotro.LateDateConstraint obj)
	{
		if (this != null)
		{
			if (obj != null)
			{
				int thisTag;
				if (this is Drarotro.LateDateConstraint.FinishOnOrBefore)
				{
					thisTag = 1;
				}
				else
				{
					thisTag = 0;
				}
				int otherTag;
				if (obj is Drarotro.LateDateConstraint.FinishOnOrBefore)
				{
					otherTag = 1;
				}
				else
				{
					otherTag = 0;
				}
				// When both tags match, the cast of obj to the same case is safe because the tag
				// fully fixes the subclass.
				if (thisTag == otherTag)
				{
					if (this is Drarotro.LateDateConstraint.StartOnOrBefore)
					{
						Drarotro.LateDateConstraint.StartOnOrBefore startOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)this;
						Drarotro.LateDateConstraint.StartOnOrBefore otherStartOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)obj;
						// Comparer<DateTime>.Default compares ticks and ignores DateTimeKind, so a
						// Utc and a Local value with the same ticks compare as 0.
						return global::System.Collections.Generic.Comparer<global::System.DateTime>.Default.Compare(startOnOrBefore.item, otherStartOnOrBefore.item);
					}
					Drarotro.LateDateConstraint.FinishOnOrBefore finishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)this;
					Drarotro.LateDateConstraint.FinishOnOrBefore otherFinishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)obj;
					return global::System.Collections.Generic.Comparer<global::System.DateTime>.Default.Compare(finishOnOrBefore.item, otherFinishOnOrBefore.item);
				}
				// The result is only ever -1 or 1 here, since tags are 0 or 1.
				return thisTag - otherTag;
			}
			// A null argument sorts before any instance, so a non-null receiver compares greater.
			return 1;
		}
		if (obj != null)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// The cast throws InvalidCastException when obj is not a LateDateConstraint. A null obj casts
	/// to null and reaches the "greater than null" branch.
	/// </summary>
	public int CompareTo(object obj)
	{
		return CompareTo((global::Drarotro.LateDateConstraint)obj);
	}

	/// <summary>
	/// This is the IStructuralComparable entry point. It gives the same ordering as the typed
	/// CompareTo: tag first, then Comparer&lt;DateTime&gt;.Default on the dates.
	/// </summary>
	public int CompareTo(object obj, global::System.Collections.IComparer comp)
	{
		global::Drarotro.LateDateConstraint other = (global::Drarotro.LateDateConstraint)obj;
		if (this != null)
		{
			if (other != null)
			{
				int thisTag;
				if (this is Drarotro.LateDateConstraint.FinishOnOrBefore)
				{
					thisTag = 1;
				}
				else
				{
					thisTag = 0;
				}
				int otherTag;
				if (other is Drarotro.LateDateConstraint.FinishOnOrBefore)
				{
					otherTag = 1;
				}
				else
				{
					otherTag = 0;
				}
				if (thisTag == otherTag)
				{
					if (this is Drarotro.LateDateConstraint.StartOnOrBefore)
					{
						Drarotro.LateDateConstraint.StartOnOrBefore startOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)this;
						Drarotro.LateDateConstraint.StartOnOrBefore otherStartOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)other;
						return global::System.Collections.Generic.Comparer<global::System.DateTime>.Default.Compare(startOnOrBefore.item, otherStartOnOrBefore.item);
					}
					Drarotro.LateDateConstraint.FinishOnOrBefore finishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)this;
					Drarotro.LateDateConstraint.FinishOnOrBefore otherFinishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)other;
					return global::System.Collections.Generic.Comparer<global::System.DateTime>.Default.Compare(finishOnOrBefore.item, otherFinishOnOrBefore.item);
				}
				return thisTag - otherTag;
			}
			return 1;
		}
		if (other != null)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Mixes the case tag into the date's hash, so the same date under different cases usually
	/// hashes differently. The date itself is hashed through the supplied comparer.
	/// </summary>
	public int GetHashCode(global::System.Collections.IEqualityComparer comp)
	{
		if (this != null)
		{
			int hash = 0;
			if (this is Drarotro.LateDateConstraint.StartOnOrBefore)
			{
				Drarotro.LateDateConstraint.StartOnOrBefore startOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)this;
				hash = 0;
				// With hash = 0, (0 << 6) + (0 >> 2) is 0, so the result is the constant plus the
				// date's hash.
				hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.DateTime>(comp, startOnOrBefore.item) + ((hash << 6) + (hash >> 2)));
				return hash;
			}
			Drarotro.LateDateConstraint.FinishOnOrBefore finishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)this;
			hash = 1;
			// With hash = 1, (1 << 6) + (1 >> 2) = 64 + 0 = 64, so a finish constraint's hash is
			// 64 more than a start constraint's hash for the same date (before any int overflow
			// wraps).
			hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.DateTime>(comp, finishOnOrBefore.item) + ((hash << 6) + (hash >> 2)));
			return hash;
		}
		return 0;
	}

	/// <summary>
	/// Uses the F# generic equality comparer, so plain .NET hashing matches what F# structural
	/// hashing produces.
	/// </summary>
	public sealed override int GetHashCode()
	{
		return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
	}

	/// <summary>
	/// This is the IStructuralEquatable entry point. The `as` cast makes any non-LateDateConstraint
	/// argument, including null, return false rather than throw.
	/// </summary>
	public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
	{
		if (this != null)
		{
			Drarotro.LateDateConstraint other = obj as Drarotro.LateDateConstraint;
			if (other != null)
			{
				int thisTag;
				if (this is Drarotro.LateDateConstraint.FinishOnOrBefore)
				{
					thisTag = 1;
				}
				else
				{
					thisTag = 0;
				}
				int otherTag;
				if (other is Drarotro.LateDateConstraint.FinishOnOrBefore)
				{
					otherTag = 1;
				}
				else
				{
					otherTag = 0;
				}
				// Different tags are never equal, even when the dates match.
				if (thisTag == otherTag)
				{
					if (this is Drarotro.LateDateConstraint.StartOnOrBefore)
					{
						Drarotro.LateDateConstraint.StartOnOrBefore startOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)this;
						Drarotro.LateDateConstraint.StartOnOrBefore otherStartOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)other;
						// EqualityComparer<DateTime>.Default also ignores DateTimeKind, so only
						// the ticks must match.
						return global::System.Collections.Generic.EqualityComparer<global::System.DateTime>.Default.Equals(startOnOrBefore.item, otherStartOnOrBefore.item);
					}
					Drarotro.LateDateConstraint.FinishOnOrBefore finishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)this;
					Drarotro.LateDateConstraint.FinishOnOrBefore otherFinishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)other;
					return global::System.Collections.Generic.EqualityComparer<global::System.DateTime>.Default.Equals(finishOnOrBefore.item, otherFinishOnOrBefore.item);
				}
				return false;
			}
			return false;
		}
		return !(obj is global::Drarotro.LateDateConstraint);
	}

	/// <summary>
	/// Two instances are equal only when they are the same case and hold the same ticks. A null
	/// argument gives false.
	/// </summary>
	public bool Equals(global::Drarotro.LateDateConstraint obj)
	{
		if (this != null)
		{
			if (obj != null)
			{
				int thisTag;
				if (this is Drarotro.LateDateConstraint.FinishOnOrBefore)
				{
					thisTag = 1;
				}
				else
				{
					thisTag = 0;
				}
				int otherTag;
				if (obj is Drarotro.LateDateConstraint.FinishOnOrBefore)
				{
					otherTag = 1;
				}
				else
				{
					otherTag = 0;
				}
				if (thisTag == otherTag)
				{
					if (this is Drarotro.LateDateConstraint.StartOnOrBefore)
					{
						Drarotro.LateDateConstraint.StartOnOrBefore startOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)this;
						Drarotro.LateDateConstraint.StartOnOrBefore otherStartOnOrBefore = (Drarotro.LateDateConstraint.StartOnOrBefore)obj;
						return global::System.Collections.Generic.EqualityComparer<global::System.DateTime>.Default.Equals(startOnOrBefore.item, otherStartOnOrBefore.item);
					}
					Drarotro.LateDateConstraint.FinishOnOrBefore finishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)this;
					Drarotro.LateDateConstraint.FinishOnOrBefore otherFinishOnOrBefore = (Drarotro.LateDateConstraint.FinishOnOrBefore)obj;
					return global::System.Collections.Generic.EqualityComparer<global::System.DateTime>.Default.Equals(finishOnOrBefore.item, otherFinishOnOrBefore.item);
				}
				return false;
			}
			return false;
		}
		return !(obj is global::Drarotro.LateDateConstraint);
	}

	/// <summary>
	/// Sealed so subclasses cannot change equality. It forwards to the typed Equals, and any other
	/// type or null gives false.
	/// </summary>
	public sealed override bool Equals(object obj)
	{
		global::Drarotro.LateDateConstraint other = obj as Drarotro.LateDateConstraint;
		if (other != null)
		{
			return this.Equals(other);
		}
		return false;
	}

	/// <summary>
	/// The start case. Its date is set once in the internal constructor and read through Item.
	/// </summary>
	[global::System.Serializable]
	[global::System.Runtime.CompilerServices.SpecialName]
	[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
	[global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Drarotro.LateDateConstraint.StartOnOrBeforeDebugView))]
	public class StartOnOrBefore : global::Drarotro.LateDateConstraint
	{
		/// <summary>
		/// Hidden in the debugger because StartOnOrBeforeDebugView shows it as Item instead.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly global::System.DateTime item;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal StartOnOrBefore(global::System.DateTime item)
		{
			this.item = item;
		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public global::System.DateTime Item
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this.item;
			}
		}
	}

	/// <summary>
	/// The finish case, shaped like StartOnOrBefore. Its tag of 1 puts it after start constraints
	/// in ordering.
	/// </summary>
	[global::System.Serializable]
	[global::System.Runtime.CompilerServices.SpecialName]
	[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
	[global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Drarotro.LateDateConstraint.FinishOnOrBeforeDebugView))]
	public class FinishOnOrBefore : global::Drarotro.LateDateConstraint
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly global::System.DateTime item;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal FinishOnOrBefore(global::System.DateTime item)
		{
			this.item = item;
		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public global::System.DateTime Item
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this.item;
			}
		}
	}

	/// <summary>
	/// Named by the DebuggerTypeProxy attribute on StartOnOrBefore, so the debugger shows this
	/// object's Item in place of the raw hidden field.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal class StartOnOrBeforeDebugView
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		internal global::Drarotro.LateDateConstraint.StartOnOrBefore _obj;

		[global::System.Diagnostics.DebuggerNonUserCode]
		public StartOnOrBeforeDebugView(global::Drarotro.LateDateConstraint.StartOnOrBefore obj)
		{
			this._obj = obj;
		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public global::System.DateTime Item
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._obj.item;
			}
		}
	}

	/// <summary>
	/// The debugger proxy for FinishOnOrBefore. It reads the wrapped instance's item field
	/// directly.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal class FinishOnOrBeforeDebugView
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		internal global::Drarotro.LateDateConstraint.FinishOnOrBefore _obj;

		[global::System.Diagnostics.DebuggerNonUserCode]
		public FinishOnOrBeforeDebugView(global::Drarotro.LateDateConstraint.FinishOnOrBefore obj)
		{
			this._obj = obj;
		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public global::System.DateTime Item
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._obj.item;
			}
		}
	}
}
