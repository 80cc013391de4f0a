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
        public static FSharpList<Binding<DatasetContext, Msg>> datasetBindings()
        {
            return ListModule.OfArray(new[]
            {
                Binding.oneWay<DatasetContext, DateTime, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.RenderedInstant)).Invoke("RenderedInstant"),
                Binding.oneWay<DatasetContext, DateTime, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.RenderedTargetFinish)).Invoke("RenderedTargetFinish"),
                Binding.oneWay<DatasetContext, double, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.PushPullSummaryScalar)).Invoke("PushPullSummaryScalar"),
                Binding.oneWay<DatasetContext, TimelinePartitionScheme[], Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.TimelinePartitionSchemes)).Invoke("TimelinePartitionSchemes"),

                Binding.twoWay<DatasetContext, int, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.SelectedTimelinePartitionSchemeIndex),
                    FuncConvert.FromFunc((int v, DatasetContext m) => Msg.NewSetTimelinePartitionScheme(findTimelinePartitionScheme(v))),
                    null).Invoke("SelectedTimelinePartitionSchemeIndex"),

                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => Msg.StepBackCommand), null).Invoke("StepBackCommand"),
                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => Msg.StepForwardCommand), null).Invoke("StepForwardCommand"),
                Binding.subModel<DatasetContext, TimelineModule.RevisionSortKeys, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.RevisionSortKeys),
                    FuncConvert.FromFunc((Unit _) => revisionSortKeysBindings)).Invoke("RevisionSortKeys"),
                Binding.oneWay<DatasetContext, GeometryCalloutData, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.GeometryCalloutData)).Invoke("GeometryCalloutData"),

                Binding.oneWay<DatasetContext, ITimelineNodeDetails, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.SelectedTimelineNodeDetails)).Invoke("SelectedTimelineNodeDetails"),

                Binding.cmdParam<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => activateActivityVertex(m.Item2.LoadedNetwork.Value, p)), null).Invoke("ActivateActivityCommand"),

                Binding.oneWay<DatasetContext, Report.ReportData, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.ReportData)).Invoke("ReportData"),
                Binding.oneWay<DatasetContext, ReportSectionType, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.LoadedSectionType)).Invoke("LoadedSectionType"),
                Binding.oneWay<DatasetContext, object, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.LoadedSectionData)).Invoke("LoadedSectionData"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) =>
                        m.Item2.ReportData == null
                            ? FSharpValueOption<Msg>.None
                            : FSharpValueOption<Msg>.Some(navigateToReportSection(m.Item2.ReportData.normalizedSectionHandleOfHandle, p))),
                    null, null).Invoke("NavigateToSectionCommand"),

                Binding.cmdParam<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => goToRevisionsTimelineNode(p)), null).Invoke("GoToRevisionsTimelineNodeCommand"),

                Binding.oneWay<DatasetContext, GanttRenderInputs, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.GanttRenderInputs)).Invoke("GanttRenderInputs"),
                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.ShowBarHistory)).Invoke("ShowBarHistory"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => tryFindGanttBar(m.Item2, p)), null, null).Invoke("FindNodeCommand"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => tryFindGanttBarByCode(m.Item2, p)), null, null).Invoke("FindActivityBarByCodeCommand"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => tryFindActiveGanttBarByInactiveBarId(m.Item2, p)), null, null).Invoke("FindActiveActivityBarByInactiveBarIdCommand"),
                Binding.cmdParam<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => setCurrentInstant(p)), null).Invoke("SetCurrentInstantCommand"),
                Binding.cmdParam<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => moveCurrentInstant(p)), null).Invoke("MoveCurrentInstantCommand"),

                Binding.oneWay<DatasetContext, NetworkRenderInputs, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.NetworkRenderInputs)).Invoke("NetworkRenderInputs"),

                Binding.oneWay<DatasetContext, LabelsMode[], Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.LabelModes)).Invoke("LabelModes"),
                Binding.twoWay<DatasetContext, int, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.SelectedLabelModeIndex),
                    FuncConvert.FromFunc((int v, DatasetContext m) => Msg.NewSetSelectedLabelModeIndex(v)),
                    null).Invoke("SelectedLabelModeIndex"),

                Binding.twoWay<DatasetContext, bool, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.IsLegendPaneExpanded),
                    FuncConvert.FromFunc((bool v, DatasetContext m) => Msg.NewSetIsLegendPaneExpanded(v)),
                    null).Invoke("IsLegendPaneExpanded"),

                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.IsColorModeSet)).Invoke("IsColorModeSet"),
                Binding.oneWay<DatasetContext, ColorsMode[], Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.ColorModes)).Invoke("ColorModes"),
                Binding.twoWay<DatasetContext, int, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.SelectedColorModeIndex),
                    FuncConvert.FromFunc((int v, DatasetContext m) => Msg.NewSetSelectedColorModeIndex(v, m.Item2.VertexHoverDataLookup)),
                    null).Invoke("SelectedColorModeIndex"),

                Binding.oneWay<DatasetContext, Annotations.DatasetModel, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.VertexHoverDataLookup)).Invoke("VertexHoverDataLookup"),

                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => trySelectTimelineNode(m.Item2, p)), null, null).Invoke("SelectNodeCommand"),
                Binding.cmdParamIf<DatasetContext, Msg>(FuncConvert.FromFunc((object p, DatasetContext m) => tryHandleActivityNamePointerUp(m.Item2, p)), null, null).Invoke("ActivityNameClickedCommand"),

                Binding.twoWay<DatasetContext, bool, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.ShowNearCritical),
                    FuncConvert.FromFunc((bool v, DatasetContext m) => Msg.NewSetShowNearCritical(v)),
                    null).Invoke("ShowNearCritical"),

                Binding.twoWay<DatasetContext, double, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.NearCriticalThreshold),
                    FuncConvert.FromFunc((double v, DatasetContext m) => Msg.NewSetNearCriticalThreshold(v)),
                    null).Invoke("NearCriticalThreshold"),

                Binding.oneWay<DatasetContext, double, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.NearCriticalThresholdMaxValue)).Invoke("NearCriticalThresholdMaxValue"),

                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.IsWbsTreeVisible)).Invoke("IsWbsTreeVisible"),
                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.AreCalendarViewsVisible)).Invoke("AreCalendarViewsVisible"),
                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.AreConstraintViewsVisible)).Invoke("AreConstraintViewsVisible"),
                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.AreTimeRangeViewsVisible)).Invoke("AreTimeRangeViewsVisible"),

                Binding.twoWay<DatasetContext, bool, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.ShowDelayAnnotations),
                    FuncConvert.FromFunc((bool v, DatasetContext m) => Msg.NewSetShowDelayAnnotations(m.Item1.Config, v, m.Item2.SelectedTimelineNodeDetails.SelectedState == SelectedTimelineNodeDetailsState.HasEventNode)),
                    null).Invoke("ShowDelayAnnotations"),

                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => toggleShowDelayAnnotationsCommand(m.Item2.SelectedTimelineNodeDetails.SelectedState == SelectedTimelineNodeDetailsState.HasEventNode)), null).Invoke("ToggleShowDelayAnnotationsCommand"),
                Binding.twoWayOpt<DatasetContext, AnnotationPage[], Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.AnnotationPages),
                    FuncConvert.FromFunc((FSharpValueOption<AnnotationPage[]> v, DatasetContext m) => Msg.NewSetAnnotationPages(v, m.Item1.Config, m.Item2.SelectedTimelineNodeDetails.SelectedState == SelectedTimelineNodeDetailsState.HasEventNode)),
                    null).Invoke("AnnotationPages"),

                Binding.oneWay<DatasetContext, int, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.SelectedAnnotationPageNumber)).Invoke("SelectedAnnotationPageNumber"),
                Binding.oneWay<DatasetContext, int, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.SelectedAnnotationPageNumberOffset)).Invoke("SelectedAnnotationPageNumberOffset"),
                Binding.oneWay<DatasetContext, AnnotationPage, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.SelectedAnnotationPage)).Invoke("SelectedAnnotationPage"),
                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => data_SetAnnotationPage(m.Item1.Config, m.Item2.SelectedAnnotationPageNumber - 1, m.Item2.SelectedTimelineNodeDetails.SelectedState == SelectedTimelineNodeDetailsState.HasEventNode)), null).Invoke("PrevAnnotationPageCommand"),
                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => data_SetAnnotationPage(m.Item1.Config, m.Item2.SelectedAnnotationPageNumber + 1, m.Item2.SelectedTimelineNodeDetails.SelectedState == SelectedTimelineNodeDetailsState.HasEventNode)), null).Invoke("NextAnnotationPageCommand"),

                Binding.twoWay<DatasetContext, ElementHandle, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.SelectedActivityViewHandle),
                    FuncConvert.FromFunc((ElementHandle v, DatasetContext m) => Msg.NewSetSelectedActivityViewHandle(v, m.Item1.Config)),
                    null).Invoke("SelectedActivityViewHandle"),

                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.IsEditingNearCritical)).Invoke("IsEditingNearCritical"),
                Binding.twoWay<DatasetContext, double, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.NearCriticalHours),
                    FuncConvert.FromFunc((double v, DatasetContext m) => Msg.NewSetNearCriticalHours(v)),
                    null).Invoke("NearCriticalHours"),

                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => Msg.StartNearCriticalEditCommand), null).Invoke("StartNearCriticalEditCommand"),
                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => Msg.CancelNearCriticalEditCommand), null).Invoke("CancelNearCriticalEditCommand"),
                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => Msg.SubmitNearCriticalEditCommand), null).Invoke("SubmitNearCriticalEditCommand"),
                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => Msg.ClearNearCriticalCommand), null).Invoke("ClearNearCriticalCommand"),
                Binding.subModelSeq<DatasetContext, WbsTrees.WbsNodeView[], WbsTrees.WbsNodeView, int, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.WbsRootNodes),
                    FuncConvert.FromFunc((WbsTrees.WbsNodeView n) => n.cxb),
                    FuncConvert.FromFunc((Unit _) => wbsNodeViewBindings)).Invoke("WbsRootNodes"),

                Binding.oneWay<DatasetContext, Annotations.ActivityConstraintView[], Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.ConstraintViews)).Invoke("ConstraintViews"),
                Binding.oneWay<DatasetContext, Types.CalendarView[], Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.CalendarViews)).Invoke("CalendarViews"),
                Binding.oneWay<DatasetContext, Annotations.TimeRangeView[], Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.TimeRangeViews)).Invoke("TimeRangeViews"),
                Binding.oneWay<DatasetContext, Annotations.GlobalActivityViews, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.ActivityViews)).Invoke("ActivityViews"),
                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.OpenSearchWhenGainingVisibility)).Invoke("OpenSearchWhenGainingVisibility"),
                Binding.twoWay<DatasetContext, bool, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.IsFindActive),
                    FuncConvert.FromFunc((bool v, DatasetContext m) => Msg.NewSetIsFindActive(v)),
                    null).Invoke("IsFindActive"),

                Binding.oneWay<DatasetContext, bool, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.IsFindHighlighting)).Invoke("IsFindHighlighting"),
                Binding.cmd<DatasetContext, Msg>(FuncConvert.FromFunc((DatasetContext m) => Msg.ToggleIsFindActiveCommand), null).Invoke("ToggleIsFindActiveCommand"),

                Binding.twoWayOpt<DatasetContext, ElementHandle, Msg>(
                    FuncConvert.FromFunc((DatasetContext m) => m.Item2.ActivityViewToFindHandle),
                    FuncConvert.FromFunc((FSharpValueOption<ElementHandle> v, DatasetContext m) => Msg.NewSetActivityViewToFindHandle(v)),
                    null).Invoke("ActivityViewToFindHandle"),

                Binding.oneWay<DatasetContext, Screen, Msg>(FuncConvert.FromFunc((DatasetContext m) => m.Item2.Screen)).Invoke("Screen")
            });
        }
    }
}
