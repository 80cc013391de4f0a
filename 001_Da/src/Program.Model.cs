/*
 * Defines the main window's immutable value types. ProcessingDisplay is a three-case union:
 * nothing running, a text message, or calculation progress. PaneStates groups four ScreenPaneState
 * values, and Model bundles these with the dataset, screen and controller objects. All three
 * compare and hash field by field rather than by reference, and ProcessingDisplay also orders its
 * cases. Every hash folds fields with the same shift-and-add step from a seed, and every Equals
 * walks fields in declaration order and stops at the first mismatch. Instances are built once
 * through constructors and never mutated, so a changed state is always a new object.
 */
using System;
using Da.Shared;
using Microsoft.FSharp.Core;

namespace Da;

public static partial class Program
{
    public abstract partial class ProcessingDisplay : IEquatable<ProcessingDisplay>, System.Collections.IStructuralEquatable, IComparable<ProcessingDisplay>, IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// ProcessingDisplay is the abstract base of three case classes, and only SimpleMessage
        /// carries data. Every member below finds the case with type tests, mapping _NoProcessing
        /// to tag 0, SimpleMessage to 1 and _CalculationProgress to 2. The DebuggerDisplay
        /// attributes on the case classes call __DebugDisplay, with nq dropping the surrounding
        /// quotes, so the debugger shows the F# structured print of the value.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName, System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Program.ProcessingDisplay, string>>(new PrintfFormat<FSharpFunc<Program.ProcessingDisplay, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Uses F# %+A structured formatting, so a SimpleMessage prints its case together with its
        /// text, and the field-less cases print just the case.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Program.ProcessingDisplay, string>>(new PrintfFormat<FSharpFunc<Program.ProcessingDisplay, string>, Unit, string, string, Program.ProcessingDisplay>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders first by case tag and only then by content. Different cases return the tag
        /// difference, so a SimpleMessage against a _CalculationProgress gives 1 - 2 = -1. Two
        /// SimpleMessage values compare their text with string.CompareOrdinal, so "B" (66) sorts
        /// before "a" (97). Two values of the same field-less case always give 0.
        /// </summary>
        public int CompareTo(Program.ProcessingDisplay obj)
        {
            // Null ranks below any value: a null this against a live obj gives -1, and a live this
            // against a null obj gives 1.
            if (this != null)
            {
                if (obj != null)
                {
                    int thisTag = this is Program.ProcessingDisplay._CalculationProgress ? 2 : (this is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                    int otherTag = obj is Program.ProcessingDisplay._CalculationProgress ? 2 : (obj is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                    if (thisTag == otherTag)
                    {
                        if (this is Program.ProcessingDisplay.SimpleMessage)
                        {
                            Program.ProcessingDisplay.SimpleMessage thisMessage = (Program.ProcessingDisplay.SimpleMessage)this;
                            Program.ProcessingDisplay.SimpleMessage otherMessage = (Program.ProcessingDisplay.SimpleMessage)obj;
                            return string.CompareOrdinal(thisMessage.item, otherMessage.item);
                        }
                        return 0;
                    }
                    else
                    {
                        // Tags lie in 0..2, so the difference stays within -2..2 and cannot
                        // overflow.
                        return thisTag - otherTag;
                    }
                }

                return 1;
            }
            else if (obj != null)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The direct cast throws InvalidCastException when obj is not a ProcessingDisplay. A null
        /// obj passes the cast and then ranks below this value, giving 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((Program.ProcessingDisplay)obj);
        }

        /// <summary>
        /// Gives the same ordering as the typed CompareTo. The comparer is accepted for
        /// IStructuralComparable, but the only field, a string, is compared ordinally without it.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            Program.ProcessingDisplay otherObj = (Program.ProcessingDisplay)obj;
            if (this != null)
            {
                if (otherObj != null)
                {
                    int thisTag = this is Program.ProcessingDisplay._CalculationProgress ? 2 : (this is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                    int otherTag = otherObj is Program.ProcessingDisplay._CalculationProgress ? 2 : (otherObj is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                    if (thisTag == otherTag)
                    {
                        if (this is Program.ProcessingDisplay.SimpleMessage)
                        {
                            Program.ProcessingDisplay.SimpleMessage thisMessage = (Program.ProcessingDisplay.SimpleMessage)this;
                            Program.ProcessingDisplay.SimpleMessage otherMessage = (Program.ProcessingDisplay.SimpleMessage)otherObj;
                            return string.CompareOrdinal(thisMessage.item, otherMessage.item);
                        }
                        return 0;
                    }
                    else
                    {
                        return thisTag - otherTag;
                    }
                }

                return 1;
            }
            else if (otherObj != null)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Keeps equal values on equal codes. A SimpleMessage mixes its text hash into a seed of 1,
        /// while the other cases return their tag, so every _NoProcessing hashes to 0 and every
        /// _CalculationProgress to 2. The comparer is not used.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int hashCode;
                if (this is Program.ProcessingDisplay.SimpleMessage)
                {
                    Program.ProcessingDisplay.SimpleMessage simpleMessage = (Program.ProcessingDisplay.SimpleMessage)this;
                    // Worked example: with hashCode = 1 the mix term is (1 << 6) + (1 >> 2) = 64 +
                    // 0 = 64. A message whose item is null therefore hashes to -1640531527 + 64 =
                    // -1640531463, and a non-null item adds its string hash, with the sum wrapping
                    // on overflow because the arithmetic is unchecked.
                    hashCode = 1;
                    hashCode = -1640531527 + (((simpleMessage.item == null) ? 0 : simpleMessage.item.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                    return hashCode;
                }
                else
                {
                    // Only the field-less cases reach this point, so the value returned is 0 or 2.
                    return this is Program.ProcessingDisplay._CalculationProgress ? 2 : (this is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                }
            }

            return 0;
        }

        /// <summary>
        /// Sealed so subclasses cannot drift away from Equals. It routes through the comparer
        /// overload with the F# generic equality comparer, which this type's hash does not consult.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// A null obj or one of another type becomes null through the as-cast and gives false.
        /// Different cases are unequal, and two instances of the same field-less case are equal.
        /// Two SimpleMessage values are equal exactly when ordinal string.Equals matches their
        /// texts, two null texts included, which keeps equality in line with the hash. The comparer
        /// is unused.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                Program.ProcessingDisplay otherObj = obj as Program.ProcessingDisplay;
                if (otherObj != null)
                {
                    int thisTag = this is Program.ProcessingDisplay._CalculationProgress ? 2 : (this is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                    int otherTag = otherObj is Program.ProcessingDisplay._CalculationProgress ? 2 : (otherObj is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                    if (thisTag == otherTag)
                    {
                        if (this is Program.ProcessingDisplay.SimpleMessage)
                        {
                            Program.ProcessingDisplay.SimpleMessage thisMessage = (Program.ProcessingDisplay.SimpleMessage)this;
                            Program.ProcessingDisplay.SimpleMessage otherMessage = (Program.ProcessingDisplay.SimpleMessage)otherObj;
                            return string.Equals(thisMessage.item, otherMessage.item);
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj == null;
            }
        }

        /// <summary>
        /// Typed equality serves IEquatable and the object override below. It gives the same
        /// results as the comparer overload, because the comparer plays no part there.
        /// </summary>
        public bool Equals(Program.ProcessingDisplay obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int thisTag = this is Program.ProcessingDisplay._CalculationProgress ? 2 : (this is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                    int otherTag = obj is Program.ProcessingDisplay._CalculationProgress ? 2 : (obj is Program.ProcessingDisplay.SimpleMessage ? 1 : 0);
                    if (thisTag == otherTag)
                    {
                        if (this is Program.ProcessingDisplay.SimpleMessage)
                        {
                            Program.ProcessingDisplay.SimpleMessage thisMessage = (Program.ProcessingDisplay.SimpleMessage)this;
                            Program.ProcessingDisplay.SimpleMessage otherMessage = (Program.ProcessingDisplay.SimpleMessage)obj;
                            return string.Equals(thisMessage.item, otherMessage.item);
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj == null;
            }
        }

        /// <summary>
        /// Forwards to the typed Equals after an as-cast, so null or any object of another type
        /// yields false instead of throwing.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Program.ProcessingDisplay other = obj as Program.ProcessingDisplay;
            if (other != null)
            {
                return this.Equals(other);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The field-less cases have internal constructors and hold no data, so any two instances
        /// of the same case compare equal and hash alike.
        /// </summary>
        [Serializable, System.Runtime.CompilerServices.SpecialName, System.Diagnostics.DebuggerTypeProxy(typeof(Program.ProcessingDisplay.NoProcessingDebugProxy)), System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _NoProcessing : Program.ProcessingDisplay
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal _NoProcessing() : base()
            {
            }
        }

        /// <summary>
        /// The only case with a payload. The constructor sets item once and Item reads it. A null
        /// text is allowed, and equality, ordering and hashing treat it as an ordinary value.
        /// </summary>
        [Serializable, System.Runtime.CompilerServices.SpecialName, System.Diagnostics.DebuggerTypeProxy(typeof(Program.ProcessingDisplay.SimpleMessageDebugProxy)), System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SimpleMessage : Program.ProcessingDisplay
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly string item;
            [System.Diagnostics.DebuggerNonUserCode]
            internal SimpleMessage(string item) : base()
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), System.Diagnostics.DebuggerNonUserCode]
            public string Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Like _NoProcessing it has no fields, and it ranks highest in CompareTo with tag 2.
        /// </summary>
        [Serializable, System.Runtime.CompilerServices.SpecialName, System.Diagnostics.DebuggerTypeProxy(typeof(Program.ProcessingDisplay.CalculationProgressDebugProxy)), System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _CalculationProgress : Program.ProcessingDisplay
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal _CalculationProgress() : base()
            {
            }
        }

        /// <summary>
        /// Debugger proxies replace the raw object view. This one exposes nothing, because its only
        /// field is hidden with DebuggerBrowsableState.Never.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class NoProcessingDebugProxy
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Program.ProcessingDisplay._NoProcessing _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public NoProcessingDebugProxy(Program.ProcessingDisplay._NoProcessing obj) : base()
            {
                this._obj = obj;
            }
        }

        /// <summary>
        /// Shows only the message text, as Item, read straight from the case's internal field.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class SimpleMessageDebugProxy
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Program.ProcessingDisplay.SimpleMessage _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public SimpleMessageDebugProxy(Program.ProcessingDisplay.SimpleMessage obj) : base()
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), System.Diagnostics.DebuggerNonUserCode]
            public string Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        /// <summary>
        /// Exposes no members, so the debugger shows this case only through its DebuggerDisplay
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class CalculationProgressDebugProxy
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Program.ProcessingDisplay._CalculationProgress _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public CalculationProgressDebugProxy(Program.ProcessingDisplay._CalculationProgress obj) : base()
            {
                this._obj = obj;
            }
        }
    }

    /// <summary>
    /// Immutable record of four ScreenPaneState values for the Gantt pane, its details pane, the
    /// timeline pane and the timeline details pane. It supports equality and hashing but not
    /// ordering.
    /// </summary>
    [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PaneStates : IEquatable<PaneStates>, System.Collections.IStructuralEquatable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Da.Shared.ScreenPaneState _gantt;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Da.Shared.ScreenPaneState _ganttDetails;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Da.Shared.ScreenPaneState _timeline;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Da.Shared.ScreenPaneState _timelineDetails;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Da.Shared.ScreenPaneState gantt
        {
            get
            {
                return this._gantt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public Da.Shared.ScreenPaneState ganttDetails
        {
            get
            {
                return this._ganttDetails;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public Da.Shared.ScreenPaneState timeline
        {
            get
            {
                return this._timeline;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public Da.Shared.ScreenPaneState timelineDetails
        {
            get
            {
                return this._timelineDetails;
            }
        }

        /// <summary>
        /// Stores the arguments as given, without checks or defaults.
        /// </summary>
        public PaneStates(Da.Shared.ScreenPaneState gantt, Da.Shared.ScreenPaneState ganttDetails, Da.Shared.ScreenPaneState timeline, Da.Shared.ScreenPaneState timelineDetails)
        {
            this._gantt = gantt;
            this._ganttDetails = ganttDetails;
            this._timeline = timeline;
            this._timelineDetails = timelineDetails;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Program.PaneStates, string>>(new PrintfFormat<FSharpFunc<Program.PaneStates, string>, Unit, string, string, Program.PaneStates>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Folds the four field hashes from last to first, each step adding the fixed constant, the
        /// field's hash and (h &lt;&lt; 6) + (h &gt;&gt; 2) of the running value. From a start of 0
        /// the first mix term is 0, so a timelineDetails hash of 5 gives -1640531527 + 5 =
        /// -1640531522 after the first step. Because of this order dependence, swapping two
        /// different pane states generally changes the result.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int hashCode = 0;
                hashCode = -1640531527 + (this._timelineDetails.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (this._timeline.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (this._ganttDetails.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (this._gantt.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }

            return 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Compares gantt, ganttDetails, timeline and then timelineDetails, returning false at the
        /// first mismatch. The comparer is passed to each ScreenPaneState, so equality follows the
        /// same rules as the comparer-aware hash. A null obj or one of another type yields false.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                PaneStates paneStates = obj as PaneStates;
                if (paneStates != null)
                {
                    if (this._gantt.Equals(paneStates._gantt, comp))
                    {
                        if (this._ganttDetails.Equals(paneStates._ganttDetails, comp))
                        {
                            if (this._timeline.Equals(paneStates._timeline, comp))
                            {
                                return this._timelineDetails.Equals(paneStates._timelineDetails, comp);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj == null;
            }
        }

        /// <summary>
        /// Typed variant that calls each field's own Equals without a comparer. It serves
        /// IEquatable and the object override below.
        /// </summary>
        public bool Equals(Program.PaneStates obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (this._gantt.Equals(obj._gantt))
                    {
                        if (this._ganttDetails.Equals(obj._ganttDetails))
                        {
                            if (this._timeline.Equals(obj._timeline))
                            {
                                return this._timelineDetails.Equals(obj._timelineDetails);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj == null;
            }
        }

        /// <summary>
        /// Returns false instead of throwing for null or any non-PaneStates argument.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Program.PaneStates other = obj as Program.PaneStates;
            if (other != null)
            {
                return this.Equals(other);
            }
            else
            {
                return false;
            }
        }
    }

    [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class Model : IEquatable<Model>, System.Collections.IStructuralEquatable
    {
        /// <summary>
        /// Model is the immutable root record of the window state. The constructor sets each field
        /// once, so any change means building a new Model. The title may be null, in which case it
        /// contributes 0 to the hash.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string _title;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.PaneStates _paneStates;
        /// <summary>
        /// Arrays are not immutable, so the Model's hash and equality follow whatever element
        /// values are current at each call.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Da.Shared.GanttColumn[] _ganttColumns;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.ProcessingDisplay _processingDisplay;
        /// <summary>
        /// ValueNone when no dataset is present. A value option is a struct, so this field itself
        /// is never null.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal FSharpValueOption<Annotations.DatasetModel> _dataset;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Controls.SuperListBoxController _timelineListBox;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Controls.SuperListBoxController _reportTableOfContentsListBox;
        /// <summary>
        /// The screen is hashed through its own comparer-aware hash, and the neighbouring network
        /// flag contributes 1 or 0.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Da.Shared.Screen _screen;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool _isNetworkScreenEnabled;
        /// <summary>
        /// ValueNone while no open-project model exists.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal FSharpValueOption<DatasetManagement.OpenProjectModel> _openProjectModel;
        /// <summary>
        /// Contributes 1 to the hash when true and 0 when false.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool _isShuttingDown;
        /// <summary>
        /// The cancellation manager and progress VM are hashed generically with the comparer, and
        /// they are the first two values folded into the Model's hash.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.CancellationSessionManager _cancellationSessionManager;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.CalculationProgressVM _calculationProgressVM;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string title
        {
            get
            {
                return this._title;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public Program.PaneStates paneStates
        {
            get
            {
                return this._paneStates;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public Da.Shared.GanttColumn[] ganttColumns
        {
            get
            {
                return this._ganttColumns;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public Program.ProcessingDisplay processingDisplay
        {
            get
            {
                return this._processingDisplay;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpValueOption<Annotations.DatasetModel> dataset
        {
            get
            {
                return this._dataset;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public Controls.SuperListBoxController timelineListBox
        {
            get
            {
                return this._timelineListBox;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public Controls.SuperListBoxController reportTableOfContentsListBox
        {
            get
            {
                return this._reportTableOfContentsListBox;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public Da.Shared.Screen screen
        {
            get
            {
                return this._screen;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public bool isNetworkScreenEnabled
        {
            get
            {
                return this._isNetworkScreenEnabled;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public FSharpValueOption<DatasetManagement.OpenProjectModel> openProjectModel
        {
            get
            {
                return this._openProjectModel;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public bool isShuttingDown
        {
            get
            {
                return this._isShuttingDown;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public Program.CancellationSessionManager cancellationSessionManager
        {
            get
            {
                return this._cancellationSessionManager;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 12)]
        public Program.CalculationProgressVM calculationProgressVM
        {
            get
            {
                return this._calculationProgressVM;
            }
        }

        /// <summary>
        /// Assigns all thirteen fields exactly as passed, with no validation, defaulting or
        /// copying, so the array and controller objects stay shared with the caller.
        /// </summary>
        public Model(string title, Program.PaneStates paneStates, Da.Shared.GanttColumn[] ganttColumns, Program.ProcessingDisplay processingDisplay, FSharpValueOption<Annotations.DatasetModel> dataset, Controls.SuperListBoxController timelineListBox, Controls.SuperListBoxController reportTableOfContentsListBox, Da.Shared.Screen screen, bool isNetworkScreenEnabled, FSharpValueOption<DatasetManagement.OpenProjectModel> openProjectModel, bool isShuttingDown, Program.CancellationSessionManager cancellationSessionManager, Program.CalculationProgressVM calculationProgressVM)
        {
            this._title = title;
            this._paneStates = paneStates;
            this._ganttColumns = ganttColumns;
            this._processingDisplay = processingDisplay;
            this._dataset = dataset;
            this._timelineListBox = timelineListBox;
            this._reportTableOfContentsListBox = reportTableOfContentsListBox;
            this._screen = screen;
            this._isNetworkScreenEnabled = isNetworkScreenEnabled;
            this._openProjectModel = openProjectModel;
            this._isShuttingDown = isShuttingDown;
            this._cancellationSessionManager = cancellationSessionManager;
            this._calculationProgressVM = calculationProgressVM;
        }

        /// <summary>
        /// Prints every field, nested records included, through F# %+A formatting.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Program.Model, string>>(new PrintfFormat<FSharpFunc<Program.Model, string>, Unit, string, string, Program.Model>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Folds all thirteen fields from the last declared, _calculationProgressVM, back to
        /// _title, using the same step as PaneStates: h = -1640531527 + fieldHash + (h &lt;&lt; 6)
        /// + (h &gt;&gt; 2). Booleans add 1 or 0 and a null title adds 0. Nested records and
        /// options use their own comparer-aware hashes, while the array and controller objects go
        /// through F# generic hashing with the comparer.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int hashCode = 0;
                hashCode = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Program.CalculationProgressVM>(comp, this._calculationProgressVM) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Program.CancellationSessionManager>(comp, this._cancellationSessionManager) + ((hashCode << 6) + (hashCode >> 2)));
                // Example of a boolean step: from a running value of 0, a true _isShuttingDown
                // gives -1640531527 + 1 + 0 = -1640531526.
                hashCode = -1640531527 + ((this._isShuttingDown ? 1 : 0) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (this._openProjectModel.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((this._isNetworkScreenEnabled ? 1 : 0) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (this._screen.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Controls.SuperListBoxController>(comp, this._reportTableOfContentsListBox) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Controls.SuperListBoxController>(comp, this._timelineListBox) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (this._dataset.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (this._processingDisplay.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Da.Shared.GanttColumn[]>(comp, this._ganttColumns) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (this._paneStates.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + (((this._title == null) ? 0 : this._title.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }

            return 0;
        }

        /// <summary>
        /// Routes through the F# generic equality comparer, so dictionaries and sets see the
        /// structural hash rather than a reference hash.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Checks the title with ordinal string.Equals, then paneStates, the Gantt column array
        /// through F# generic equality with the comparer, processingDisplay and dataset. It stops
        /// at the first difference.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                // An obj of another type, or null, becomes null here and yields false.
                Program.Model other = obj as Program.Model;
                if (other != null)
                {
                    if (string.Equals(this._title, other._title))
                    {
                        if (this._paneStates.Equals(other._paneStates, comp))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Da.Shared.GanttColumn[]>(comp, this._ganttColumns, other._ganttColumns))
                            {
                                if (this._processingDisplay.Equals(other._processingDisplay, comp))
                                {
                                    if (this._dataset.Equals(other._dataset, comp))
                                    {
                                        // Once those five fields match, Program.modelEquals decides the
                                        // result for the remaining fields, called with both
                                        // models, the comparer and null.
                                        return Program.modelEquals(this, other, comp, null);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj == null;
            }
        }
    }
}
