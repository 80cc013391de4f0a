/*
 * Closure classes for the program's update logic, each a sealed FSharpFunc subclass whose Invoke
 * is the function body. The field-free ones keep one shared Instance and serve as key selectors or
 * converters over calendar views, simulations, structures and node pointers. The others capture
 * the current Model plus a new setting. Those with an Invoke here take a DatasetModel and return a
 * new Model holding the changed dataset, with an empty command list, copying every other Model
 * field from the captured model. Each changes one part of the network, Gantt, report, timeline or
 * element-view state by rebuilding the records around it. ApplySelection also acts on the timeline
 * list box directly, and the labels and colours closures call updateNetworkAtSelection.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Wraps a curried two-string function. Given the first string it applies the inner
        /// function, and the partial result is handed to ForwardString, so the second string goes
        /// to that wrapper object.
        /// </summary>
        [Serializable]
        internal sealed class ApplyThenWrap : FSharpFunc<string, FSharpFunc<string, string>>
        {
            /// <summary>
            /// The curried function being wrapped; DebuggerBrowsable Never hides it from the
            /// debugger's variable view.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> inner;
            [DebuggerNonUserCode]
            internal ApplyThenWrap(FSharpFunc<string, FSharpFunc<string, string>> inner)
            {
                this.inner = inner;
            }
            /// <summary>
            /// Only the first argument is applied here; the inner function's partial result is
            /// wrapped, not invoked.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string first)
            {
                FSharpFunc<string, string> applied = inner.Invoke(first);
                return new ForwardString(applied);
            }
        }
        /// <summary>
        /// Wraps a DatasetManagement message in the DatasetManagement case of Msg.
        /// </summary>
        [Serializable]
        internal sealed class ToDatasetManagementMsg : FSharpFunc<DatasetManagement.Msg, Msg>
        {
            [DebuggerNonUserCode]
            internal ToDatasetManagementMsg()
            {
            }
            public override Msg Invoke(DatasetManagement.Msg arg0) { return Msg.NewDatasetManagement(arg0); }
            /// <summary>
            /// These closures carry no fields, so one shared object serves every call.
            /// </summary>
            internal static readonly ToDatasetManagementMsg Instance = new ToDatasetManagementMsg();
        }
        /// <summary>
        /// Returns the versionId of the first calendar view, in the sequence's own order. Seq.head
        /// throws ArgumentException on an empty sequence, so callers need at least one view.
        /// </summary>
        [Serializable]
        internal sealed class FirstVersionId : FSharpFunc<IEnumerable<Types.CalendarView>, Int32>
        {
            [DebuggerNonUserCode]
            internal FirstVersionId()
            {
            }
            public override Int32 Invoke(IEnumerable<Types.CalendarView> versions) { return SeqModule.Head<Types.CalendarView>(versions).version.versionId; }
            internal static readonly FirstVersionId Instance = new FirstVersionId();
        }
        /// <summary>
        /// Key selector giving a calendar view's versionId; SortGroupById sorts by it.
        /// </summary>
        [Serializable]
        internal sealed class CalendarViewId : FSharpFunc<Types.CalendarView, Int32>
        {
            [DebuggerNonUserCode]
            internal CalendarViewId()
            {
            }
            public override Int32 Invoke(Types.CalendarView view) { return view.version.versionId; }
            internal static readonly CalendarViewId Instance = new CalendarViewId();
        }
        /// <summary>
        /// Takes a (key, views) pair, ignores the key and returns the views ordered by versionId
        /// ascending. Seq.sortBy is stable, so views with equal ids keep their input order, and the
        /// sort only happens when the result is enumerated.
        /// </summary>
        [Serializable]
        internal sealed class SortGroupById : FSharpFunc<Tuple<string, IEnumerable<Types.CalendarView>>, IEnumerable<Types.CalendarView>>
        {
            [DebuggerNonUserCode]
            internal SortGroupById()
            {
            }
            public override IEnumerable<Types.CalendarView> Invoke(Tuple<string, IEnumerable<Types.CalendarView>> tupledArg)
            {
                IEnumerable<Types.CalendarView> views = tupledArg.Item2;
                // Sorting uses the shared CalendarViewId selector instead of a new function object
                // per pair.
                return SeqModule.SortBy<Types.CalendarView, int>(Program.CalendarViewId.Instance, views);
            }
            internal static readonly SortGroupById Instance = new SortGroupById();
        }
        /// <summary>
        /// Key selector giving the calendar name of a view's version.
        /// </summary>
        [Serializable]
        internal sealed class CalendarViewName : FSharpFunc<Types.CalendarView, string>
        {
            [DebuggerNonUserCode]
            internal CalendarViewName()
            {
            }
            public override string Invoke(Types.CalendarView view) { return view.version.calendarName; }
            internal static readonly CalendarViewName Instance = new CalendarViewName();
        }
        /// <summary>
        /// Projects a DiffSimulation to its maxProjectFinish value.
        /// </summary>
        [Serializable]
        internal sealed class MaxProjectFinishOf : FSharpFunc<Simulation.DiffSimulation, Int32>
        {
            [DebuggerNonUserCode]
            internal MaxProjectFinishOf()
            {
            }
            public override Int32 Invoke(Simulation.DiffSimulation s) { return s.maxProjectFinish; }
            internal static readonly MaxProjectFinishOf Instance = new MaxProjectFinishOf();
        }
        /// <summary>
        /// Projects a DiffSimulation to its maxActivityFloat value.
        /// </summary>
        [Serializable]
        internal sealed class MaxActivityFloatOf : FSharpFunc<Simulation.DiffSimulation, Int32>
        {
            [DebuggerNonUserCode]
            internal MaxActivityFloatOf()
            {
            }
            public override Int32 Invoke(Simulation.DiffSimulation s) { return s.maxActivityFloat; }
            internal static readonly MaxActivityFloatOf Instance = new MaxActivityFloatOf();
        }
        /// <summary>
        /// True when the revision's visual structure is the union case with tag 1; every other case
        /// gives false.
        /// </summary>
        [Serializable]
        internal sealed class IsNetworksStructure : FSharpFunc<ScheduleStructure.RevisionStructure, Boolean>
        {
            [DebuggerNonUserCode]
            internal IsNetworksStructure()
            {
            }
            public override Boolean Invoke(ScheduleStructure.RevisionStructure structure) { return structure.visualStructure.Tag == 1; }
            internal static readonly IsNetworksStructure Instance = new IsNetworksStructure();
        }
        /// <summary>
        /// Projects a node pointer to its nodeId, the same key the per-node annotation page map is
        /// indexed by.
        /// </summary>
        [Serializable]
        internal sealed class NodePtrIndex : FSharpFunc<TimelineNodePtr, Int32>
        {
            [DebuggerNonUserCode]
            internal NodePtrIndex()
            {
            }
            public override Int32 Invoke(TimelineNodePtr nodePtr) { return nodePtr.nodeId; }
            internal static readonly NodePtrIndex Instance = new NodePtrIndex();
        }
        /// <summary>
        /// Projects a visual structure to its renderInputs.
        /// </summary>
        [Serializable]
        internal sealed class NetworkInputsOf : FSharpFunc<ScheduleStructure.VisualStructure, Da.Shared.NetworkRenderInputs>
        {
            [DebuggerNonUserCode]
            internal NetworkInputsOf()
            {
            }
            public override Da.Shared.NetworkRenderInputs Invoke(ScheduleStructure.VisualStructure visual) { return visual.renderInputs; }
            internal static readonly NetworkInputsOf Instance = new NetworkInputsOf();
        }
        /// <summary>
        /// Given a dataset, applies the captured timeline selection, or clears the selection when
        /// props is ValueNone.
        /// </summary>
        [Serializable]
        internal sealed class ApplySelection : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            /// <summary>
            /// Model captured when the closure was built; the result copies every field except
            /// dataset from it.
            /// </summary>
            public Program.Model model;
            /// <summary>
            /// The selection to apply, or ValueNone to select nothing.
            /// </summary>
            public FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>> props;
            [DebuggerNonUserCode]
            internal ApplySelection(Program.Model model, FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>> props)
            {
                this.model = model;
                this.props = props;
            }
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                // Stays null, so the list box is told to select nothing.
                Nullable<int> selection = default(int?);
                Annotations.DatasetModel updated;
                if (props.IsNone)
                {
                    // This call acts on the list box control at once, as a side effect of Invoke,
                    // and not through the returned commands.
                    model.timelineListBox.Select(selection, Controls.SuperListBoxSelectionOffsetMode.FromBottom);
                    // The timeline goes back to no selected node, with both times at
                    // DateTime.MinValue and noNodeSelected details; only revisionSortKeys carry
                    // over.
                    Annotations.TimelineState timeline = new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.ValueNone, DateTime.MinValue, DateTime.MinValue, dataset.timeline.revisionSortKeys, Annotations.TimelineNodeDetailsModule.noNodeSelected);
                    Annotations.NetworkViewState network = dataset.network;
                    // Annotation pages are emptied and the page index set to -1, so no page is
                    // current. showAnnotations, unusedFlag and the per-node page map carry over
                    // unchanged.
                    updated = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, timeline, dataset.cache, dataset.report, new Annotations.NetworkViewState(network.isLegendPaneExpanded, network.colorsMode, network.labelsMode, network.showNearCritical, network.nearCriticalThreshold, network.nearCriticalMax, new Annotations.AnnotationState(dataset.network.annotations.showAnnotations, dataset.network.annotations.unusedFlag, new Da.Shared.AnnotationPage[] { }, -1, dataset.network.annotations.pageIndexByNode), network.control, network.chainIdLabels, network.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);
                }
                else
                {
                    // Otherwise applyTimelineSelection works out the new dataset from the model
                    // and the ValueSome props.
                    updated = applyTimelineSelection(model, props, dataset, null);
                }

                // Only the dataset differs from the captured model, wrapped in ValueSome even when
                // it was rebuilt for a cleared selection.
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        /// <summary>
        /// Moves the report to a section. Report.goToSection gets the table-of-contents list box,
        /// the current report data and the section id, and the report data it returns replaces the
        /// dataset's report.
        /// </summary>
        [Serializable]
        internal sealed class GoToSection : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            public Program.Model model;
            /// <summary>
            /// Section id passed unchanged to Report.goToSection.
            /// </summary>
            public int sectionId;
            [DebuggerNonUserCode]
            internal GoToSection(Program.Model model, int sectionId)
            {
                this.model = model;
                this.sectionId = sectionId;
            }
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                    Report.ReportData report = Report.goToSection(model.reportTableOfContentsListBox, dataset.report, sectionId);
                    return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        [Serializable]
        internal sealed partial class SetLabelsMode : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            /// <summary>
            /// Captured model and the new labels mode; only labelsMode in the network view state
            /// changes.
            /// </summary>
            public Program.Model model;
            public Da.Shared.LabelsMode mode;
            [DebuggerNonUserCode]
            internal SetLabelsMode(Program.Model model, Da.Shared.LabelsMode mode)
            {
                this.model = model;
                this.mode = mode;
            }
            /// <summary>
            /// The dataset is rebuilt before updateNetworkAtSelection is called, so the call sees
            /// the new mode. Its return value is not used.
            /// </summary>
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                    Annotations.NetworkViewState network = dataset.network;
                    Annotations.DatasetModel updated = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, new Annotations.NetworkViewState(network.isLegendPaneExpanded, network.colorsMode, mode, network.showNearCritical, network.nearCriticalThreshold, network.nearCriticalMax, network.annotations, network.control, network.chainIdLabels, network.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);
                    // The shown network is labelled anew at the selected timeline point.
                    Program.updateNetworkAtSelection(updated);
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        /// <summary>
        /// Sets only the legend pane's expanded flag. Unlike the labels and colours modes, it makes
        /// no updateNetworkAtSelection call.
        /// </summary>
        [Serializable]
        internal sealed class SetLegendPaneExpanded : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            public Program.Model model;
            public bool isExpanded;
            [DebuggerNonUserCode]
            internal SetLegendPaneExpanded(Program.Model model, bool isExpanded)
            {
                this.model = model;
                this.isExpanded = isExpanded;
            }
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                    Annotations.NetworkViewState current = dataset.network;
                    Annotations.NetworkViewState network = new Annotations.NetworkViewState(isExpanded, current.colorsMode, current.labelsMode, current.showNearCritical, current.nearCriticalThreshold, current.nearCriticalMax, current.annotations, current.control, current.chainIdLabels, current.chainIdAndNameLabels);
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, network, dataset.gantt, dataset.elementViews, dataset.find)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        [Serializable]
        internal sealed partial class SetColorsMode : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            /// <summary>
            /// Captured model and the new colours mode for the network view state.
            /// </summary>
            public Program.Model model;
            public Da.Shared.ColorsMode mode;
            [DebuggerNonUserCode]
            internal SetColorsMode(Program.Model model, Da.Shared.ColorsMode mode)
            {
                this.model = model;
                this.mode = mode;
            }
            /// <summary>
            /// As in SetLabelsMode, the dataset is rebuilt first so updateNetworkAtSelection sees
            /// the new colours mode.
            /// </summary>
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                    Annotations.NetworkViewState network = dataset.network;
                    Annotations.DatasetModel updated = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, new Annotations.NetworkViewState(network.isLegendPaneExpanded, mode, network.labelsMode, network.showNearCritical, network.nearCriticalThreshold, network.nearCriticalMax, network.annotations, network.control, network.chainIdLabels, network.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);
                    // The shown network (and the activity views) are coloured anew at the selected timeline point.
                    Program.updateNetworkAtSelection(updated);
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        /// <summary>
        /// Turns a node pointer into a timeline selection made of the pointer's instant as
        /// ValueSome, false, its nodeId and offset mode FromTop. The cleared selection in
        /// ApplySelection uses FromBottom instead.
        /// </summary>
        [Serializable]
        internal sealed class NodePtrToSelection : FSharpFunc<TimelineNodePtr, TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>>
        {
            [DebuggerNonUserCode]
            internal NodePtrToSelection()
            {
            }
            public override TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode> Invoke(TimelineNodePtr nodePtr) { return new TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>(FSharpValueOption<int>.NewValueSome(nodePtr.instant), false, nodePtr.nodeId, Controls.SuperListBoxSelectionOffsetMode.FromTop); }
            internal static readonly NodePtrToSelection Instance = new NodePtrToSelection();
        }
        [Serializable]
        internal sealed partial class SetPartitionScheme : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            /// <summary>
            /// Captured model and the timeline partition scheme held by this closure.
            /// </summary>
            public Program.Model model;
            public Da.Shared.TimelinePartitionScheme scheme;
            [DebuggerNonUserCode]
            internal SetPartitionScheme(Program.Model model, Da.Shared.TimelinePartitionScheme scheme)
            {
                this.model = model;
                this.scheme = scheme;
            }
        }
        /// <summary>
        /// Shows or hides delay annotations for the captured model's current screen only. Each
        /// screen keeps its own flag, so the other screen's flag is left as it was.
        /// </summary>
        [Serializable]
        internal sealed class SetDelayAnnotationsShown : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            public Program.Model model;
            public bool show;
            [DebuggerNonUserCode]
            internal SetDelayAnnotationsShown(Program.Model model, bool show)
            {
                this.model = model;
                this.show = show;
            }
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                Annotations.DatasetModel updated;
                    // The choice rests on the captured model's screen, not on anything in the
                    // dataset.
                    switch (model.screen.Tag)
                    {
                        // Network screen: the flag is showAnnotations in the annotation state;
                        // pages, current page and the node map are kept.
                        case Da.Shared.Screen.Tags.Network:
                        {
                            Annotations.AnnotationState current = dataset.network.annotations;
                            Annotations.AnnotationState annotations = new Annotations.AnnotationState(show, current.unusedFlag, current.pages, current.currentPageIndex, current.pageIndexByNode);
                            Annotations.NetworkViewState network = dataset.network;
                            updated = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, new Annotations.NetworkViewState(network.isLegendPaneExpanded, network.colorsMode, network.labelsMode, network.showNearCritical, network.nearCriticalThreshold, network.nearCriticalMax, annotations, network.control, network.chainIdLabels, network.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);
                            break;
                        }
                        // Gantt screen: the flag is the fourth GanttViewState field; control,
                        // render inputs and bar history are kept.
                        case Da.Shared.Screen.Tags.Gantt:
                        {
                            Annotations.GanttViewState gantt = dataset.gantt;
                            updated = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, new Annotations.GanttViewState(gantt.control, gantt.renderInputs, gantt.showBarHistory, show), dataset.elementViews, dataset.find);
                            break;
                        }
                        // Any other screen hands the dataset and the flag to
                        // keepDatasetOnUnannotatedScreen, and its result becomes the dataset.
                        default:
                            updated = Program.keepDatasetOnUnannotatedScreen(dataset, show);
                            break;
                    }
                // Whatever branch ran, the model's screen is unchanged; only the dataset differs.
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        /// <summary>
        /// Sets only showNearCritical in the network view state; the threshold and maximum are left
        /// as they are.
        /// </summary>
        [Serializable]
        internal sealed class SetNearCriticalShown : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            public Program.Model model;
            public bool show;
            [DebuggerNonUserCode]
            internal SetNearCriticalShown(Program.Model model, bool show)
            {
                this.model = model;
                this.show = show;
            }
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                    Annotations.NetworkViewState network = dataset.network;
                    Annotations.DatasetModel updated = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, new Annotations.NetworkViewState(network.isLegendPaneExpanded, network.colorsMode, network.labelsMode, show, network.nearCriticalThreshold, network.nearCriticalMax, network.annotations, network.control, network.chainIdLabels, network.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        /// <summary>
        /// Sets the near-critical threshold, clamped into the range from 0 to the network view's
        /// nearCriticalMax.
        /// </summary>
        [Serializable]
        internal sealed class SetThreshold : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            public Program.Model model;
            public int threshold;
            [DebuggerNonUserCode]
            internal SetThreshold(Program.Model model, int threshold)
            {
                this.model = model;
                this.threshold = threshold;
            }
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                    // Negative input is raised to 0 first.
                    Int32 nonNegative;
                    if (threshold < 0)
                    {
                        nonNegative = 0;
                    }
                    else
                    {
                        nonNegative = threshold;
                    }
                    // Example with nearCriticalMax 40: a threshold of -5 gives 0, 25 gives 25 and
                    // 55 gives 40. The upper bound is applied last, so a nearCriticalMax below 0
                    // would itself become the level.
                    int maximum = dataset.network.nearCriticalMax;
                    int level;
                    if (nonNegative < maximum)
                    {
                        level = nonNegative;
                    }
                    else
                    {
                        level = maximum;
                    }
                    Annotations.NetworkViewState network = dataset.network;
                    Annotations.DatasetModel updated = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, new Annotations.NetworkViewState(network.isLegendPaneExpanded, network.colorsMode, network.labelsMode, network.showNearCritical, level, network.nearCriticalMax, network.annotations, network.control, network.chainIdLabels, network.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        [Serializable]
        internal sealed partial class SetNodeExpanded : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            /// <summary>
            /// Captured model, the expanded state to set and the id of the WBS node to change.
            /// </summary>
            public Program.Model model;
            public bool isExpanded;
            public int id;
            [DebuggerNonUserCode]
            internal SetNodeExpanded(Program.Model model, bool isExpanded, int id)
            {
                this.model = model;
                this.isExpanded = isExpanded;
                this.id = id;
            }
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                    // The node views are records: the node and its ancestors are made anew, in the tree and by id.
                    Annotations.ScheduleElementViews views = dataset.elementViews;
                    // Clone makes a new array holding the same node view references, so any entry
                    // replaced in byId leaves the array held by the current views as it was.
                    WbsTrees.WbsNodeView[] byId = (WbsTrees.WbsNodeView[])views.wbsNodeViews.rawArrayUnsafe.Clone();
                    WbsTrees.WbsNodeView root = Program.setWbsNodeExpanded(views.wbsRoot, id, isExpanded, byId);
                    // When setWbsNodeExpanded returns the same root object, the tree counts as
                    // unchanged: the original dataset is reused and the cloned array is dropped.
                    // Otherwise a new ScheduleElementViews is built from byId and the new root,
                    // carrying over every other view.
                    Annotations.DatasetModel updated = ReferenceEquals(root, views.wbsRoot) ? dataset : new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, new Annotations.ScheduleElementViews(views.activityViews, views.calendarViews, views.sortedCalendarViews, views.ConstraintViews, new UtilFs.Collections.TypedIndexArray<WbsTrees.WbsNodeView>(byId), root, views.timeColorer), dataset.find);
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }
        [Serializable]
        internal sealed partial class SetSearchActive : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            /// <summary>
            /// Captured model plus the openSearchAutomatically and isActive flags passed to the
            /// constructor.
            /// </summary>
            public Program.Model model;
            public bool openSearchAutomatically;
            public bool isActive;
            [DebuggerNonUserCode]
            internal SetSearchActive(Program.Model model, bool openSearchAutomatically, bool isActive)
            {
                this.model = model;
                this.openSearchAutomatically = openSearchAutomatically;
                this.isActive = isActive;
            }
        }
    }
}
