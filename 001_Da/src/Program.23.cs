// Program helpers that callers elsewhere name but no file declared; bodies of later issues throw naming the issue.
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Da.Shared;
using Trees;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da
{
    public static partial class Program
    {
        const string Issue11 = "issue 11: Desktop program: network and Gantt views, near-critical, target activity, WBS tree, find";

        /// <summary>ifDatasetExists for a C# lambda: the same step, with the lambda made an F# function.</summary>
        public static Tuple<Model, Cmd> ifDatasetExists(Func<Annotations.DatasetModel, Tuple<Model, Cmd>> f, Model model) =>
            ifDatasetExists(FuncConvert.FromFunc(f), model);

        /// <summary>The ender a CancellationSession gets from asi: ends the manager's session (ash).</summary>
        [Serializable]
        internal sealed class bl : FSharpFunc<Unit, Unit>
        {
            public CancellationSessionManager manager;
            internal bl(CancellationSessionManager manager) { this.manager = manager; }
            public override Unit Invoke(Unit unitVar) { ash(manager, null); return null; }
        }

        /// <summary>
        /// ApplySelection's step for a given selection: points at the node at the instant (ValueNone keeps
        /// the instant on show; either is brought within the node), selects the node's row in the list box
        /// (its collapsed ancestor's when folded) with the selection's offset mode, and shows the instant and
        /// the node's details. The annotation pages are left to the annotation view (SetAnnotationPages) and
        /// the target finish on show to the schedule at the pointer.
        /// </summary>
        internal static Annotations.DatasetModel asv(Model model, FSharpValueOption<rw<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>> props, Annotations.DatasetModel dataset, Unit unitVar)
        {
            var selection = props.Item;
            Timeline timeline = dataset.bum.cad;
            TimelineNode node = timeline.nodes.rawArrayUnsafe[selection.Item3];
            FSharpValueOption<TimelineNodePtr> current = dataset.bun.btq;
            int wanted = selection.Item1.IsSome ? selection.Item1.Item : current.IsSome ? current.Item.arr : node.startInstant;
            var nodePtr = new TimelineNodePtr(timeline, node.arf, Math.Min(Math.Max(wanted, node.startInstant), node.finishInstant));
            model.timelineListBox.Select(TimelineModule.bubbleUpCollapsed(timeline, node).arf, selection.Item4);
            var timelineState = new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.NewValueSome(nodePtr),
                Drarotro.Scheduling.Calendars.minToDateTime(dataset.bul.dan, nodePtr.arr), dataset.bun.bts, dataset.bun.btt,
                Annotations.TimelineNodeDetailsModule.ofNode(node, dataset.bul.dan));
            return new Annotations.DatasetModel(dataset.bui, dataset.buj, dataset.buk, dataset.bul, dataset.bum, timelineState, dataset.buo, dataset.bup,
                dataset.buq, dataset.bur, dataset.bus, dataset.but);
        }

        /// <summary>
        /// The rows either side of the pointer's row in the timeline list (its collapsed ancestor's when
        /// folded): step -1 gives the row before and it, +1 it and the row after; empty at either end.
        /// </summary>
        static TimelineNode[] adjacentRows(Annotations.DatasetModel dataset, TimelineNodePtr nodePtr, int step)
        {
            Timeline timeline = dataset.bum.cad;
            TimelineNode[] rows = TimelineModule.getVisibleRows(timeline);
            int shown = TimelineModule.bubbleUpCollapsed(timeline, nodePtr.Node).arf;
            int at = Array.FindIndex(rows, row => row.arf == shown);
            int other = at + step;
            if (at < 0 || other < 0 || other >= rows.Length) return new TimelineNode[] { };
            return step < 0 ? new[] { rows[other], rows[at] } : new[] { rows[at], rows[other] };
        }

        /// <summary>SetActivityToFind with a handle at a selected timeline node: highlights and focuses the activity.</summary>
        internal static Tuple<Model, Cmd> asw(Model model, bool focusOnActivity, Annotations.DatasetModel dataset, TimelineNodePtr node, ElementHandle handle, Unit unitVar) =>
            throw new NotImplementedException(Issue11 + " (asw: find an activity)");

        /// <summary>SelectNetworkNode at a selected timeline node.</summary>
        internal static Tuple<Model, Cmd> asz(Model model, int nodeId, Annotations.DatasetModel dataset, FSharpValueOption<TimelineNodePtr> nodePtr, Unit unitVar) =>
            throw new NotImplementedException(Issue11 + " (asz: select a network node)");

        /// <summary>GoToGanttActivity's focus step; tells whether the marker must be refreshed.</summary>
        internal static bool atc(ActivityFocusBehavior focusBehavior, FSharpValueOption<int> actId, Annotations.DatasetModel dataset, TimelineNodePtr nodePtr, Unit unitVar) =>
            throw new NotImplementedException(Issue11 + " (atc: go to a Gantt activity)");

        /// <summary>SetShowDelayAnnotations for the screen that SetShowForView does not handle itself.</summary>
        internal static Annotations.DatasetModel apa(Annotations.DatasetModel dataset, bool show) =>
            throw new NotImplementedException(Issue11 + " (apa: show delay annotations)");

        /// <summary>A network node click of the second kind at a selected timeline node.</summary>
        internal static FSharpValueOption<Msg> att(Annotations.DatasetModel dataset, NodeClickParameters click, FSharpValueOption<TimelineNodePtr> nodePtr, Unit unitVar) =>
            throw new NotImplementedException(Issue11 + " (att: network node click)");

        /// <summary>Applies one structure-change batch to the network's vertices, edge styles and geometry.</summary>
        internal static void asm(VertexData[] vertices, EdgeStyle[] edgeStyles, bool[] edgeVisibility, Dictionary<int, ActivityGeometry> actGeoLookup, Dictionary<int, RelationshipGeometry> relGeoLookup, ScheduleStructure.StructureChangeBatch batch) =>
            throw new NotImplementedException(Issue11 + " (asm: apply structure changes)");

        internal sealed partial class SetLabelsMode
        {
            public override Tuple<Model, Cmd> Invoke(Annotations.DatasetModel dataset) =>
                throw new NotImplementedException(Issue11 + " (SetLabelsMode)");
        }

        internal sealed partial class SetColorsMode
        {
            public override Tuple<Model, Cmd> Invoke(Annotations.DatasetModel dataset) =>
                throw new NotImplementedException(Issue11 + " (SetColorsMode)");
        }

        internal sealed partial class SetPartitionScheme
        {
            /// <summary>
            /// Partitions the dataset's timeline again by the scheme (nothing to do when it is the scheme in
            /// use), orders its revisions by the sort keys, points at the node that corresponds to the one
            /// selected (getCorrespondingNodeInNewTimeline) and selects it (SelectTimelineNode).
            /// </summary>
            public override Tuple<Model, Cmd> Invoke(Annotations.DatasetModel dataset)
            {
                if (scheme.Equals(dataset.bum.cad.partitionScheme)) return new Tuple<Model, Cmd>(model, Cmd.Empty);
                var repartitioned = DelayCalculation.partitionDataset(dataset.bum.bzy, scheme);
                TimelineModule.sortRevisions(model.timelineListBox, dataset.bun.btt, repartitioned.cad);
                FSharpValueOption<TimelineNodePtr> selected = getCorrespondingNodeInNewTimeline(dataset, repartitioned);
                var updated = new Annotations.DatasetModel(dataset.bui, dataset.buj, dataset.buk, dataset.bul, repartitioned,
                    new Annotations.TimelineState(selected, dataset.bun.btr, dataset.bun.bts, dataset.bun.btt, dataset.bun.btu),
                    dataset.buo, dataset.bup, dataset.buq, dataset.bur, dataset.bus, dataset.but);
                return new Tuple<Model, Cmd>(
                    new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated),
                        model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown,
                        model.cancellationSessionManager, model.calculationProgressVM),
                    selected.IsSome ? Elmish.Cmd.OfFunc.result(Msg.NewSelectTimelineNode(ValueOption.Map(NodePtrToSelection.Instance, selected))) : Cmd.Empty);
            }
        }

        internal sealed partial class SetNodeExpanded
        {
            public override Tuple<Model, Cmd> Invoke(Annotations.DatasetModel dataset) =>
                throw new NotImplementedException(Issue11 + " (SetNodeExpanded: WBS tree)");
        }

        internal sealed partial class TimelineNodeRows
        {
            /// <summary>The row before the pointer's row, and that row (getTwoPrevNodes).</summary>
            public override TimelineNode[] Invoke(TimelineNodePtr nodePtr) => adjacentRows(datasetModel, nodePtr, -1);
        }

        internal sealed partial class TimelineNodeRows2
        {
            /// <summary>The pointer's row, and the row after it (getTwoNextNodes).</summary>
            public override TimelineNode[] Invoke(TimelineNodePtr nodePtr) => adjacentRows(datasetModel, nodePtr, 1);
        }
    }
}
