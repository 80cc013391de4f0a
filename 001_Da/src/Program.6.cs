/*
 * Turns UI command parameters and the current model into Elmish messages without changing any
 * state; every path returns a Msg, and NoOp when there is nothing to do. atp picks one of three
 * activity jumps by the tag of m.screen. atq opens the Gantt screen at the first revision event of a
 * report period. atr sets the current instant and ats steps it by an hour or a day; both clamp the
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
        internal static Msg atp(Model m, Annotations.DatasetModel d, ActivateActivityCommandOptions options, FSharpValueOption<int> matchValue, Unit unitVar) {
            // matchValue must be ValueSome, because reading Value on ValueNone throws; the
            // activity index i is shared by all three branches.
            int i = matchValue.Value;

            // Tag 2 only asks to find the activity and tag 3 only jumps to it in the Gantt view;
            // every other tag also selects the period's timeline node first.
            return m.screen.Tag switch {
                2 => setActivityToFind(),
                3 => goToGanttActivity(),
                _ => selectPeriodAndGoToActivity()
            };

            // Looks up the element handle through d, the dataset passed in, and wraps it as
            // ValueSome, so this branch never sends an empty handle.
            Msg setActivityToFind() =>
                Msg.NewSetActivityToFind(
                    FSharpValueOption<ElementHandle>.NewValueSome(
                        d.elementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(i))),
                    true);

            Msg goToGanttActivity() =>
                Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(i), options.focusBehavior);

            Msg selectPeriodAndGoToActivity() {
                // Unlike the other branches, this one reads the dataset from m.dataset rather than
                // from d, so it returns NoOp when the model holds no dataset.
                if (!m.dataset.IsSome) {
                    return Msg.NoOp;
                }

                Annotations.DatasetModel dataset = m.dataset.Item;
                // Only a Period section at the index currentSectionIndex can give a timeline position; any other
                // kind of section returns NoOp.
                if (!(dataset.report.sections.rawArrayUnsafe[dataset.report.currentSectionIndex] is LoadedReportSection.Period _period)) {
                    return Msg.NoOp;
                }

                int periodIndex = _period.item;
                // The one period index reads both periodRoots and periods, so the two arrays must be
                // ordered by period in the same way.
                TimelineNode root = dataset.partitioned.timeline.periodRoots.rawArrayUnsafe[periodIndex];
                int instant = dataset.partitioned.periodizedDataset.periods.rawArrayUnsafe[periodIndex].older.dataDate;
                // The screen switch, the node selection (using the period's instant, flag false
                // and KeepSelectionInView) and the activity jump go into the compound list in this
                // order.
                return Msg.NewCompoundMsg(
                    ListModule.OfArray(new Msg[] {
                        Msg.NewSelectScreen(Screen.Gantt),
                        Msg.NewSelectTimelineNode(
                            FSharpValueOption<rw<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                                new rw<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                                    FSharpValueOption<int>.NewValueSome(instant),
                                    false,
                                    root.arf,
                                    SuperListBoxSelectionOffsetMode.KeepSelectionInView))),
                        Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(i), options.focusBehavior)}));
            }
        }

        internal static Msg atq(object param, Model m, Unit unitVar) {
            int idx = (int)param;
            // Multiplying by 1 leaves the index unchanged, so i is the section index passed as the
            // parameter.
            int i = idx * 1;
            if (m.dataset is { IsSome: true } valueSome) {
                Annotations.DatasetModel d = valueSome.Item;
                if (!(d.report.sections.rawArrayUnsafe[i] is LoadedReportSection.Period _period)) {
                    return Msg.NoOp;
                }

                int item = _period.item;
                TimelineNode[] nodes = d.partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[item].arn;
                // A period with no event nodes gives NoOp. If the first node is not a
                // ScheduleRevisedEvent, the code throws. This is the only selection that passes
                // true and EnforceTimeWindowLimits.
                return nodes.Length == 0 ? Msg.NoOp : nodes[0].arg switch {
                    TimelineNodeType.ScheduleRevisedEvent _revision =>
                        Msg.NewCompoundMsg(
                            ListModule.OfArray(new Msg[] {
                                Msg.NewSelectScreen(Screen.Gantt),
                                Msg.NewSelectTimelineNode(
                                    FSharpValueOption<rw<FSharpValueOption<int>, Boolean, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                                        new rw<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                                            FSharpValueOption<int>.NewValueSome(_revision.item.aqr.apf),
                                            true,
                                            nodes[0].arf,
                                            SuperListBoxSelectionOffsetMode.EnforceTimeWindowLimits)))})),
                    _ => throw new Exception("impossible")
                };
            }
            return Msg.NoOp;
        }

        internal static Msg atr(object param, Annotations.DatasetModel d, Unit unitVar) {
            SetCurrentInstantParameter p = (SetCurrentInstantParameter)param;
            (TimelineNode n, int i2) = (p.restrictedToCurrentInterval ? d.timeline.selectedNode switch {
                { IsSome: true } _some =>
                    (_some.Item.Node,
                     Math.Min(Math.Max(p.instant, TimelineModule.getStartInstant(_some.Item.Node)),
                              TimelineModule.getFinishInstant(_some.Item.Node))),
                _ =>
                (getNodeFromCurrentInstant(d, p.instant), p.instant),
            } : (getNodeFromCurrentInstant(d, p.instant), p.instant));

            // If arq and arr already equal the target node and instant, the handler returns NoOp,
            // so an unchanged selection is never sent again.
            return d.timeline.selectedNode switch {
                { IsSome: true } _some1 when _some1.Item.arq == n.arf && _some1.Item.arr == i2 =>
                    Msg.NoOp,
                _ =>
                Msg.NewSelectTimelineNode(
                    FSharpValueOption<rw<FSharpValueOption<int>, Boolean, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                        new rw<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                            FSharpValueOption<int>.NewValueSome(i2),
                            false,
                            n.arf,
                            SuperListBoxSelectionOffsetMode.UseExplicitSelection)))
            };
        }

        internal static Msg ats(object param, Annotations.DatasetModel d, Unit unitVar) {
            MoveCurrentInstantParameter p1 = (MoveCurrentInstantParameter)param;
            // The primary unit steps by one day and the other unit by one hour, backward or
            // forward from renderedInstant; the result is then turned into minutes using the calendar baseDate.
            int target = Calendars.dateTimeToMin(d.schedule.baseDate,
                                                 (p1.goBackward, p1.usePrimaryUnit) switch {
                                                     (true, true) => d.timeline.renderedInstant.AddDays(-1),
                                                     (true, false) => d.timeline.renderedInstant.AddHours(-1),
                                                     (false, true) => d.timeline.renderedInstant.AddDays(1),
                                                     (false, false) => d.timeline.renderedInstant.AddHours(1)
                                                 });
            // Clamps the target to CurrentInstantBounds: with bounds 0 to 1000 and a target of
            // 1200, i becomes 1000. It is then restricted to the current interval in the same way
            // as in atr.
            int i = Math.Max((int)d.gantt.control.CurrentInstantBounds.Start,
                             Math.Min((int)d.gantt.control.CurrentInstantBounds.Finish, target));

            (TimelineNode n, int i2) = (p1.restrictedToCurrentInterval ? d.timeline.selectedNode switch {
                { IsSome: true } sp =>
                    (sp.Item.Node,
                     Math.Min(Math.Max(i, TimelineModule.getStartInstant(sp.Item.Node)),
                              TimelineModule.getFinishInstant(sp.Item.Node))),
                _ =>
                (getNodeFromCurrentInstant(d, i), i),
            } : (getNodeFromCurrentInstant(d, i), i));

            // Uses the same check as atr, so a step that stays at a bound and leaves the selection
            // unchanged gives NoOp.
            return d.timeline.selectedNode switch {
                { IsSome: true } sp when sp.Item.arq == n.arf && sp.Item.arr == i2 =>
                    Msg.NoOp,
                _ =>
                Msg.NewSelectTimelineNode(
                    FSharpValueOption<rw<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                        new rw<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                            FSharpValueOption<int>.NewValueSome(i2),
                            false,
                            n.arf,
                            SuperListBoxSelectionOffsetMode.UseExplicitSelection)))
            };
        }
    }
}
