/*
 * Builds the Elmish.WPF binding list for one dataset view. Each binding reads from a pair of the
 * app Model and its DatasetModel and turns view edits and command calls into Msg values for the
 * update loop. Most getters and message makers are singleton function objects or lambdas. The
 * private helpers below compute the heavier values: the find callout, the network and Gantt render
 * inputs, and the Gantt bar look-ups. The callout and Gantt helpers check out cached schedule
 * inputs for the selected timeline node and dispose its releaser once they have read what they
 * need. Commands whose parameter or state does not fit return ValueNone, which Elmish.WPF treats
 * as the command being unable to execute.
 */
using System;

using Da.Shared;

using Elmish.WPF;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using DatasetContext = System.Tuple<Da.Program.Model, Annotations.DatasetModel>;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Builds a fresh list on each call. The string passed to each Invoke is the property name
        /// the view binds to. Renaming one here gives no compile error, but the matching view
        /// binding stops finding its property.
        /// </summary>
        public static FSharpList<Binding<DatasetContext, Msg>> datasetBindings()
        {
            // The index bindings share one pattern. The getter uses Array.IndexOf over a fixed
            // options array and gets -1 when the model's value is not in it, which a WPF selector
            // shows as no selection. The setter maps -1 to NoOp rather than indexing the array
            // with it. For example, if labelsMode is missing from labelModes the list shows
            // nothing selected, and a cleared selection sends v = -1, so nothing is dispatched.
            // The twoWayOpt bindings pass option values, so ValueNone reaches the view as no
            // value.
            return ListModule.OfArray(new[]
            {
                Binding.oneWay<DatasetContext, DateTime, Msg>(GetRenderedInstant.Instance).Invoke("RenderedInstant"),
                Binding.oneWay<DatasetContext, DateTime, Msg>(GetRenderedTargetFinish.Instance).Invoke("RenderedTargetFinish"),
                Binding.oneWay<DatasetContext, double, Msg>(PushPullScale.Instance).Invoke("PushPullSummaryScalar"),
                Binding.oneWay<DatasetContext, TimelinePartitionScheme[], Msg>(PartitionSchemeOptions.Instance).Invoke("TimelinePartitionSchemes"),

                Binding.twoWay<DatasetContext, int, Msg>(
                    SelectedPartitionSchemeIndex.Instance,
                    FuncConvert.FromFunc((int v, DatasetContext m) => v == -1 ? Msg.NoOp : Msg.NewSetPartitionScheme(partitionSchemes[v])),
                    null).Invoke("SelectedTimelinePartitionSchemeIndex"),

                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => stepTimeline(getTwoPrevNodes(m.Item1.timelineListBox, m.Item2), 0)), null).Invoke("StepBackCommand"),
                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => stepTimeline(getTwoNextNodes(m.Item1.timelineListBox, m.Item2), 1)), null).Invoke("StepForwardCommand"),
                Binding.subModel<DatasetContext, TimelineModule.RevisionSortKeys, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.timeline.revisionSortKeys),
                    FuncConvert.FromFunc((Unit _) => revisionSortKeyBindings<Model, Annotations.DatasetModel>())).Invoke("RevisionSortKeys"),
                Binding.oneWay<DatasetContext, GeometryCalloutData, Msg>(FuncConvert.FromFunc((DatasetContext m) => geometryCalloutData(m.Item2))).Invoke("GeometryCalloutData"),

                Binding.oneWay<DatasetContext, ITimelineNodeDetails, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.timeline.selectedNodeDetails)).Invoke("SelectedTimelineNodeDetails"),

                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => activateActivityVertex(m, p)), null, null).Invoke("ActivateActivityCommand"),

                Binding.oneWay<DatasetContext, Report.ReportData, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.report)).Invoke("ReportData"),
                Binding.oneWay<DatasetContext, ReportSectionType, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.report.sections.rawArrayUnsafe[m.Item2.report.currentSectionIndex].IsPeriod ? ReportSectionType.Period : ReportSectionType.Summary)).Invoke("LoadedSectionType"),
                Binding.oneWay<DatasetContext, Report.SectionFigures, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.report.sectionFigures.rawArrayUnsafe[m.Item2.report.currentSectionIndex])).Invoke("LoadedSectionData"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) =>
                        !(p is int handle) || m.Item2.report == null || !m.Item2.report.normalizedSectionHandleOfHandle.ContainsKey(handle)
                            ? FSharpValueOption<Msg>.None
                            : FSharpValueOption<Msg>.Some(Msg.NewGoToReportSection(m.Item2.report.normalizedSectionHandleOfHandle[handle]))),
                    null, null).Invoke("NavigateToSectionCommand"),

                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => p is int i && i >= 0 && i < m.Item2.report.sections.rawArrayUnsafe.Length ? FSharpValueOption<Msg>.Some(goToRevisionsTimelineNodeMsg(p, m.Item1, null)) : FSharpValueOption<Msg>.None), null, null).Invoke("GoToRevisionsTimelineNodeCommand"),

                Binding.oneWay<DatasetContext, GanttRenderInputs, Msg>(FuncConvert.FromFunc((DatasetContext m) => ganttRenderInputs(m.Item2))).Invoke("GanttRenderInputs"),
                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.gantt.showBarHistory)).Invoke("ShowBarHistory"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => tryFindGanttBar(m.Item2, p)), null, null).Invoke("FindNodeCommand"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => tryFindGanttBarByCode(m.Item2, p)), null, null).Invoke("FindActivityBarByCodeCommand"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => tryFindActiveGanttBarByInactiveBarId(m.Item2, p)), null, null).Invoke("FindActiveActivityBarByInactiveBarIdCommand"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => p is SetCurrentInstantParameter ? FSharpValueOption<Msg>.Some(setCurrentInstantMsg(p, m.Item2, null)) : FSharpValueOption<Msg>.None), null, null).Invoke("SetCurrentInstantCommand"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => p is MoveCurrentInstantParameter ? FSharpValueOption<Msg>.Some(moveCurrentInstantMsg(p, m.Item2, null)) : FSharpValueOption<Msg>.None), null, null).Invoke("MoveCurrentInstantCommand"),

                Binding.oneWay<DatasetContext, NetworkRenderInputs, Msg>(FuncConvert.FromFunc((DatasetContext m) => networkRenderInputs(m.Item2))).Invoke("NetworkRenderInputs"),

                Binding.oneWay<DatasetContext, LabelsMode[], Msg>(FuncConvert.FromFunc((DatasetContext m) => labelModes)).Invoke("LabelModes"),
                Binding.twoWay<DatasetContext, int, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => Array.IndexOf(labelModes, m.Item2.network.labelsMode)),
                    FuncConvert.FromFunc((int v, DatasetContext m) => v == -1 ? Msg.NoOp : Msg.NewSetLabelsMode(labelModes[v])),
                    null).Invoke("SelectedLabelModeIndex"),

                Binding.twoWay<DatasetContext, bool, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.network.isLegendPaneExpanded),
                    FuncConvert.FromFunc((bool v, DatasetContext m) => Msg.NewSetIsLegendPaneExpanded(v)),
                    null).Invoke("IsLegendPaneExpanded"),

                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => !m.Item2.network.colorsMode.IsNoColors)).Invoke("IsColorModeSet"),
                Binding.oneWay<DatasetContext, ColorsMode[], Msg>(FuncConvert.FromFunc((DatasetContext m) => colorModes)).Invoke("ColorModes"),
                Binding.twoWay<DatasetContext, int, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => Array.IndexOf(colorModes, m.Item2.network.colorsMode)),
                    SetColorsModeFromIndex.Instance,
                    null).Invoke("SelectedColorModeIndex"),

                Binding.oneWay<DatasetContext, Annotations.DatasetModel, Msg>(GetVertexHoverDataLookup.Instance).Invoke("VertexHoverDataLookup"),

                Binding.cmdParamIf<DatasetContext, Msg>(NetworkNodeClickMsg.Instance, null, null).Invoke("SelectNodeCommand"),
                Binding.cmdParamIf<DatasetContext, Msg>(ActivityNameClickMsg.Instance, null, null).Invoke("ActivityNameClickedCommand"),

                Binding.twoWay<DatasetContext, bool, Msg>(
                    GetShowNearCritical.Instance,
                    ShowNearCriticalChanged.Instance,
                    null).Invoke("ShowNearCritical"),

                Binding.twoWay<DatasetContext, double, Msg>(
                    GetNearCriticalThreshold.Instance,
                    NearCriticalThresholdChanged.Instance,
                    null).Invoke("NearCriticalThreshold"),

                Binding.oneWay<DatasetContext, double, Msg>(GetNearCriticalThresholdMaxValue.Instance).Invoke("NearCriticalThresholdMaxValue"),

                Binding.oneWay<DatasetContext, bool, Msg>(IsWbsTreeVisible.Instance).Invoke("IsWbsTreeVisible"),
                Binding.oneWay<DatasetContext, bool, Msg>(AreCalendarViewsVisible.Instance).Invoke("AreCalendarViewsVisible"),
                Binding.oneWay<DatasetContext, bool, Msg>(AreConstraintViewsVisible.Instance).Invoke("AreConstraintViewsVisible"),
                Binding.oneWay<DatasetContext, bool, Msg>(AreTimeRangeViewsVisible.Instance).Invoke("AreTimeRangeViewsVisible"),

                Binding.twoWay<DatasetContext, bool, Msg>(
                    GetShowDelayAnnotations.Instance,
                    ShowDelayAnnotationsChanged.Instance,
                    null).Invoke("ShowDelayAnnotations"),

                Binding.cmd<DatasetContext, Msg>(ToggleShowDelayAnnotations.Instance, null).Invoke("ToggleShowDelayAnnotationsCommand"),
                Binding.twoWayOpt<DatasetContext, AnnotationPage[], Msg>(
                    GetAnnotationPages.Instance,
                    AnnotationPagesChanged.Instance,
                    null).Invoke("AnnotationPages"),

                Binding.oneWay<DatasetContext, int, Msg>(GetSelectedAnnotationPageNumber.Instance).Invoke("SelectedAnnotationPageNumber"),
                Binding.oneWay<DatasetContext, int, Msg>(GetSelectedAnnotationPageNumberOffset.Instance).Invoke("SelectedAnnotationPageNumberOffset"),
                Binding.oneWay<DatasetContext, AnnotationPage, Msg>(GetSelectedAnnotationPage.Instance).Invoke("SelectedAnnotationPage"),
                Binding.cmd<DatasetContext, Msg>(PrevAnnotationPageMsg.Instance, null).Invoke("PrevAnnotationPageCommand"),
                Binding.cmd<DatasetContext, Msg>(NextAnnotationPageMsg.Instance, null).Invoke("NextAnnotationPageCommand"),

                Binding.twoWay<DatasetContext, ElementHandle, Msg>(
                    GetSelectedActivityViewHandle.Instance,
                    SelectedActivityViewHandleChanged.Instance,
                    null).Invoke("SelectedActivityViewHandle"),

                Binding.oneWay<DatasetContext, bool, Msg>(IsEditingNearCritical.Instance).Invoke("IsEditingNearCritical"),
                Binding.twoWay<DatasetContext, double, Msg>(
                    GetNearCriticalHours.Instance,
                    NearCriticalHoursChanged.Instance,
                    null).Invoke("NearCriticalHours"),

                Binding.cmd<DatasetContext, Msg>(StartNearCriticalEditMsg.Instance, null).Invoke("StartNearCriticalEditCommand"),
                Binding.cmd<DatasetContext, Msg>(CancelNearCriticalEditMsg.Instance, null).Invoke("CancelNearCriticalEditCommand"),
                Binding.cmd<DatasetContext, Msg>(SubmitNearCriticalEditMsg.Instance, null).Invoke("SubmitNearCriticalEditCommand"),
                Binding.cmd<DatasetContext, Msg>(ClearNearCriticalMsg.Instance, null).Invoke("ClearNearCriticalCommand"),
                Binding.subModelSeq<DatasetContext, WbsTrees.WbsNodeView[], WbsTrees.WbsNodeView, int, Msg>(
                    GetWbsRootNodes.Instance,
                    WbsNodeViewId.Instance,
                    DatasetWbsNodeBindings.Instance).Invoke("WbsRootNodes"),

                Binding.oneWay<DatasetContext, Annotations.ActivityConstraintView[], Msg>(GetConstraintViews.Instance).Invoke("ConstraintViews"),
                Binding.oneWay<DatasetContext, Types.CalendarView[], Msg>(GetCalendarViews.Instance).Invoke("CalendarViews"),
                Binding.oneWay<DatasetContext, Annotations.TimeRangeView[], Msg>(GetTimeRangeViews.Instance).Invoke("TimeRangeViews"),
                Binding.oneWay<DatasetContext, Annotations.GlobalActivityViews, Msg>(GetGlobalActivityViews.Instance).Invoke("ActivityViews"),
                Binding.oneWay<DatasetContext, bool, Msg>(GetFindEnabled.Instance).Invoke("OpenSearchWhenGainingVisibility"),
                Binding.twoWay<DatasetContext, bool, Msg>(
                    GetFindActive.Instance,
                    SetFindActive.Instance,
                    null).Invoke("IsFindActive"),

                Binding.oneWay<DatasetContext, bool, Msg>(HasActivityToFind.Instance).Invoke("IsFindHighlighting"),
                Binding.cmd<DatasetContext, Msg>(ToggleFindActive.Instance, null).Invoke("ToggleIsFindActiveCommand"),

                Binding.twoWayOpt<DatasetContext, ElementHandle, Msg>(
                    GetActivityToFindHandle.Instance,
                    SetActivityToFind.Instance,
                    null).Invoke("ActivityViewToFindHandle"),

                Binding.oneWay<DatasetContext, Screen, Msg>(GetDatasetSelectedScreen.Instance).Invoke("Screen")
            });
        }

        /// <summary>
        /// StepBack selects the first and StepForward the second of the two nodes that
        /// getTwoPrevNodes / getTwoNextNodes give, at its start instant; NoOp when there are not two.
        /// </summary>
        static Msg stepTimeline(FSharpValueOption<TimelineNode[]> nodes, int which) =>
            nodes.IsSome
                ? Msg.NewSelectTimelineNode(FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>>.NewValueSome(
                    new TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>(
                        FSharpValueOption<int>.NewValueSome(TimelineModule.getStartInstant(nodes.Item[which])), false, nodes.Item[which].id,
                        Controls.SuperListBoxSelectionOffsetMode.KeepSelectionInView)))
                : Msg.NoOp;

        /// <summary>
        /// ActivateActivityCommand's parameter is the activity (ValueNone: the project finish is not
        /// activated) with the options; activateActivityMsg picks the jump by the screen on show.
        /// </summary>
        static FSharpValueOption<Msg> activateActivityVertex(DatasetContext m, object p) =>
            p is Tuple<FSharpValueOption<int>, ActivateActivityCommandOptions> t && t.Item1.IsSome
                ? FSharpValueOption<Msg>.NewValueSome(activateActivityMsg(m.Item1, m.Item2, t.Item2, t.Item1, null))
                : FSharpValueOption<Msg>.ValueNone;

        /// <summary>The callout over the found activity: "id: name" with the name it has at the selected
        /// timeline point; none when nothing is found or selected.</summary>
        static GeometryCalloutData geometryCalloutData(Annotations.DatasetModel dataset)
        {
            // Both the found activity and a selected timeline node are needed. The name is read
            // from the inputs at that node, so without a node there is nothing to check out.
            if (dataset.find.activityToFind.IsNone || dataset.timeline.selectedNode.IsNone)
            {
                // A null callout tells the view to draw no callout.
                return null;
            }

            // The find target holds an element handle, not an activity id. The activity view maps
            // it back, and an id of ValueNone stands for the project finish rather than a real
            // activity.
            FSharpValueOption<int> actId = dataset.elementViews.activityViews.GetActivityView(dataset.find.activityToFind.Item.handle).id;
            // The project finish has no code or name entry, so it gets a fixed label and needs no
            // schedule check-out.
            if (actId.IsNone)
            {
                // Returned before checkOutAt, so this path never takes or releases cached inputs.
                return new GeometryCalloutData("FIN: [Project Finish]");
            }

            // The cached inputs for the selected node are held only for the using block below.
            // Everything read from them must be copied out before the block ends.
            DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs = checkOutAt(dataset, dataset.timeline.selectedNode.Item);
            // Disposing the releaser returns the checked-out inputs, and the using block disposes
            // it even if an index below throws.
            using (inputsOutputs.releaser)
            {
                // Names go through one level of indirection: inputs.activityNames maps an activity
                // id to a name id for this timeline point. Codes are indexed by activity id
                // directly. For activity 3 with activityNames[3] = 7, the text is activityCodes[3]
                // + ": " + activityNames[7].
                int nameId = inputsOutputs.inputs.activityNames.rawArrayUnsafe[actId.Item];
                // The string is built inside the using block because it reads nameId from the
                // inputs that the block keeps checked out.
                return new GeometryCalloutData(dataset.schedule.names.activityCodes.rawArrayUnsafe[actId.Item] + ": " + dataset.schedule.names.activityNames.rawArrayUnsafe[nameId]);
            }
        }

        /// <summary>The network shown at the selected timeline point, coloured and labelled there; none when
        /// nothing is selected or that period's network is not drawn.</summary>
        static NetworkRenderInputs networkRenderInputs(Annotations.DatasetModel dataset)
        {
            // updateNetworkAtSelection returns ValueNone when no visual structure applies at the
            // current selection.
            FSharpValueOption<ScheduleStructure.VisualStructure> visual = updateNetworkAtSelection(dataset);
            // A missing structure becomes null, which the NetworkRenderInputs binding passes to
            // the view as no network to draw.
            return visual.IsSome ? visual.Item.renderInputs : null;
        }

        /// <summary>The Gantt's rows with their bars written for the selected timeline point.</summary>
        static GanttRenderInputs ganttRenderInputs(Annotations.DatasetModel dataset)
        {
            // The method returns the same instance the dataset model holds, not a copy. Without a
            // selection, this method leaves it as it was stored.
            GanttRenderInputs gantt = dataset.gantt.renderInputs;
            // A null render-inputs object means no Gantt has been built yet. Checking for null
            // first also avoids checking out schedule inputs for nothing.
            if (gantt != null && dataset.timeline.selectedNode.IsSome)
            {
                // The bars depend on the schedule at the selected node, so the inputs and outputs
                // are checked out for that node.
                DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs = checkOutAt(dataset, dataset.timeline.selectedNode.Item);
                // The releaser is disposed only after updateGanttBars has finished with the
                // checked-out inputs.
                using (inputsOutputs.releaser)
                {
                    // Given both the stored render inputs and the checked-out schedule data. The
                    // updated gantt object is what this method returns below.
                    updateGanttBars(gantt, inputsOutputs);
                }
            }

            // Returns the model's object whether or not bars were updated, and returns null when
            // no Gantt exists.
            return gantt;
        }

        // The Gantt bar look-ups. A bar id is a row of the Gantt's render inputs; without a parameter, or on
        // a WBS row, there is nothing to find.
        static FSharpValueOption<int> activityOfBar(Annotations.DatasetModel dataset, object p) =>
            p is int bar && dataset.gantt.renderInputs != null && bar >= 0 && bar < dataset.gantt.renderInputs.Rows.Length && dataset.gantt.renderInputs.Rows[bar].activityId != int.MinValue
                ? FSharpValueOption<int>.NewValueSome(dataset.gantt.renderInputs.Rows[bar].activityId)
                : FSharpValueOption<int>.ValueNone;

        /// <summary>The activity of the bar becomes the activity to find.</summary>
        static FSharpValueOption<Msg> tryFindGanttBar(Annotations.DatasetModel dataset, object p) =>
            activityOfBar(dataset, p) is { IsSome: true } actId
                ? FSharpValueOption<Msg>.NewValueSome(Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(dataset.elementViews.activityViews.GetActivityElementHandle(actId)), false))
                : FSharpValueOption<Msg>.ValueNone;

        /// <summary>The activity with this id (its code, e.g. "A100") becomes the activity to find, brought into view.</summary>
        static FSharpValueOption<Msg> tryFindGanttBarByCode(Annotations.DatasetModel dataset, object p)
        {
            // A non-string parameter gives -1. Otherwise the code is searched for by exact string
            // equality in activityCodes, whose index is the activity id, the same indexing the
            // callout uses. If a code appears more than once, the first match wins.
            int actId = p is string code ? Array.IndexOf(dataset.schedule.names.activityCodes.rawArrayUnsafe, code) : -1;
            // An unknown code or a wrong parameter type returns ValueNone, so the command cannot
            // execute for it. A found id is sent with true, unlike the bar look-up, which sends
            // false.
            return actId < 0
                ? FSharpValueOption<Msg>.ValueNone
                : FSharpValueOption<Msg>.NewValueSome(Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(dataset.elementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(actId))), true));
        }

        /// <summary>An inactive bar (the activity's row under a WBS node it is not under at the selected point)
        /// leads to the activity's active bar.</summary>
        static FSharpValueOption<Msg> tryFindActiveGanttBarByInactiveBarId(Annotations.DatasetModel dataset, object p) =>
            activityOfBar(dataset, p) is { IsSome: true } actId
                ? FSharpValueOption<Msg>.NewValueSome(Msg.NewGoToGanttActivity(actId, ActivityFocusBehavior.FocusOnBar))
                : FSharpValueOption<Msg>.ValueNone;
    }
}
