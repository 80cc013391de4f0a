/*
 * Models an early-date scheduling bound as one of two cases, each holding one DateTime: a start
 * bound or a finish bound. Values are built through the two static factories and inspected through
 * Tag, the Is properties and each case's Item. They can be compared, equated and hashed by value,
 * so they can be sorted or used as dictionary keys. Each structural member first derives a tag of
 * 0 or 1 from the runtime case. When the two tags differ, the result is decided by tag alone;
 * otherwise the wrapped DateTime values decide it.
 */
namespace Drarotro
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.FSharp.Core;

    /// <summary>
    /// Closed two-case union: the base constructor is internal, so code outside the assembly cannot
    /// add cases and must create values through the factories.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class EarlyDateConstraint : IEquatable<EarlyDateConstraint>, IStructuralEquatable, 
        IComparable<EarlyDateConstraint>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Factory for case 0; wraps the date in a new StartOnOrAfter without validation, so any
        /// DateTime, including MinValue or MaxValue, is accepted unchanged.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static EarlyDateConstraint NewStartOnOrAfter(DateTime item) { return new StartOnOrAfter(item); }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsStartOnOrAfter {
            [DebuggerNonUserCode]
            get { return this is EarlyDateConstraint.StartOnOrAfter; }
        }

        /// <summary>
        /// Factory for case 1, building a FinishOnOrAfter; like the other factory, it stores the
        /// date as given.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static EarlyDateConstraint NewFinishOnOrAfter(DateTime item) { return new FinishOnOrAfter(item); }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsFinishOnOrAfter {
            [DebuggerNonUserCode]
            get { return this is EarlyDateConstraint.FinishOnOrAfter; }
        }

        /// <summary>
        /// Returns 1 for FinishOnOrAfter and 0 otherwise, matching the union case numbers on the
        /// two factories; the comparison and equality members compute this same tag inline.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag {
            [DebuggerNonUserCode]
            get { return this is EarlyDateConstraint.FinishOnOrAfter ? 1 : 0; }
        }

        #region Debug display
        /// <summary>
        /// Debugger text built with F# structured printf formatting; the DebuggerDisplay attributes
        /// on the base type and both cases call this.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EarlyDateConstraint, string>>(new PrintfFormat<FSharpFunc<EarlyDateConstraint, string>, Unit, string, string, string>("%+0.8A")).Invoke(this); }

        /// <summary>
        /// The F# %+A structured format produces text that names the case and shows its date.
        /// </summary>
        public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EarlyDateConstraint, string>>(new PrintfFormat<FSharpFunc<EarlyDateConstraint, string>, Unit, string, string, EarlyDateConstraint>("%+A")).Invoke(this); }
        #endregion

        /// <summary>
        /// Case 0, holding the earliest allowed start. Its constructor is internal, so outside code
        /// obtains instances through NewStartOnOrAfter.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(EarlyDateConstraint.StartOnOrAfterDebugView))]
        [Serializable]
        [SpecialName]
        public class StartOnOrAfter : EarlyDateConstraint
        {
            /// <summary>
            /// Hidden in the debugger, where the type proxy shows it as Item instead. It is
            /// readonly, so a value never changes after construction and its hash stays stable
            /// while it is used as a key.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DateTime item;

            [DebuggerNonUserCode]
            internal StartOnOrAfter(DateTime item) { this.item = item; }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public DateTime Item
            {
                [DebuggerNonUserCode]
                get { return this.item; }
            }
        }

        /// <summary>
        /// Case 1, holding the earliest allowed finish; outside code obtains instances through
        /// NewFinishOnOrAfter.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(EarlyDateConstraint.FinishOnOrAfterDebugView))]
        [Serializable]
        [SpecialName]
        public class FinishOnOrAfter : EarlyDateConstraint
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DateTime item;

            [DebuggerNonUserCode]
            internal FinishOnOrAfter(DateTime item) { this.item = item; }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public DateTime Item
            {
                [DebuggerNonUserCode]
                get { return this.item; }
            }
        }

        /// <summary>
        /// Debugger proxy that shows only the wrapped date rather than the raw field.
        /// </summary>
        [SpecialName]
        internal class StartOnOrAfterDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal StartOnOrAfter _obj;

            [DebuggerNonUserCode]
            public StartOnOrAfterDebugView(StartOnOrAfter obj) { _obj = obj; }

            [DebuggerNonUserCode]
            public DateTime Item => this._obj.item;
        }

        [SpecialName]
        internal class FinishOnOrAfterDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FinishOnOrAfter _obj;

            [DebuggerNonUserCode]
            public FinishOnOrAfterDebugView(FinishOnOrAfter obj) { _obj = obj; }

            [DebuggerNonUserCode]
            public DateTime Item => this._obj.item;
        }

        [DebuggerNonUserCode]
        internal EarlyDateConstraint() {}

        #region Structural
        /// <summary>
        /// Orders by tag first, then by date. With different tags it returns thisTag - otherTag, so
        /// a start bound compared with a finish bound gives 0 - 1 = -1 even when the start date is
        /// later. Every start bound therefore sorts before every finish bound. With equal tags,
        /// DateTime.Compare decides by ticks alone. A null argument returns 1, so null sorts first.
        /// </summary>
        public int CompareTo(EarlyDateConstraint obj) {
            if (this != null) {
                if (obj != null) {
                    int thisTag = this is FinishOnOrAfter ? 1 : 0;
                    int otherTag = obj is FinishOnOrAfter ? 1 : 0;

                    if (thisTag == otherTag) {
                        // Equal tags mean both sides are the same case, so casting obj to this
                        // case's class succeeds here.
                        if (this is StartOnOrAfter) {
                            var thisCase = (StartOnOrAfter)this;
                            var otherCase = (StartOnOrAfter)obj;
                            return DateTime.Compare(thisCase.item, otherCase.item);
                        }
                        else {
                            var thisCase = (FinishOnOrAfter)this;
                            var otherCase = (FinishOnOrAfter)obj;
                            return DateTime.Compare(thisCase.item, otherCase.item);
                        }
                    }
                    else return thisTag - otherTag;
                }
                else return 1;
            }
            else return obj != null ? -1 : 0;
        }

        /// <summary>
        /// Casts before comparing: a null argument sorts before this value, and an object of any
        /// other type throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj) { return CompareTo((EarlyDateConstraint)obj); }

        /// <summary>
        /// Follows the same ordering as the typed CompareTo, after a cast that throws
        /// InvalidCastException for objects of other types.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            var other = (EarlyDateConstraint)obj;
            if (this != null) {
                if (other != null) {
                    int thisTag = this is FinishOnOrAfter ? 1 : 0;
                    int otherTag = other is FinishOnOrAfter ? 1 : 0;

                    if (thisTag == otherTag) {
                        if (this is StartOnOrAfter) {
                            var thisCase = (StartOnOrAfter)this;
                            var otherCase = (StartOnOrAfter)other;
                            return DateTime.Compare(thisCase.item, otherCase.item);
                        }
                        else {
                            var thisCase = (FinishOnOrAfter)this;
                            var otherCase = (FinishOnOrAfter)other;
                            return DateTime.Compare(thisCase.item, otherCase.item);
                        }
                    }
                    else return thisTag - otherTag;
                }
                else return 1;
            }
            else return other != null ? -1 : 0;
        }

        /// <summary>
        /// Mixes a per-case seed into the date's hash, so a start bound and a finish bound with the
        /// same date usually hash differently. Null yields 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this != null) {
                int hash = 0;
                if (this is StartOnOrAfter) {
                    var startOnOrAfter = (StartOnOrAfter)this;
                    hash = 0;
                    // Seed 0 gives (0 << 6) + (0 >> 2) = 0, so the result is the date hash minus
                    // 1640531527.
                    hash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, startOnOrAfter.item) + ((hash << 6) + (hash >> 2)) - 1640531527;
                    return hash;
                }
                else {
                    var finishOnOrAfter = (FinishOnOrAfter)this;
                    // Seed 1 gives (1 << 6) + (1 >> 2) = 64 + 0 = 64, so the result is the date
                    // hash plus 64 minus 1640531527.
                    hash = 1;
                    hash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, finishOnOrAfter.item) + ((hash << 6) + (hash >> 2)) - 1640531527;
                    return hash;
                }
            }
            else return 0;
        }

        /// <summary>
        /// Hashes with the F# generic equality comparer, so values that Equals reports as equal get
        /// equal plain hashes.
        /// </summary>
        public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

        /// <summary>
        /// Uses an as-cast, so an object of another type returns false instead of throwing. Within
        /// the same case, DateTime.Equals compares ticks only, so two dates that differ only in
        /// Kind count as equal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            if (this != null) {
                var other = obj as EarlyDateConstraint;
                if (other != null) {
                    int thisTag = this is FinishOnOrAfter ? 1 : 0;
                    int otherTag = other is FinishOnOrAfter ? 1 : 0;

                    if (thisTag == otherTag) {
                        if (this is StartOnOrAfter) {
                            var thisCase = (StartOnOrAfter)this;
                            var otherCase = (StartOnOrAfter)other;
                            return DateTime.Equals(thisCase.item, otherCase.item);
                        }
                        else {
                            var thisCase = (FinishOnOrAfter)this;
                            var otherCase = (FinishOnOrAfter)other;
                            return DateTime.Equals(thisCase.item, otherCase.item);
                        }
                    }
                    else return false;
                }
                else return false;
            }
            else return obj == null;
        }

        /// <summary>
        /// Typed equality: true only when both values are the same case and their dates have equal
        /// ticks; a null argument gives false.
        /// </summary>
        public bool Equals(EarlyDateConstraint obj) {
            if (this != null) {
                if (obj != null) {
                    int thisTag = this is FinishOnOrAfter ? 1 : 0;
                    int otherTag = obj is FinishOnOrAfter ? 1 : 0;

                    if (thisTag == otherTag) {
                        if (this is StartOnOrAfter) {
                            var thisCase = (StartOnOrAfter)this;
                            var otherCase = (StartOnOrAfter)obj;
                            return DateTime.Equals(thisCase.item, otherCase.item);
                        }
                        else {
                            var thisCase = (FinishOnOrAfter)this;
                            var otherCase = (FinishOnOrAfter)obj;
                            return DateTime.Equals(thisCase.item, otherCase.item);
                        }
                    }
                    else return false;
                }
                else return false;
            }
            else return obj == null;
        }

        /// <summary>
        /// Forwards to the typed Equals after an as-cast; null or any object that is not this union
        /// gives false.
        /// </summary>
        public sealed override bool Equals(object obj) {
            var other = obj as EarlyDateConstraint;
            if (other != null) return Equals(other);
            else return false;
        }
        #endregion
    }
}
