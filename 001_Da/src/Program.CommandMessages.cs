/*
 * Turns UI command parameters and the current model into Elmish messages without changing any
 * state; every path returns a Msg, and NoOp when there is nothing to do. activateActivityMsg picks one of three
 * activity jumps by the tag of model.screen. goToRevisionsTimelineNodeMsg opens the Gantt screen at the first revision event of a
 * report period. setCurrentInstantMsg sets the current instant and moveCurrentInstantMsg steps it by an hour or a day; both clamp the
 * result and emit a selection only when it differs from the current one.
 */
using System;
using System.Linq;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Drarotro.Scheduling;
using static Da.Report;
using UtilFs;
using Microsoft.FSharp.Collections;

namespace Da
{
    public static partial class Program
    {
        public static AnnotationPage emptyAnnotationPage => AnnotationPage.empty;
        internal static Msg activateActivityMsg(Model model, Annotations.DatasetModel dataset, ActivateActivityCommandOptions options, FSharpValueOption<int> actIdOpt, Unit unitVar) {
            // actIdOpt must be ValueSome, because reading Value on ValueNone throws; the
            // activity index actId is shared by all three branches.
            int actId = actIdOpt.Value;

            // Tag 2 only asks to find the activity and tag 3 only jumps to it in the Gantt view;
            // every other tag also selects the period's timeline node first.
            return model.screen.Tag switch {
                2 => setActivityToFind(),
                3 => goToGanttActivity(),
                _ => selectPeriodAndGoToActivity()
            };

            // Looks up the element handle through dataset, the dataset passed in, and wraps it as
            // ValueSome, so this branch never sends an empty handle.
            Msg setActivityToFind() =>
                Msg.NewSetActivityToFind(
                    FSharpValueOption<ElementHandle>.NewValueSome(
                        dataset.elementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(actId))),
                    true);

            Msg goToGanttActivity() =>
                Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(actId), options.focusBehavior);

