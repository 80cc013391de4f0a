/*
 * Defines the messages as a set of immutable cases of the nested Msg type. Each nested class is
 * one case: it keeps its payload in readonly fields, exposes them through getter-only properties,
 * and passes a fixed case number to the Msg base constructor. Every property's CompilationMapping
 * attribute repeats that case number together with the field's position, so FSharp.Core reflection
 * can pair each property with its union field. Constructors are internal, so only code in this
 * assembly can create a message. The payloads cover a finished dataset load, cancelling
 * processing, timeline and screen selection, display modes, near-critical settings, find state and
 * pane layout.
 */
using Controls;
using Da.Shared;
using static Da.DelayCalculation;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using ElId = Da.Shared.ElementHandle;

namespace Da
{
    public static partial class Program
    {
        #region Messages
        public partial class Msg
        {
            #region DatasetInitialized
            /// <summary>
            /// Case 5, with five positional payloads. DebuggerDisplay asks the debugger to call
            /// __DebugDisplay on the instance and, because of nq, to show the returned string
            /// without quotes.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class DatasetInitialized : Msg
            {
                /// <summary>
                /// DebuggerBrowsable Never hides the raw field in the debugger's variable windows,
                /// so only the matching Item1 property is listed; every backing field below uses
                /// the same attribute for the same reason.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly TimeSpan item1;

                /// <summary>
                /// Marks this property as field index 0 of case tag 5. FSharp.Core reflection
                /// orders union fields by this index, so the index must keep matching the
                /// constructor's parameter position or reflection-based readers would pair values
                /// with the wrong fields.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
                [DebuggerNonUserCode]
                public TimeSpan Item1
                {
                    // DebuggerNonUserCode makes the debugger step over this getter when Just My
                    // Code is on, instead of stepping into a one-line field read.
                    [DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Guid item2;

                /// <summary>
                /// Index 1 of tag 5: the second constructor argument.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
                [DebuggerNonUserCode]
                public Guid Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item2;
                    }
                }

                /// <summary>
                /// Stored exactly as passed; the constructor does no null or empty check, so
                /// readers must handle a null string themselves.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item3;

                [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
                [DebuggerNonUserCode]
                public string Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item3;
                    }
                }

                /// <summary>
                /// Like every other payload here, this is assigned without validation; the message
                /// holds whatever value the sender supplied.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly ScheduleInputsOutputsCache item4;

                [CompilationMapping(SourceConstructFlags.Field, 5, 3)]
                [DebuggerNonUserCode]
                public ScheduleInputsOutputsCache Item4
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item4;
                    }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly PartitionedDataset item5;

