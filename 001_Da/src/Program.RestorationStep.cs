/*
 * Gives the Model record value equality over its fields and defines two tagged-case types,
 * RestorationStep and Msg, in which an integer _tag picks the case. Cases that carry no data share
 * one static instance each. Cases with data are nested subclasses that hold their payload in
 * readonly fields set once at construction. For RestorationStep, equality, ordering and hashing
 * all read the tag first and then look at the payload of the matching case only, so steps of
 * different cases are never equal and always order by tag. Msg follows the same pattern for its
 * data-free cases.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Da.Shared;
using Microsoft.FSharp.Core;
using static Drarotro.Scheduling.Engine;

namespace Da
{
    public static partial class Program
    {
        public sealed partial class Model : IEquatable<Model>, IStructuralEquatable
        {
            /// <summary>
            /// Compares the two models field by field in the order listed and stops at the first
            /// mismatch. title uses ordinal string.Equals. isNetworkScreenEnabled and isShuttingDown
            /// use ==. The fields passed to LanguagePrimitives.GenericEqualityER get FSharp.Core
            /// structural equality, under which NaN equals NaN.
            /// </summary>
            public bool Equals(Model? obj)
            {
                // A null argument is never equal, so m.Equals(null) returns false instead of
                // throwing.
                if (obj is null)
                {
                    return false;
                }

                // A field added to Model must also be added to this chain, or two models that
                // differ only in that field will compare equal.
                return string.Equals(this.title, obj.title)
                    && this.paneStates.Equals(obj.paneStates)
                    && LanguagePrimitives.GenericEqualityER(this.ganttColumns, obj.ganttColumns)
                    && this.processingDisplay.Equals(obj.processingDisplay)
                    && LanguagePrimitives.GenericEqualityER(this.dataset, obj.dataset)
                    && LanguagePrimitives.GenericEqualityER(this.timelineListBox, obj.timelineListBox)
                    && LanguagePrimitives.GenericEqualityER(this.reportTableOfContentsListBox, obj.reportTableOfContentsListBox)
                    && this.screen.Equals(obj.screen)
                    && this.isNetworkScreenEnabled == obj.isNetworkScreenEnabled
                    && LanguagePrimitives.GenericEqualityER(this.openProjectModel, obj.openProjectModel)
                    && this.isShuttingDown == obj.isShuttingDown
                    && LanguagePrimitives.GenericEqualityER(this.cancellationSessionManager, obj.cancellationSessionManager)
                    && LanguagePrimitives.GenericEqualityER(this.calculationProgressVM, obj.calculationProgressVM);
            }

            /// <summary>
            /// The as cast turns both null and a non-Model argument into null, which the typed
            /// overload reports as not equal.
            /// </summary>
            public sealed override bool Equals(object? obj)
            {
                return this.Equals(obj as Model);
            }
        }

        /// <summary>
        /// Step kinds chosen by _tag: 0 NoRestoration, 1 RestorePrevTitle with a string, 2
        /// RestoreBackwardPassTarget with a BackwardPassTarget and an ElementHandle, 3
        /// RestoreNearCriticalMax. Steps can be compared, ordered and hashed, and in each case the
        /// tag is read before the payload.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public class RestorationStep : IEquatable<RestorationStep>, IStructuralEquatable, IComparable<RestorationStep>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Fixed at construction and read by every equality, comparison and hash branch below,
            /// so each subclass must pass its own case number to the base constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Cached instance that NoRestoration always returns. Equality compares tags, not
            /// references, so any other tag-0 step still equals it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RestorationStep _unique_NoRestoration = new RestorationStep(0);

            /// <summary>
            /// Cached instance that RestoreNearCriticalMax always returns, with tag 3.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RestorationStep _unique_RestoreNearCriticalMax = new RestorationStep(3);

            /// <summary>
            /// Internal, so code outside the assembly builds steps only through the static
            /// properties and New factories, which keep each tag matched to its subclass.
            /// </summary>
            [DebuggerNonUserCode]
            internal RestorationStep(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Hands out the shared instance without allocating, so repeated uses are the same
            /// object.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static RestorationStep NoRestoration
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_NoRestoration;
                }
            }

            /// <summary>
            /// Reads only Tag, so the check never inspects or casts the payload.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsNoRestoration
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 0;
                }
            }

            /// <summary>
            /// Builds a tag-1 step that holds the given title. The title is not checked, and a null
            /// title is later hashed as 0 and compared by the ordinal string routines.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static RestorationStep NewRestorePrevTitle(string item)
            {
                return new RestorationStep.RestorePrevTitle(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRestorePrevTitle
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            /// <summary>
            /// Builds a tag-2 step. In ordering, item1 decides first and item2 breaks ties.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static RestorationStep NewRestoreBackwardPassTarget(BackwardPassTarget item1, ElementHandle item2)
            {
                return new RestorationStep.RestoreBackwardPassTarget(item1, item2);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRestoreBackwardPassTarget
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 2;
                }
            }

            /// <summary>
            /// Always the same tag-3 instance, like NoRestoration.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static RestorationStep RestoreNearCriticalMax
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
                get
                {
                    return _unique_RestoreNearCriticalMax;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRestoreNearCriticalMax
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 3;
                }
            }

            /// <summary>
            /// The case number that all the Is properties and the comparison switches read.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Feeds the DebuggerDisplay attribute. It formats the step with FSharp.Core %A
            /// structured printing, so the debugger shows the case name and payload.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<RestorationStep, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Also uses %A printing, so the text follows the case name and payload values.
            /// Changing a payload type changes this output.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<RestorationStep, string>, Unit, string, string, RestorationStep>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders steps by tag first and by payload only within the same case. A null argument
            /// sorts before any step.
            /// </summary>
            public int CompareTo(RestorationStep? obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Tags are read from the fields directly, so comparing them needs no cast.
                        int thisTag = _tag;
                        int otherTag = obj._tag;
                        // The cast below is only done when both tags are equal, so it cannot fail.
                        if (thisTag == otherTag)
                        {
                            switch (Tag)
                            {
                                case 1:
                                    {
                                        RestorePrevTitle thisTitleStep = (RestorePrevTitle)this;
                                        RestorePrevTitle otherTitleStep = (RestorePrevTitle)obj;
                                        // Ordinal comparison by character code, independent of
                                        // culture. For example, "B" sorts before "a" because 'B'
                                        // is 66 and 'a' is 97. A null title sorts before any
                                        // non-null one.
                                        return string.CompareOrdinal(thisTitleStep.item, otherTitleStep.item);
                                    }
                                case 2:
                                    {
                                        RestoreBackwardPassTarget thisTargetStep = (RestoreBackwardPassTarget)this;
                                        RestoreBackwardPassTarget otherTargetStep = (RestoreBackwardPassTarget)obj;
                                        // item1 is compared with FSharp.Core's generic comparer,
                                        // so its own comparison rules decide the order.
                                        IComparer genericComparer = LanguagePrimitives.GenericComparer;
                                        int targetOrder = thisTargetStep.item1.CompareTo(otherTargetStep.item1, genericComparer);
                                        // Any non-zero result from item1 is final. Only a tie
                                        // falls through to item2, which gives a lexicographic
                                        // order over the pair.
                                        if (targetOrder != 0)
                                        {
                                            return targetOrder;
                                        }

                                        // The same comparer is reused for the ElementHandle
                                        // tie-break.
                                        return thisTargetStep.item2.CompareTo(otherTargetStep.item2, genericComparer);
                                    }
                                // Cases 0 and 3 carry no data, so two steps with the same tag
                                // compare equal.
                                default:
                                    return 0;
                            }
                        }
                        else
                        {
                            // Steps of different cases order by tag difference. For example,
                            // NoRestoration (0) against RestoreNearCriticalMax (3) gives 0 - 3 =
                            // -3. Callers should read only the sign.
                            return thisTag - otherTag;
                        }
                    }
                    else
                    {
                        // A non-null step sorts after a null one.
                        return 1;
                    }
                }
                else if (obj != null)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// The explicit cast throws InvalidCastException for any argument that is not a
            /// RestorationStep. A null argument passes through and yields 1.
            /// </summary>
            public int CompareTo(object? obj)
            {
                return this.CompareTo((RestorationStep)obj);
            }

            /// <summary>
            /// Follows the same rules as the typed CompareTo, but item1 and item2 use the supplied
            /// comparer. Titles still use CompareOrdinal whatever comp is.
            /// </summary>
            public int CompareTo(object? obj, IComparer comp)
            {
                RestorationStep other = (RestorationStep)obj;
                // This null check only guards the comparison logic. The cast above has already
                // thrown for any wrong-typed argument.
                if (this != null)
                {
                    if (other != null)
                    {
                        int thisTag = _tag;
                        int otherTag = other._tag;
                        if (thisTag == otherTag)
                        {
                            switch (Tag)
                            {
                                case 1:
                                    {
                                        RestorePrevTitle thisTitleStep = (RestorePrevTitle)this;
                                        RestorePrevTitle otherTitleStep = (RestorePrevTitle)other;
                                        return string.CompareOrdinal(thisTitleStep.item, otherTitleStep.item);
                                    }
                                case 2:
                                    {
                                        RestoreBackwardPassTarget thisTargetStep = (RestoreBackwardPassTarget)this;
                                        RestoreBackwardPassTarget otherTargetStep = (RestoreBackwardPassTarget)other;
                                        // comp is passed down unchanged, so a caller-supplied
                                        // comparer decides the order of the BackwardPassTarget
                                        // values.
                                        int targetOrder = thisTargetStep.item1.CompareTo(otherTargetStep.item1, comp);
                                        if (targetOrder != 0)
                                        {
                                            return targetOrder;
                                        }

                                        // ElementHandle also receives comp and breaks ties only
                                        // when item1 compares equal.
                                        return thisTargetStep.item2.CompareTo(otherTargetStep.item2, comp);
                                    }
                                default:
                                    return 0;
                            }
                        }
                        else
                        {
                            return thisTag - otherTag;
                        }
                    }
                    else
                    {
                        // A null argument sorts before this step, as in the typed overload.
                        return 1;
                    }
                }
                else if (other != null)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Hashes the tag together with the payload so that steps that are equal under Equals
            /// get the same hash. Each payload field is folded in as constant + fieldHash + ((hashCode
            /// &lt;&lt; 6) + (hashCode &gt;&gt; 2)), starting from hashCode set to the tag. The additions
            /// wrap on overflow in C#'s default unchecked context.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hashCode = 0;
                    switch (Tag)
                    {
                        // Case 0 leaves the switch and returns its tag, 0.
                        case 0:
                            break;
                        case 1:
                            {
                                RestorePrevTitle titleStep = (RestorePrevTitle)this;
                                hashCode = 1;
                                string title = titleStep.item;
                                // Worked example with hashCode = 1: (1 << 6) + (1 >> 2) = 64 + 0 = 64,
                                // so the hash is the constant plus the title's hash plus 64. A
                                // null title adds 0.
                                hashCode = -1640531527 + ((title != null) ? title.GetHashCode() : 0) + ((hashCode << 6) + (hashCode >> 2));
                                return hashCode;
                            }
                        case 2:
                            {
                                RestoreBackwardPassTarget targetStep = (RestoreBackwardPassTarget)this;
                                hashCode = 2;
                                // The seed hashCode = 2 gives 128 + 0 = 128. item2 is folded in first,
                                // then item1 is folded onto that result, so swapping the order
                                // would change every tag-2 hash.
                                hashCode = -1640531527 + targetStep.item2.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2));
                                hashCode = -1640531527 + targetStep.item1.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2));
                                return hashCode;
                            }
                    }

                    // Cases without data hash to their own tag, 0 or 3. This is consistent with
                    // Equals, which treats same-tag data-free steps as equal.
                    return _tag;
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Uses FSharp.Core's generic equality comparer, which matches the comparer-free Equals
            /// for the payload types.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality that uses comp for the tag-2 payload. The pattern match rejects
            /// null and any non-RestorationStep before the tags are read.
            /// </summary>
            public bool Equals(object? obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj is RestorationStep other)
                    {
                        int thisTag = _tag;
                        int otherTag = other._tag;
                        // Different tags are never equal, so the casts inside the switch always
                        // match the real subclass.
                        if (thisTag == otherTag)
                        {
                            switch (Tag)
                            {
                                case 1:
                                    {
                                        RestorePrevTitle thisTitleStep = (RestorePrevTitle)this;
                                        RestorePrevTitle otherTitleStep = (RestorePrevTitle)other;
                                        // Titles are compared with ordinal string.Equals, so case
                                        // and culture both count.
                                        return string.Equals(thisTitleStep.item, otherTitleStep.item);
                                    }
                                case 2:
                                    {
                                        RestoreBackwardPassTarget thisTargetStep = (RestoreBackwardPassTarget)this;
                                        RestoreBackwardPassTarget otherTargetStep = (RestoreBackwardPassTarget)other;
                                        // item1 is checked first, and item2 is only compared when
                                        // item1 matches.
                                        if (thisTargetStep.item1.Equals(otherTargetStep.item1, comp))
                                        {
                                            return thisTargetStep.item2.Equals(otherTargetStep.item2, comp);
                                        }

                                        return false;
                                    }
                            }

                            // Cases 0 and 3 carry no data, so matching tags are enough.
                            return true;
                        }

                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj is null;
                }
            }

            /// <summary>
            /// Same rules as the comparer-aware Equals, but item1 and item2 use their own Equals
            /// instead of a supplied comparer.
            /// </summary>
            public bool Equals(RestorationStep? obj)
            {
                if (this != null)
                {
                    // A null argument is never equal to an existing step.
                    if (obj != null)
                    {
                        int thisTag = _tag;
                        int otherTag = obj._tag;
                        if (thisTag == otherTag)
                        {
                            switch (Tag)
                            {
                                case 1:
                                    {
                                        RestorePrevTitle thisTitleStep = (RestorePrevTitle)this;
                                        RestorePrevTitle otherTitleStep = (RestorePrevTitle)obj;
                                        return string.Equals(thisTitleStep.item, otherTitleStep.item);
                                    }
                                case 2:
                                    {
                                        RestoreBackwardPassTarget thisTargetStep = (RestoreBackwardPassTarget)this;
                                        RestoreBackwardPassTarget otherTargetStep = (RestoreBackwardPassTarget)obj;
                                        // As in the other overload, item2 is only compared once
                                        // item1 matches.
                                        if (thisTargetStep.item1.Equals(otherTargetStep.item1))
                                        {
                                            return thisTargetStep.item2.Equals(otherTargetStep.item2);
                                        }

                                        return false;
                                    }
                            }

                            // Same tags with no payload, which covers NoRestoration and
                            // RestoreNearCriticalMax.
                            return true;
                        }

                        return false;
                    }

                    return false;
                }

                return obj is null;
            }

            /// <summary>
            /// Null or a non-RestorationStep becomes null through the as cast and compares unequal.
            /// </summary>
            public sealed override bool Equals(object? obj)
            {
                return this.Equals(obj as RestorationStep);
            }

            /// <summary>
            /// Tag-1 case. The constructor passes 1 to the base, which ties this subclass to the
            /// case-1 branches above.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(RestorePrevTitleDebugTypeProxy))]
            public class RestorePrevTitle : RestorationStep
            {
                /// <summary>
                /// The title, set once in the constructor. It is hidden from the debugger view,
                /// which shows it through the debug proxy instead.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;

                [DebuggerNonUserCode]
                internal RestorePrevTitle(string item)
                    : base(1)
                {
                    this.item = item;
                }

                /// <summary>
                /// Read-only access to the title. Steps cannot be changed after they are built.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }

            /// <summary>
            /// Tag-2 case that carries a BackwardPassTarget and an ElementHandle. The constructor
            /// passes 2 to the base.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(RestoreBackwardPassTargetDebugTypeProxy))]
            public class RestoreBackwardPassTarget : RestorationStep
            {
                /// <summary>
                /// The first key in ordering and equality.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly BackwardPassTarget item1;

                /// <summary>
                /// The second key, used only when item1 ties. It is folded into the hash before
                /// item1.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly ElementHandle item2;

                [DebuggerNonUserCode]
                internal RestoreBackwardPassTarget(BackwardPassTarget item1, ElementHandle item2)
                    : base(2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                /// <summary>
                /// Exposes item1 without allowing it to be replaced.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public BackwardPassTarget Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }

                /// <summary>
                /// Exposes item2 without allowing it to be replaced.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                [DebuggerNonUserCode]
                public ElementHandle Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item2;
                    }
                }
            }

            /// <summary>
            /// The debugger shows this proxy in place of a RestorePrevTitle. Because the item field
            /// is hidden, this is where the title appears in watch windows.
            /// </summary>
            [SpecialName]
            internal class RestorePrevTitleDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal RestorePrevTitle _obj;

                [DebuggerNonUserCode]
                public RestorePrevTitleDebugTypeProxy(RestorePrevTitle obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Reads the wrapped step's field directly and does not copy it.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy for RestoreBackwardPassTarget that lays out both payload fields as
            /// Item1 and Item2.
            /// </summary>
            [SpecialName]
            internal class RestoreBackwardPassTargetDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal RestoreBackwardPassTarget _obj;

                [DebuggerNonUserCode]
                public RestoreBackwardPassTargetDebugTypeProxy(RestoreBackwardPassTarget obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Shows item1 of the wrapped step.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public BackwardPassTarget Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item1;
                    }
                }

                /// <summary>
                /// Shows item2 of the wrapped step.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                [DebuggerNonUserCode]
                public ElementHandle Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item2;
                    }
                }
            }
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public partial class Msg : IEquatable<Msg>, IStructuralEquatable
        {
            /// <summary>
            /// The case number of a message, set once. The tags shown here skip numbers (3 is
            /// followed by 21), so they cannot serve as indexes into a list of these cases.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Each data-free message has one shared instance, created when the type is first
            /// initialised and returned on every use.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_CheckLicense = new Msg(0);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_ManageLicense = new Msg(1);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_ChangeReportingSetting = new Msg(2);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_OpenDataset = new Msg(3);

            /// <summary>
            /// Tag 21. The near-critical edit messages use 21, 23, 24 and 25, which are not a
            /// consecutive run.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_StartNearCriticalEdit = new Msg(21);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_CancelNearCriticalEdit = new Msg(23);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_SubmitNearCriticalEdit = new Msg(24);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_ClearNearCritical = new Msg(25);

            /// <summary>
            /// The annotation paging messages use tags 32 and 33.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_PrevAnnotationPage = new Msg(32);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_NextAnnotationPage = new Msg(33);

            /// <summary>
            /// FlushLogs and FlushLogsCompleted use adjacent tags, 38 and 39.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_FlushLogs = new Msg(38);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_FlushLogsCompleted = new Msg(39);

            /// <summary>
            /// Exit (40) and ShutDown (41) are separate cases with separate instances.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_Exit = new Msg(40);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_ShutDown = new Msg(41);

            /// <summary>
            /// NoOp has tag 44, the highest tag among the cached instances here.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Msg _unique_NoOp = new Msg(44);

            /// <summary>
            /// Internal, so messages are built only through the static properties, which keep the
            /// cached tag values.
            /// </summary>
            [DebuggerNonUserCode]
            internal Msg(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Always returns the same tag-0 instance, so sending CheckLicense never allocates.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static Msg CheckLicense
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_CheckLicense;
                }
            }
        }
    }
}