            Msg selectPeriodAndGoToActivity() {
                // Unlike the other branches, this one reads the dataset from model.dataset rather than
                // from the dataset parameter, so it returns NoOp when the model holds no dataset.
                if (!model.dataset.IsSome) {
                    return Msg.NoOp;
                }

                Annotations.DatasetModel modelDataset = model.dataset.Item;
                // Only a Period section at the index currentSectionIndex can give a timeline position; any other
                // kind of section returns NoOp.
                if (!(modelDataset.report.sections.rawArrayUnsafe[modelDataset.report.currentSectionIndex] is LoadedReportSection.Period period)) {
                    return Msg.NoOp;
                }

                int periodIndex = period.item;
                // The one period index reads both periodRoots and periods, so the two arrays must be
                // ordered by period in the same way.
                TimelineNode root = modelDataset.partitioned.timeline.periodRoots.rawArrayUnsafe[periodIndex];
                int instant = modelDataset.partitioned.periodizedDataset.periods.rawArrayUnsafe[periodIndex].older.dataDate;
                // The screen switch, the node selection (using the period's instant, flag false
                // and KeepSelectionInView) and the activity jump go into the compound list in this
                // order.
                return Msg.NewCompoundMsg(
                    ListModule.OfArray(new Msg[] {
                        Msg.NewSelectScreen(Screen.Gantt),
                        Msg.NewSelectTimelineNode(
                            FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                                new TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                                    FSharpValueOption<int>.NewValueSome(instant),
                                    false,
                                    root.id,
                                    SuperListBoxSelectionOffsetMode.KeepSelectionInView))),
                        Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(actId), options.focusBehavior)}));
            }
        }

        internal static Msg goToRevisionsTimelineNodeMsg(object param, Model model, Unit unitVar) {
            int sectionIndex = (int)param;
            if (model.dataset is { IsSome: true } someDataset) {
                Annotations.DatasetModel dataset = someDataset.Item;
                if (!(dataset.report.sections.rawArrayUnsafe[sectionIndex] is LoadedReportSection.Period period)) {
                    return Msg.NoOp;
                }

                int periodIndex = period.item;
                TimelineNode[] nodes = dataset.partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[periodIndex].scheduleRevisedEventNodes;
                // A period with no event nodes gives NoOp. If the first node is not a
                // ScheduleRevisedEvent, the code throws. This is the only selection that passes
                // true and EnforceTimeWindowLimits.
                return nodes.Length == 0 ? Msg.NoOp : nodes[0].nodeType switch {
                    TimelineNodeType.ScheduleRevisedEvent revisedEvent =>
                        Msg.NewCompoundMsg(
                            ListModule.OfArray(new Msg[] {
                                Msg.NewSelectScreen(Screen.Gantt),
                                Msg.NewSelectTimelineNode(
                                    FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                                        new TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                                            FSharpValueOption<int>.NewValueSome(revisedEvent.item.partition.startInstant),
                                            true,
                                            nodes[0].id,
                                            SuperListBoxSelectionOffsetMode.EnforceTimeWindowLimits)))})),
                    _ => throw new Exception("impossible")
                };
            }
            return Msg.NoOp;
        }

        internal static Msg setCurrentInstantMsg(object param, Annotations.DatasetModel dataset, Unit unitVar) {
            SetCurrentInstantParameter setInstantParam = (SetCurrentInstantParameter)param;
            (TimelineNode node, int instant) = setInstantParam.restrictedToCurrentInterval ? dataset.timeline.selectedNode switch {
                { IsSome: true } selected =>
                    (selected.Item.Node,
                     Math.Min(Math.Max(setInstantParam.instant, TimelineModule.getStartInstant(selected.Item.Node)),
                              TimelineModule.getFinishInstant(selected.Item.Node))),
                _ =>
                (getNodeFromCurrentInstant(dataset, setInstantParam.instant), setInstantParam.instant),
            } : (getNodeFromCurrentInstant(dataset, setInstantParam.instant), setInstantParam.instant);

            // If nodeId and instant already equal the target node and instant, the handler returns NoOp,
            // so an unchanged selection is never sent again.
            return dataset.timeline.selectedNode switch {
                { IsSome: true } selected when selected.Item.nodeId == node.id && selected.Item.instant == instant =>
                    Msg.NoOp,
                _ =>
                Msg.NewSelectTimelineNode(
                    FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                        new TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                            FSharpValueOption<int>.NewValueSome(instant),
                            false,
                            node.id,
                            SuperListBoxSelectionOffsetMode.UseExplicitSelection)))
            };
        }

        internal static Msg moveCurrentInstantMsg(object param, Annotations.DatasetModel dataset, Unit unitVar) {
            MoveCurrentInstantParameter moveInstantParam = (MoveCurrentInstantParameter)param;
            // The primary unit steps by one day and the other unit by one hour, backward or
            // forward from renderedInstant; the result is then turned into minutes using the calendar baseDate.
            int target = Calendars.dateTimeToMin(dataset.schedule.baseDate,
                                                 (moveInstantParam.goBackward, moveInstantParam.usePrimaryUnit) switch {
                                                     (true, true) => dataset.timeline.renderedInstant.AddDays(-1),
                                                     (true, false) => dataset.timeline.renderedInstant.AddHours(-1),
                                                     (false, true) => dataset.timeline.renderedInstant.AddDays(1),
                                                     (false, false) => dataset.timeline.renderedInstant.AddHours(1)
                                                 });
            // Clamps the target to CurrentInstantBounds: with bounds 0 to 1000 and a target of
            // 1200, clampedInstant becomes 1000. It is then restricted to the current interval in the same way
            // as in setCurrentInstantMsg.
            int clampedInstant = Math.Max((int)dataset.gantt.control.CurrentInstantBounds.Start,
                             Math.Min((int)dataset.gantt.control.CurrentInstantBounds.Finish, target));

            (TimelineNode node, int instant) = moveInstantParam.restrictedToCurrentInterval ? dataset.timeline.selectedNode switch {
                { IsSome: true } selected =>
                    (selected.Item.Node,
                     Math.Min(Math.Max(clampedInstant, TimelineModule.getStartInstant(selected.Item.Node)),
                              TimelineModule.getFinishInstant(selected.Item.Node))),
                _ =>
                (getNodeFromCurrentInstant(dataset, clampedInstant), clampedInstant),
            } : (getNodeFromCurrentInstant(dataset, clampedInstant), clampedInstant);

            // Uses the same check as setCurrentInstantMsg, so a step that stays at a bound and leaves the selection
            // unchanged gives NoOp.
            return dataset.timeline.selectedNode switch {
                { IsSome: true } selected when selected.Item.nodeId == node.id && selected.Item.instant == instant =>
                    Msg.NoOp,
                _ =>
                Msg.NewSelectTimelineNode(
                    FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                        new TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                            FSharpValueOption<int>.NewValueSome(instant),
                            false,
                            node.id,
                            SuperListBoxSelectionOffsetMode.UseExplicitSelection)))
            };
        }
    }
}
