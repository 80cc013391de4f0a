/*
 * Single-instance function objects that connect the network and near-critical parts of a
 * DatasetModel to the UI through Elmish.WPF. Each takes the pair of Model and DatasetModel.
 * Getters read one value from it, sometimes reshaped. Changed handlers turn a value from the UI
 * into a Msg, and NoOp or an empty option means nothing is dispatched. Some results depend on
 * model.screen, model.processingDisplay or dataset.network.colorsMode, so the same value from the
 * UI can give different messages. The classes keep no fields, so each shared Instance holds no
 * state between calls.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Elmish.WPF;
using Da.Shared;
using Annotations;
using WbsTrees;

namespace Da;

public static partial class Program
{
    internal sealed partial class SetColorsModeFromIndex : OptimizedClosures.FSharpFunc<int, Tuple<Model, DatasetModel>, Msg>
    {
        /// <summary>
        /// Turns a selected index into a colors-mode message by looking it up in colorModes.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Model, DatasetModel> tupledArg)
        {
            // An index of -1 gives NoOp instead of an indexed read, so colorModes is never read at
            // -1.
            if (idx == -1)
            {
                return Msg.NoOp;
            }

            return Msg.NewSetColorsMode(colorModes[idx]);
        }

        /// <summary>
        /// One shared instance; with no fields, reusing it across calls carries no state.
        /// </summary>
        internal static readonly SetColorsModeFromIndex Instance = new SetColorsModeFromIndex();
    }

    [Serializable]
    internal sealed class GetVertexHoverDataLookup : FSharpFunc<Tuple<Model, DatasetModel>, DatasetModel>
    {
        [DebuggerNonUserCode]
        internal GetVertexHoverDataLookup()
        {
        }

        /// <summary>
        /// Passes the dataset half of the pair through unchanged and ignores the Model.
        /// </summary>
        public override DatasetModel Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset;
        }

        internal static readonly GetVertexHoverDataLookup Instance = new GetVertexHoverDataLookup();
    }

    [Serializable]
    internal sealed class NetworkNodeClickMsg : OptimizedClosures.FSharpFunc<object, Tuple<Model, DatasetModel>, FSharpValueOption<Msg>>
    {
        [DebuggerNonUserCode]
        internal NetworkNodeClickMsg()
        {
        }

        /// <summary>
        /// Maps a node click to an optional message. The result is ValueNone unless param is a
        /// NodeClickParameters and no processing is under way.
        /// </summary>
        public override FSharpValueOption<Msg> Invoke(object param, Tuple<Model, DatasetModel> tupledArg)
        {
            Model model = tupledArg.Item1;
            DatasetModel dataset = tupledArg.Item2;
            NodeClickParameters nodeClickParameters;
            if ((nodeClickParameters = param as NodeClickParameters) != null)
            {
                ProcessingDisplay processingDisplay = model.processingDisplay;
                ProcessingDisplay noProcessing = ProcessingDisplay.NoProcessing;
                // The Equals call uses the generic equality comparer, so processing states are
                // compared by value. Any state other than NoProcessing ignores the click.
                if (processingDisplay.Equals(noProcessing, LanguagePrimitives.GenericEqualityComparer))
                {
                    // Any click type other than a right click just selects the clicked network
                    // node.
                    if (nodeClickParameters.clickType.Tag != NodeClickType.Tags.RightClick)
                    {
                        return FSharpValueOption<Msg>.NewValueSome(Msg.NewSelectNetworkNode(nodeClickParameters.nodeId));
                    }

                    // A right click needs a selected timeline node. Without one, control falls
                    // through to ValueNone.
                    FSharpValueOption<TimelineNodePtr> selectedNode = dataset.timeline.selectedNode;
                    if (selectedNode.IsSome)
                    {
                        // The right click is handed on with the dataset, the click data and the
                        // selected node; the last argument is passed as null.
                        return goToGanttActivityOfVertexAt(dataset, nodeClickParameters, selectedNode, null);
                    }
                }
            }

            return FSharpValueOption<Msg>.ValueNone;
        }

        internal static readonly NetworkNodeClickMsg Instance = new NetworkNodeClickMsg();
    }

    [Serializable]
    internal sealed class ActivityIdIdentity : FSharpFunc<int, int>
    {
        [DebuggerNonUserCode]
        internal ActivityIdIdentity()
        {
        }

        public override int Invoke(int id)
        {
            return id;
        }

        internal static readonly ActivityIdIdentity Instance = new ActivityIdIdentity();
    }

    [Serializable]
    internal sealed class ActivityNameClickMsg : OptimizedClosures.FSharpFunc<object, Tuple<Model, DatasetModel>, FSharpOption<Msg>>
    {
        [DebuggerNonUserCode]
        internal ActivityNameClickMsg()
        {
        }

        /// <summary>
        /// Returns an F# option, in which null stands for None. Only a boxed
        /// FSharpValueOption&lt;int&gt; parameter can produce a message.
        /// </summary>
        public override FSharpOption<Msg> Invoke(object param, Tuple<Model, DatasetModel> tupledArg)
        {
            Model model = tupledArg.Item1;
            if (param is FSharpValueOption<int>)
            {
                FSharpValueOption<int> activityId = (FSharpValueOption<int>)param;
                ProcessingDisplay processingDisplay = model.processingDisplay;
                ProcessingDisplay noProcessing = ProcessingDisplay.NoProcessing;
                // Clicks that arrive while any processing display is active give None, as in
                // NetworkNodeClickMsg.
                if (processingDisplay.Equals(noProcessing, LanguagePrimitives.GenericEqualityComparer))
                {
                    // Mapping with the identity function leaves the id unchanged, so ValueNone
                    // stays ValueNone and ValueSome 7 stays ValueSome 7. The jump always uses
                    // ZoomToBar focus.
                    return FSharpOption<Msg>.Some(Msg.NewGoToGanttActivity(Microsoft.FSharp.Core.ValueOption.Map(ActivityIdIdentity.Instance, activityId), ActivityFocusBehavior.ZoomToBar));
                }
            }

            return null;
        }

        internal static readonly ActivityNameClickMsg Instance = new ActivityNameClickMsg();
    }

    [Serializable]
    internal sealed class GetShowNearCritical : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal GetShowNearCritical()
        {
        }

        /// <summary>
        /// Reads the network flag directly. Its paired handler, ShowNearCriticalChanged, forwards
        /// the new value without checking the screen.
        /// </summary>
        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset.network.showNearCritical;
        }

        internal static readonly GetShowNearCritical Instance = new GetShowNearCritical();
    }

    [Serializable]
    internal sealed class ShowNearCriticalChanged : OptimizedClosures.FSharpFunc<bool, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal ShowNearCriticalChanged()
        {
        }

        public override Msg Invoke(bool show, Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.NewSetShowNearCritical(show);
        }

        internal static readonly ShowNearCriticalChanged Instance = new ShowNearCriticalChanged();
    }

    [Serializable]
    internal sealed class GetNearCriticalThreshold : FSharpFunc<Tuple<Model, DatasetModel>, double>
    {
        [DebuggerNonUserCode]
        internal GetNearCriticalThreshold()
        {
        }

        /// <summary>
        /// Gives the threshold divided by 1440 for display, or 0.0 while near-critical display is
        /// off, whatever threshold is stored.
        /// </summary>
        public override double Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            if (dataset.network.showNearCritical)
            {
                // Worked number: a stored threshold of 2880 displays as 2.0, and 720 displays as
                // 0.5.
                return (double)dataset.network.nearCriticalThreshold / 1440.0;
            }

            return 0.0;
        }

        internal static readonly GetNearCriticalThreshold Instance = new GetNearCriticalThreshold();
    }

    [Serializable]
    internal sealed class NearCriticalThresholdChanged : OptimizedClosures.FSharpFunc<double, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal NearCriticalThresholdChanged()
        {
        }

        /// <summary>
        /// Reverses the getter's division by 1440; 2.0 becomes 2880.
        /// </summary>
        public override Msg Invoke(double thresh, Tuple<Model, DatasetModel> tupledArg)
        {
            // The cast truncates toward zero rather than rounding, so 1.9999 times 1440, which is
            // 2879.856, is stored as 2879.
            return Msg.NewSetNearCriticalThreshold((int)(thresh * 1440.0));
        }

        internal static readonly NearCriticalThresholdChanged Instance = new NearCriticalThresholdChanged();
    }

    [Serializable]
    internal sealed class GetNearCriticalThresholdMaxValue : FSharpFunc<Tuple<Model, DatasetModel>, double>
    {
        [DebuggerNonUserCode]
        internal GetNearCriticalThresholdMaxValue()
        {
        }

        /// <summary>
        /// Gives the upper limit on the same scale as the threshold getter.
        /// </summary>
        public override double Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            // Ceiling rounds up to a whole number, so the stored maximum always fits under the
            // limit: 3000 divided by 1440 is about 2.08 and gives 3.0, while exactly 2880 gives
            // 2.0.
            return Math.Ceiling((double)dataset.network.nearCriticalMax / 1440.0);
        }

        internal static readonly GetNearCriticalThresholdMaxValue Instance = new GetNearCriticalThresholdMaxValue();
    }

    [Serializable]
    internal sealed class IsWbsTreeVisible : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal IsWbsTreeVisible()
        {
        }

        /// <summary>
        /// True only when the colors mode equals WbsColors by value. The three getters after it use
        /// the same test for their own modes.
        /// </summary>
        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            ColorsMode colorsMode = dataset.network.colorsMode;
            ColorsMode wbsColors = ColorsMode.WbsColors;
            return colorsMode.Equals(wbsColors, LanguagePrimitives.GenericEqualityComparer);
        }

        internal static readonly IsWbsTreeVisible Instance = new IsWbsTreeVisible();
    }

    [Serializable]
    internal sealed class AreCalendarViewsVisible : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal AreCalendarViewsVisible()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            ColorsMode colorsMode = dataset.network.colorsMode;
            ColorsMode calendarColors = ColorsMode.CalendarColors;
            return colorsMode.Equals(calendarColors, LanguagePrimitives.GenericEqualityComparer);
        }

        internal static readonly AreCalendarViewsVisible Instance = new AreCalendarViewsVisible();
    }

    [Serializable]
    internal sealed class AreConstraintViewsVisible : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal AreConstraintViewsVisible()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            ColorsMode colorsMode = dataset.network.colorsMode;
            ColorsMode constraintColors = ColorsMode.ConstraintColors;
            return colorsMode.Equals(constraintColors, LanguagePrimitives.GenericEqualityComparer);
        }

        internal static readonly AreConstraintViewsVisible Instance = new AreConstraintViewsVisible();
    }

    [Serializable]
    internal sealed class AreTimeRangeViewsVisible : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal AreTimeRangeViewsVisible()
        {
        }

        /// <summary>
        /// True for either of the two date-based color modes, start or finish; every other mode
        /// hides the time range views.
        /// </summary>
        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            ColorsMode colorsMode = dataset.network.colorsMode;
            ColorsMode startDateColors = ColorsMode.StartDateColors;
            if (colorsMode.Equals(startDateColors, LanguagePrimitives.GenericEqualityComparer))
            {
                return true;
            }

            ColorsMode finishDateColors = ColorsMode.FinishDateColors;
            return colorsMode.Equals(finishDateColors, LanguagePrimitives.GenericEqualityComparer);
        }

        internal static readonly AreTimeRangeViewsVisible Instance = new AreTimeRangeViewsVisible();
    }

    [Serializable]
    internal sealed class GetShowDelayAnnotations : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal GetShowDelayAnnotations()
        {
        }

        /// <summary>
        /// The flag read depends on the screen: on Network it reads the network annotation state,
        /// on Gantt the Gantt model's DisplayAnnotations, and on any other screen it returns false.
        /// </summary>
        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model model = tupledArg.Item1;
            DatasetModel dataset = tupledArg.Item2;
            Screen currentScreen = model.screen;
            Screen network = Screen.Network;
            if (currentScreen.Equals(network, LanguagePrimitives.GenericEqualityComparer))
            {
                return dataset.network.annotations.showAnnotations;
            }

            Screen gantt = Screen.Gantt;
            if (currentScreen.Equals(gantt, LanguagePrimitives.GenericEqualityComparer))
            {
                return dataset.gantt.DisplayAnnotations;
            }

            return false;
        }

        internal static readonly GetShowDelayAnnotations Instance = new GetShowDelayAnnotations();
    }

    [Serializable]
    internal sealed class ShowDelayAnnotationsChanged : OptimizedClosures.FSharpFunc<bool, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal ShowDelayAnnotationsChanged()
        {
        }

        /// <summary>
        /// Both Network and Gantt produce the same SetShowDelayAnnotations message, so the update
        /// side must pick the target. On any other screen the new value is dropped as NoOp.
        /// </summary>
        public override Msg Invoke(bool show, Tuple<Model, DatasetModel> tupledArg)
        {
            Model model = tupledArg.Item1;
            Screen currentScreen = model.screen;
            Screen network = Screen.Network;
            if (currentScreen.Equals(network, LanguagePrimitives.GenericEqualityComparer))
            {
                return Msg.NewSetShowDelayAnnotations(show);
            }

            Screen gantt = Screen.Gantt;
            if (currentScreen.Equals(gantt, LanguagePrimitives.GenericEqualityComparer))
            {
                return Msg.NewSetShowDelayAnnotations(show);
            }

            return Msg.NoOp;
        }

        internal static readonly ShowDelayAnnotationsChanged Instance = new ShowDelayAnnotationsChanged();
    }

    [Serializable]
    internal sealed class ToggleShowDelayAnnotations : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal ToggleShowDelayAnnotations()
        {
        }

        /// <summary>
        /// Negates the flag that GetShowDelayAnnotations reads for the current screen. Keep the two
        /// in step, or a toggle will flip a different flag from the one shown.
        /// </summary>
        public override Msg Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model model = tupledArg.Item1;
            DatasetModel dataset = tupledArg.Item2;
            Screen currentScreen = model.screen;
            Screen network = Screen.Network;
            if (currentScreen.Equals(network, LanguagePrimitives.GenericEqualityComparer))
            {
                return Msg.NewSetShowDelayAnnotations(!dataset.network.annotations.showAnnotations);
            }

            Screen gantt = Screen.Gantt;
            if (currentScreen.Equals(gantt, LanguagePrimitives.GenericEqualityComparer))
            {
                return Msg.NewSetShowDelayAnnotations(!dataset.gantt.DisplayAnnotations);
            }

            return Msg.NoOp;
        }

        internal static readonly ToggleShowDelayAnnotations Instance = new ToggleShowDelayAnnotations();
    }

    [Serializable]
    internal sealed class GetAnnotationPages : FSharpFunc<Tuple<Model, DatasetModel>, FSharpValueOption<AnnotationPage[]>>
    {
        [DebuggerNonUserCode]
        internal GetAnnotationPages()
        {
        }

        /// <summary>
        /// Always wraps the page array in ValueSome, so the UI never receives ValueNone from this
        /// getter.
        /// </summary>
        public override FSharpValueOption<AnnotationPage[]> Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return FSharpValueOption<AnnotationPage[]>.NewValueSome(dataset.network.annotations.pages);
        }

        internal static readonly GetAnnotationPages Instance = new GetAnnotationPages();
    }

    [Serializable]
    internal sealed class AnnotationPagesChanged : OptimizedClosures.FSharpFunc<FSharpValueOption<AnnotationPage[]>, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal AnnotationPagesChanged()
        {
        }

        /// <summary>
        /// Only ValueSome reaches the model. A ValueNone from the UI gives NoOp and leaves the
        /// pages as they are.
        /// </summary>
        public override Msg Invoke(FSharpValueOption<AnnotationPage[]> pages, Tuple<Model, DatasetModel> tupledArg)
        {
            if (pages.IsSome)
            {
                return Msg.NewSetAnnotationPages(pages.Item);
            }

            return Msg.NoOp;
        }

        internal static readonly AnnotationPagesChanged Instance = new AnnotationPagesChanged();
    }

    [Serializable]
    internal sealed class GetSelectedAnnotationPageNumber : FSharpFunc<Tuple<Model, DatasetModel>, int>
    {
        [DebuggerNonUserCode]
        internal GetSelectedAnnotationPageNumber()
        {
        }

        /// <summary>
        /// Gives the zero-based page index. The Offset getter after it gives the same index plus
        /// one for display.
        /// </summary>
        public override int Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset.network.annotations.currentPageIndex;
        }

        internal static readonly GetSelectedAnnotationPageNumber Instance = new GetSelectedAnnotationPageNumber();
    }

    [Serializable]
    internal sealed class GetSelectedAnnotationPageNumberOffset : FSharpFunc<Tuple<Model, DatasetModel>, int>
    {
        [DebuggerNonUserCode]
        internal GetSelectedAnnotationPageNumberOffset()
        {
        }

        public override int Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            // Worked number: index 0 shows as 1, and index 2 shows as 3.
            return dataset.network.annotations.currentPageIndex + 1;
        }

        internal static readonly GetSelectedAnnotationPageNumberOffset Instance = new GetSelectedAnnotationPageNumberOffset();
    }

    [Serializable]
    internal sealed class GetSelectedAnnotationPage : FSharpFunc<Tuple<Model, DatasetModel>, AnnotationPage>
    {
        [DebuggerNonUserCode]
        internal GetSelectedAnnotationPage()
        {
        }

        /// <summary>
        /// Gives the page at the current index, falling back to emptyAnnotationPage when the index
        /// is out of range.
        /// </summary>
        public override AnnotationPage Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            AnnotationState annotations = dataset.network.annotations;

            // Both bounds are checked. A negative index or an empty page array gives the empty
            // page, and with 3 pages an index of 3 also gives the empty page.
            if (0 <= annotations.currentPageIndex && annotations.currentPageIndex < annotations.pages.Length)
            {
                return annotations.pages[annotations.currentPageIndex];
            }
            else
            {
                return emptyAnnotationPage;
            }
        }

        internal static readonly GetSelectedAnnotationPage Instance = new GetSelectedAnnotationPage();
    }

    [Serializable]
    internal sealed class PrevAnnotationPageMsg : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal PrevAnnotationPageMsg()
        {
        }

        /// <summary>
        /// Ignores the pair and always returns the same PrevAnnotationPage case. The next-page and
        /// near-critical edit closures below follow the same pattern with their own cases.
        /// </summary>
        public override Msg Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.PrevAnnotationPage;
        }

        internal static readonly PrevAnnotationPageMsg Instance = new PrevAnnotationPageMsg();
    }

    [Serializable]
    internal sealed class NextAnnotationPageMsg : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal NextAnnotationPageMsg()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.NextAnnotationPage;
        }

        internal static readonly NextAnnotationPageMsg Instance = new NextAnnotationPageMsg();
    }

    [Serializable]
    internal sealed class GetSelectedActivityViewHandle : FSharpFunc<Tuple<Model, DatasetModel>, ElementHandle>
    {
        [DebuggerNonUserCode]
        internal GetSelectedActivityViewHandle()
        {
        }

        /// <summary>
        /// Reads the simulation target element; its paired handler sends the chosen handle back as
        /// SetTargetActivityView with no check.
        /// </summary>
        public override ElementHandle Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset.simulationSettings.targetElement;
        }

        internal static readonly GetSelectedActivityViewHandle Instance = new GetSelectedActivityViewHandle();
    }

    [Serializable]
    internal sealed class SelectedActivityViewHandleChanged : OptimizedClosures.FSharpFunc<ElementHandle, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal SelectedActivityViewHandleChanged()
        {
        }

        public override Msg Invoke(ElementHandle handle, Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.NewSetTargetActivityView(handle);
        }

        internal static readonly SelectedActivityViewHandleChanged Instance = new SelectedActivityViewHandleChanged();
    }

    [Serializable]
    internal sealed class IsEditingNearCritical : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal IsEditingNearCritical()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset.simulationSettings.isEditingNearCritical;
        }

        internal static readonly IsEditingNearCritical Instance = new IsEditingNearCritical();
    }

    [Serializable]
    internal sealed class GetNearCriticalHours : FSharpFunc<Tuple<Model, DatasetModel>, double>
    {
        [DebuggerNonUserCode]
        internal GetNearCriticalHours()
        {
        }

        /// <summary>
        /// Gives the stored near-critical hours as they are; unlike the network threshold, no 1440
        /// conversion applies here.
        /// </summary>
        public override double Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset.simulationSettings.nearCriticalHours;
        }

        internal static readonly GetNearCriticalHours Instance = new GetNearCriticalHours();
    }

    [Serializable]
    internal sealed class NearCriticalHoursChanged : OptimizedClosures.FSharpFunc<double, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal NearCriticalHoursChanged()
        {
        }

        /// <summary>
        /// Each value from the UI becomes an EditNearCritical message. Submitting or cancelling is
        /// left to the separate closures below.
        /// </summary>
        public override Msg Invoke(double hours, Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.NewEditNearCritical(hours);
        }

        internal static readonly NearCriticalHoursChanged Instance = new NearCriticalHoursChanged();
    }

    [Serializable]
    internal sealed class StartNearCriticalEditMsg : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal StartNearCriticalEditMsg()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.StartNearCriticalEdit;
        }

        internal static readonly StartNearCriticalEditMsg Instance = new StartNearCriticalEditMsg();
    }

    [Serializable]
    internal sealed class CancelNearCriticalEditMsg : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal CancelNearCriticalEditMsg()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.CancelNearCriticalEdit;
        }

        internal static readonly CancelNearCriticalEditMsg Instance = new CancelNearCriticalEditMsg();
    }

    [Serializable]
    internal sealed class SubmitNearCriticalEditMsg : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal SubmitNearCriticalEditMsg()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.SubmitNearCriticalEdit;
        }

        internal static readonly SubmitNearCriticalEditMsg Instance = new SubmitNearCriticalEditMsg();
    }

    [Serializable]
    internal sealed class ClearNearCriticalMsg : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal ClearNearCriticalMsg()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            return Msg.ClearNearCritical;
        }

        internal static readonly ClearNearCriticalMsg Instance = new ClearNearCriticalMsg();
    }

    [Serializable]
    internal sealed class GetWbsRootNodes : FSharpFunc<Tuple<Model, DatasetModel>, WbsNodeView[]>
    {
        [DebuggerNonUserCode]
        internal GetWbsRootNodes()
        {
        }

        /// <summary>
        /// Builds a new one-element array on each call, so a tree expecting a list of roots gets
        /// the single WBS root.
        /// </summary>
        public override WbsNodeView[] Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return new WbsNodeView[1]
            {
                dataset.elementViews.wbsRoot
            };
        }

        internal static readonly GetWbsRootNodes Instance = new GetWbsRootNodes();
    }

    [Serializable]
    internal sealed class WbsNodeViewId : FSharpFunc<WbsNodeView, int>
    {
        [DebuggerNonUserCode]
        internal WbsNodeViewId()
        {
        }

        /// <summary>
        /// Gives each WBS node its id, which can serve as the key for its entry.
        /// </summary>
        public override int Invoke(WbsNodeView node)
        {
            return node.id;
        }

        internal static readonly WbsNodeViewId Instance = new WbsNodeViewId();
    }

    [Serializable]
    internal sealed class DatasetWbsNodeBindings : FSharpFunc<Unit, FSharpList<Binding<Tuple<Tuple<Model, DatasetModel>, WbsNodeView>, Msg>>>
    {
        [DebuggerNonUserCode]
        internal DatasetWbsNodeBindings()
        {
        }

        /// <summary>
        /// Calls wbsNodeBindings on each invocation, specialised to the Model and DatasetModel pair
        /// as the parent of each WbsNodeView.
        /// </summary>
        public override FSharpList<Binding<Tuple<Tuple<Model, DatasetModel>, WbsNodeView>, Msg>> Invoke(Unit unitVar)
        {
            return wbsNodeBindings<Tuple<Model, DatasetModel>>();
        }

        internal static readonly DatasetWbsNodeBindings Instance = new DatasetWbsNodeBindings();
    }

    [Serializable]
    internal sealed class GetConstraintViews : FSharpFunc<Tuple<Model, DatasetModel>, ActivityConstraintView[]>
    {
        [DebuggerNonUserCode]
        internal GetConstraintViews()
        {
        }

        /// <summary>
        /// Gives the constraint views exactly as elementViews holds them. The calendar and time
        /// range getters below do the same for their own arrays.
        /// </summary>
        public override ActivityConstraintView[] Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset.elementViews.ConstraintViews;
        }

        internal static readonly GetConstraintViews Instance = new GetConstraintViews();
    }

    [Serializable]
    internal sealed class GetCalendarViews : FSharpFunc<Tuple<Model, DatasetModel>, Types.CalendarView[]>
    {
        [DebuggerNonUserCode]
        internal GetCalendarViews()
        {
        }

        public override Types.CalendarView[] Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset.elementViews.sortedCalendarViews;
        }

        internal static readonly GetCalendarViews Instance = new GetCalendarViews();
    }

    [Serializable]
    internal sealed class GetTimeRangeViews : FSharpFunc<Tuple<Model, DatasetModel>, TimeRangeView[]>
    {
        [DebuggerNonUserCode]
        internal GetTimeRangeViews()
        {
        }

        /// <summary>
        /// Gives the yearViews held by timeColorer as the time range views.
        /// </summary>
        public override TimeRangeView[] Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            DatasetModel dataset = tupledArg.Item2;
            return dataset.elementViews.timeColorer.yearViews;
        }

        internal static readonly GetTimeRangeViews Instance = new GetTimeRangeViews();
    }
}