                [CompilationMapping(SourceConstructFlags.Field, 5, 4)]
                [DebuggerNonUserCode]
                public PartitionedDataset Item5
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item5;
                    }
                }

                /// <summary>
                /// Parameters come in the same order as the CompilationMapping indices 0 to 4, and
                /// base(5) matches the tag in those attributes; the three must change together.
                /// </summary>
                [DebuggerNonUserCode]
                internal DatasetInitialized(TimeSpan item1, Guid item2, string item3, ScheduleInputsOutputsCache item4, PartitionedDataset item5)
                    : base(5)
                {
                    // The fields are readonly, so these constructor assignments are their only
                    // writes and the message cannot change after it is built.
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                    this.item5 = item5;
                }
            }
            #endregion

            #region CancelDatasetProcessing
            /// <summary>
            /// Case 6, carrying a single RestorationStep.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class CancelDatasetProcessing : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly RestorationStep item;

                /// <summary>
                /// A case with one unnamed field uses index 0 and the property name Item rather
                /// than Item1, following the F# naming for single-field union cases.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
                [DebuggerNonUserCode]
                public RestorationStep Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                /// <summary>
                /// base(6) must agree with the tag 6 in the attribute above.
                /// </summary>
                [DebuggerNonUserCode]
                internal CancelDatasetProcessing(RestorationStep item)
                    : base(6)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SelectTimelineNode
            /// <summary>
            /// Case 7. Its payload is an outer value option wrapping a TimelineNodeSelection built from four type
            /// arguments, the first of which is itself a value option of int.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SelectTimelineNode : Msg
            {
                /// <summary>
                /// FSharpValueOption is a struct, so this field can never be null; absence is the
                /// ValueNone case, which carries no TimelineNodeSelection at all.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>> item;

                [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
                [DebuggerNonUserCode]
                public FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                /// <summary>
                /// The option is passed through unchanged; ValueNone and ValueSome are both
                /// accepted.
                /// </summary>
                [DebuggerNonUserCode]
                internal SelectTimelineNode(FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>> item)
                    : base(7)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SelectScreen
            /// <summary>
            /// Case 8, carrying the Screen to switch to.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SelectScreen : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Screen item;

                [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
                [DebuggerNonUserCode]
                public Screen Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SelectScreen(Screen item)
                    : base(8)
                {
                    this.item = item;
                }
            }
            #endregion

            #region GoToReportSection
            /// <summary>
            /// Case 9. Its payload field is named sectionId, so the property takes that name and
            /// the backing field gets an underscore prefix, unlike the ItemN naming used for
            /// unnamed payloads.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class GoToReportSection : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _sectionId;

                [CompilationMapping(SourceConstructFlags.Field, 9, 0)]
                [DebuggerNonUserCode]
                public int sectionId
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _sectionId;
                    }
                }

                /// <summary>
                /// Any int is accepted, including zero or negative values; no range check is done
                /// here.
                /// </summary>
                [DebuggerNonUserCode]
                internal GoToReportSection(int sectionId)
                    : base(9)
                {
                    this._sectionId = sectionId;
                }
            }
            #endregion

            #region SetLabelsMode
            /// <summary>
            /// Case 10, carrying the chosen LabelsMode.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetLabelsMode : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly LabelsMode item;

                [CompilationMapping(SourceConstructFlags.Field, 10, 0)]
                [DebuggerNonUserCode]
                public LabelsMode Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SetLabelsMode(LabelsMode item)
                    : base(10)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SetColorsMode
            /// <summary>
            /// Case 11, carrying the chosen ColorsMode.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetColorsMode : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly ColorsMode item;

                [CompilationMapping(SourceConstructFlags.Field, 11, 0)]
                [DebuggerNonUserCode]
                public ColorsMode Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SetColorsMode(ColorsMode item)
                    : base(11)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SetIsLegendPaneExpanded
            /// <summary>
            /// Case 12; the bool is the requested expanded state itself, not a toggle request.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetIsLegendPaneExpanded : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool item;

                [CompilationMapping(SourceConstructFlags.Field, 12, 0)]
                [DebuggerNonUserCode]
                public bool Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SetIsLegendPaneExpanded(bool item)
                    : base(12)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SetPartitionScheme
            /// <summary>
            /// Case 13, carrying the TimelinePartitionScheme to apply.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetPartitionScheme : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly TimelinePartitionScheme item;

                [CompilationMapping(SourceConstructFlags.Field, 13, 0)]
                [DebuggerNonUserCode]
                public TimelinePartitionScheme Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SetPartitionScheme(TimelinePartitionScheme item)
                    : base(13)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SetShowDelayAnnotations
            /// <summary>
            /// Case 14; true or false is stored as given.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetShowDelayAnnotations : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool item;

                [CompilationMapping(SourceConstructFlags.Field, 14, 0)]
                [DebuggerNonUserCode]
                public bool Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SetShowDelayAnnotations(bool item)
                    : base(14)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SetShowNearCritical
            /// <summary>
            /// Case 15, carrying a bool just as case 14 does; the two are told apart only by their
            /// tag and class, not by their payload.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetShowNearCritical : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool item;

                [CompilationMapping(SourceConstructFlags.Field, 15, 0)]
                [DebuggerNonUserCode]
                public bool Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SetShowNearCritical(bool item)
                    : base(15)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SetNearCriticalThreshold
            /// <summary>
            /// Case 16. The int threshold is stored without clamping, so zero and negative values
            /// reach whatever reads it.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetNearCriticalThreshold : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int item;

                [CompilationMapping(SourceConstructFlags.Field, 16, 0)]
                [DebuggerNonUserCode]
                public int Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SetNearCriticalThreshold(int item)
                    : base(16)
                {
                    this.item = item;
                }
            }
            #endregion

            #region SetNodeExpansion
            /// <summary>
            /// Case 17, with two unnamed fields, an int and a bool, mapped to indices 0 and 1.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetNodeExpansion : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int item1;

                [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
                [DebuggerNonUserCode]
                public int Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool item2;

                [CompilationMapping(SourceConstructFlags.Field, 17, 1)]
                [DebuggerNonUserCode]
                public bool Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item2;
                    }
                }

                /// <summary>
                /// Argument order follows the field indices: the int is Item1 (index 0) and the
                /// bool is Item2 (index 1).
                /// </summary>
                [DebuggerNonUserCode]
                internal SetNodeExpansion(int item1, bool item2)
                    : base(17)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
            }
            #endregion

            #region SetIsFindActive
            /// <summary>
            /// Case 18, with two named bool fields, isActive and openSearchAutomatically.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetIsFindActive : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool _isActive;

                [CompilationMapping(SourceConstructFlags.Field, 18, 0)]
                [DebuggerNonUserCode]
                public bool isActive
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _isActive;
                    }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool _openSearchAutomatically;

                [CompilationMapping(SourceConstructFlags.Field, 18, 1)]
                [DebuggerNonUserCode]
                public bool openSearchAutomatically
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _openSearchAutomatically;
                    }
                }

                /// <summary>
                /// Both parameters are bool, so swapping the arguments at a call site still
                /// compiles; for example SetIsFindActive(false, true) sets isActive to false and
                /// openSearchAutomatically to true.
                /// </summary>
                [DebuggerNonUserCode]
                internal SetIsFindActive(bool isActive, bool openSearchAutomatically)
                    : base(18)
                {
                    this._isActive = isActive;
                    this._openSearchAutomatically = openSearchAutomatically;
                }
            }
            #endregion

            #region SetActivityToFind
            /// <summary>
            /// Case 19 mixes an unnamed first field, exposed as Item1, with a named second field,
            /// focusOnActivity.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetActivityToFind : Msg
            {
                /// <summary>
                /// ElId is the alias for Da.Shared.ElementHandle declared by the using directive at
                /// the top. ValueNone carries no handle, and because the option is a struct the
                /// field is never null.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpValueOption<ElId> item1;

                [CompilationMapping(SourceConstructFlags.Field, 19, 0)]
                [DebuggerNonUserCode]
                public FSharpValueOption<ElId> Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }

                /// <summary>
                /// Stored independently of Item1, so focusOnActivity can be true even when Item1 is
                /// ValueNone.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool _focusOnActivity;

                [CompilationMapping(SourceConstructFlags.Field, 19, 1)]
                [DebuggerNonUserCode]
                public bool focusOnActivity
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _focusOnActivity;
                    }
                }

                [DebuggerNonUserCode]
                internal SetActivityToFind(FSharpValueOption<ElId> item1, bool focusOnActivity)
                    : base(19)
                {
                    this.item1 = item1;
                    this._focusOnActivity = focusOnActivity;
                }
            }
            #endregion

            #region SetTargetActivityView
            /// <summary>
            /// Case 20. Unlike case 19, the handle here is not optional, so a value is always
            /// supplied.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class SetTargetActivityView : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly ElId item;

                [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
                [DebuggerNonUserCode]
                public ElId Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                [DebuggerNonUserCode]
                internal SetTargetActivityView(ElId item)
                    : base(20)
                {
                    this.item = item;
                }
            }
            #endregion

            #region EditNearCritical
            /// <summary>
            /// Case 22, carrying a double.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public class EditNearCritical : Msg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly double item;

                /// <summary>
                /// Field index 0 of tag 22, matching base(22) below.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 22, 0)]
                [DebuggerNonUserCode]
                public double Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }

                /// <summary>
                /// The double is stored unchanged; NaN and infinities are not rejected.
                /// </summary>
                [DebuggerNonUserCode]
                internal EditNearCritical(double item)
                    : base(22)
                {
                    this.item = item;
                }
            }
            #endregion

            #region UpdatePanes
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public partial class UpdatePanes : Msg
            {
                /// <summary>
                /// The PaneStates value passed as the first constructor argument.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly PaneStates item1;

                /// <summary>
                /// The setting string, stored as passed, with no null check.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _setting;

                /// <summary>
                /// The ScreenPaneState passed as the third constructor argument.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly ScreenPaneState _state;

                /// <summary>
                /// Case 26. Like every constructor here, it is internal and does nothing but store
                /// the three values and pass the tag to the base.
                /// </summary>
                [DebuggerNonUserCode]
                internal UpdatePanes(PaneStates item1, string setting, ScreenPaneState state)
                    : base(26)
                {
                    // Assignment order mirrors the parameter order: pane states, then setting,
                    // then state.
                    this.item1 = item1;
                    this._setting = setting;
                    this._state = state;
                }
            }
            #endregion
        }
        #endregion
    }
}
