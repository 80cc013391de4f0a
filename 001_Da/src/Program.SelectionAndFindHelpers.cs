// Program helpers: the timeline selection, the activity to find, and the network, Gantt and structure at a timeline point.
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

        /// <summary>ifDatasetExists for a C# lambda: the same step, with the lambda made an F# function.</summary>
        public static Tuple<Model, Cmd> ifDatasetExists(Func<Annotations.DatasetModel, Tuple<Model, Cmd>> f, Model model) =>
            ifDatasetExists(FuncConvert.FromFunc(f), model);

        /// <summary>The ender a CancellationSession gets from startSession: ends the manager's session (endSession).</summary>
        [Serializable]
        internal sealed class EndCancellationSession : FSharpFunc<Unit, Unit>
        {
            public CancellationSessionManager manager;
            internal EndCancellationSession(CancellationSessionManager manager) { this.manager = manager; }
            public override Unit Invoke(Unit unitVar) { endSession(manager, null); return null; }
        }

        /// <summary>
        /// ApplySelection's step for a given selection: points at the node at the instant (ValueNone keeps
        /// the instant on show; either is brought within the node), selects the node's row in the list box
        /// (its collapsed ancestor's when folded) with the selection's offset mode, and shows the instant, the
        /// target finish of the schedule at the pointer (targetFinishAt) and the node's details. The annotation
        /// pages are left to the annotation view (SetAnnotationPages).
        /// </summary>
        internal static Annotations.DatasetModel applyTimelineSelection(Model model, FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>> props, Annotations.DatasetModel dataset, Unit unitVar)
        {
            var selection = props.Item;
            Timeline timeline = dataset.partitioned.timeline;
            TimelineNode node = timeline.nodes.rawArrayUnsafe[selection.Item3];
            FSharpValueOption<TimelineNodePtr> current = dataset.timeline.selectedNode;
            int wanted = selection.Item1.IsSome ? selection.Item1.Item : current.IsSome ? current.Item.instant : node.startInstant;
            var nodePtr = new TimelineNodePtr(timeline, node.id, Math.Min(Math.Max(wanted, node.startInstant), node.finishInstant));
            model.timelineListBox.Select(TimelineModule.bubbleUpCollapsed(timeline, node).id, selection.Item4);
            var timelineState = new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.NewValueSome(nodePtr),
                Drarotro.Scheduling.Calendars.minToDateTime(dataset.schedule.baseDate, nodePtr.instant), targetFinishAt(dataset, nodePtr), dataset.timeline.revisionSortKeys,
                Annotations.TimelineNodeDetailsModule.ofNode(node, dataset.schedule.baseDate));
            return new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, timelineState, dataset.cache, dataset.report,
                dataset.network, dataset.gantt, dataset.elementViews, dataset.find);
        }

        /// <summary>
        /// The rows either side of the pointer's row in the timeline list (its collapsed ancestor's when
        /// folded): step -1 gives the row before and it, +1 it and the row after; empty at either end.
        /// </summary>
        static TimelineNode[] adjacentRows(Annotations.DatasetModel dataset, TimelineNodePtr nodePtr, int step)
        {
            Timeline timeline = dataset.partitioned.timeline;
            TimelineNode[] rows = TimelineModule.getVisibleRows(timeline);
            int shown = TimelineModule.bubbleUpCollapsed(timeline, nodePtr.Node).id;
            int at = Array.FindIndex(rows, row => row.id == shown);
            int other = at + step;
            if (at < 0 || other < 0 || other >= rows.Length) return new TimelineNode[] { };
            return step < 0 ? new[] { rows[other], rows[at] } : new[] { rows[at], rows[other] };
        }

        /// <summary>SetActivityToFind with a handle at a selected timeline node: the activity's vertex in the
        /// network shown there and its bar in the Gantt (the row under its WBS node at that point, else any
        /// of its rows, IsActivityToFindRowInWbsNode/IsActivityToFindRow) become the activity to find; an active find highlights them, and
        /// focusOnActivity brings them into view on the screen shown (FocusActivityToFind).</summary>
        internal static Tuple<Model, Cmd> setActivityToFindAt(Model model, bool focusOnActivity, Annotations.DatasetModel dataset, TimelineNodePtr node, ElementHandle handle, Unit unitVar)
        {
            FSharpValueOption<int> actId = dataset.elementViews.activityViews.GetActivityView(handle).id;
            ScheduleStructure.RevisionStructure structure = structureAt(dataset, node);
            FSharpValueOption<int> vertexId = structure.visualStructure.IsSome ? vertexOfActivity(structure.visualStructure.Item, actId) : FSharpValueOption<int>.ValueNone;
            FSharpValueOption<int> barId = FSharpValueOption<int>.ValueNone;
            if (actId.IsSome && dataset.gantt.renderInputs != null)
            {
                int currentWbsNode = currentWbsNodeOf(dataset, node, actId.Item);
                barId = tryFindBar(dataset.gantt.renderInputs, new IsActivityToFindRowInWbsNode(actId.Item, currentWbsNode), new IsActivityToFindRow(actId.Item));
            }

            Annotations.ActivityToFind activityToFind = new Annotations.ActivityToFind(handle, vertexId, barId);
            if (dataset.find.isActive)
            {
                if (model.isNetworkScreenEnabled)
                {
                    dataset.network.control.SetHighlightedVertex(vertexId, true);
                }

                dataset.gantt.control.SetHighlightedBar(barId, true);
            }

            if (focusOnActivity)
            {
                new FocusActivityToFind(model, dataset, structure, vertexId, barId).Invoke();
            }

            Annotations.ActivityFindState previousFindState = dataset.find;
            Annotations.ActivityFindState findState = new Annotations.ActivityFindState(previousFindState.isActive, previousFindState.openSearchWhenGainingVisibility, FSharpValueOption<Annotations.ActivityToFind>.NewValueSome(activityToFind));
            return new Tuple<Model, Cmd>(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, findState)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Cmd.Empty);
        }

        /// <summary>SelectNetworkNode at a selected timeline node: the activity the clicked vertex stands for
        /// (a chain's first activity; the project finish's view for the finish vertex) becomes the activity
        /// to find, without moving the view. The project start, or a vertex the shown network lacks, does
        /// nothing.</summary>
        internal static Tuple<Model, Cmd> selectNetworkNodeAt(Model model, int nodeId, Annotations.DatasetModel dataset, FSharpValueOption<TimelineNodePtr> nodePtr, Unit unitVar)
        {
            FSharpValueOption<FSharpValueOption<int>> activity = activityOfVertexAt(dataset, nodePtr.Item, nodeId);
            if (activity.IsNone)
            {
                return new Tuple<Model, Cmd>(model, Cmd.Empty);
            }

            ElementHandle handle = dataset.elementViews.activityViews.GetActivityElementHandle(activity.Item);
            return new Tuple<Model, Cmd>(model, Elmish.Cmd.OfFunc.result<Msg>(Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(handle), false)));
        }

        /// <summary>GoToGanttActivity's focus step: focuses (tag 1) or zooms to (tag 2) the activity's bar
        /// at the selected point (its row under its WBS node there, else any of its rows, FocusBarRowInWbsNode/FocusBarRowOfActivity). True when
        /// no bar was focused, so the find that follows must bring the activity into view itself.</summary>
        internal static bool focusActivityBarAt(ActivityFocusBehavior focusBehavior, FSharpValueOption<int> actId, Annotations.DatasetModel dataset, TimelineNodePtr nodePtr, Unit unitVar)
        {
            if (actId.IsNone || dataset.gantt.renderInputs == null)
            {
                return true;
            }

            int currentWbsNode = currentWbsNodeOf(dataset, nodePtr, actId.Item);
            FSharpValueOption<int> barId = tryFindBar(dataset.gantt.renderInputs, new FocusBarRowInWbsNode(actId.Item, currentWbsNode), new FocusBarRowOfActivity(actId.Item));
            if (barId.IsNone)
            {
                return true;
            }

            new FocusOnActivityBar(dataset, barId, focusBehavior.Tag == ActivityFocusBehavior.Tags.ZoomToBar ? BarFocusBehavior.ZoomToBar : BarFocusBehavior.FocusOnBar).Invoke();
            return false;
        }

        /// <summary>SetShowDelayAnnotations for the screens SetDelayAnnotationsShown does not handle itself (the
        /// annotated report and help): they draw no delay annotations, so the dataset stays as it is.</summary>
        internal static Annotations.DatasetModel keepDatasetOnUnannotatedScreen(Annotations.DatasetModel dataset, bool show) => dataset;

        /// <summary>A right click on a network vertex at a selected timeline node: shows the activity behind
        /// it (a chain's first activity, or the project finish) on the Gantt screen, zoomed to its bar;
        /// nothing for the project start.</summary>
        internal static FSharpValueOption<Msg> goToGanttActivityOfVertexAt(Annotations.DatasetModel dataset, NodeClickParameters click, FSharpValueOption<TimelineNodePtr> nodePtr, Unit unitVar)
        {
            FSharpValueOption<FSharpValueOption<int>> activity = activityOfVertexAt(dataset, nodePtr.Item, click.nodeId);
            return activity.IsSome
                ? FSharpValueOption<Msg>.NewValueSome(Msg.NewGoToGanttActivity(activity.Item, ActivityFocusBehavior.ZoomToBar))
                : FSharpValueOption<Msg>.ValueNone;
        }

        /// <summary>Applies one structure-change batch to the network's vertices, edge styles and visibility and
        /// the geometry look-ups, all in place (the arrays are the ones the drawing reads).</summary>
        internal static void applyStructureChangeBatch(VertexData[] vertices, EdgeStyle[] edgeStyles, bool[] edgeVisibility, Dictionary<int, ActivityGeometry> actGeoLookup, Dictionary<int, RelationshipGeometry> relGeoLookup, ScheduleStructure.StructureChangeBatch batch)
        {
            foreach (var (i, data) in batch.vertices) vertices[i] = data;
            foreach (var (i, style) in batch.edgeStyles) edgeStyles[i] = style;
            foreach (var (i, isVisible) in batch.edgeVisibility) edgeVisibility[i] = isVisible;
            foreach (var (id, geometry) in batch.activityGeometries)
            {
                if (geometry.IsSome) actGeoLookup[id] = geometry.Item; else actGeoLookup.Remove(id);
            }
            foreach (var (id, geometry) in batch.relationshipGeometries)
            {
                if (geometry.IsSome) relGeoLookup[id] = geometry.Item; else relGeoLookup.Remove(id);
            }
        }

        /// <summary>The schedule's inputs and outputs at a selected timeline point, for the dataset's
        /// backward-pass target; dispose the releaser to check them back in.</summary>
        internal static DelayCalculation.CachedScheduleInputsAndOutputs checkOutAt(Annotations.DatasetModel dataset, TimelineNodePtr nodePtr) =>
            DelayCalculation.checkOutInputsAndOutputs(dataset.cache, TimelineModule.toEventPtr(dataset.partitioned.simulatedDataset.diffSims, nodePtr), dataset.partitioned, dataset.simulationSettings.target, null);

        /// <summary>The target finish of the schedule at a selected timeline point (Vers.targetFinishOf).</summary>
        internal static DateTime targetFinishAt(Annotations.DatasetModel dataset, TimelineNodePtr nodePtr)
        {
            DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs = checkOutAt(dataset, nodePtr);
            using (inputsOutputs.releaser)
                return Drarotro.Scheduling.Calendars.minToDateTime(dataset.schedule.baseDate,
                    Vers.targetFinishOf(dataset.simulationSettings.target, inputsOutputs.inputs.activities.rawArrayUnsafe, inputsOutputs.outputs.forwardPass));
        }

        /// <summary>The structure (and drawable network) at a selected timeline point: the period's older revision's,
        /// or the newer one's once a revision batch is played (the structure batch, when there is one, comes first).</summary>
        internal static ScheduleStructure.RevisionStructure structureAt(Annotations.DatasetModel dataset, TimelineNodePtr nodePtr)
        {
            TimelineEventPtr eventPtr = TimelineModule.toEventPtr(dataset.partitioned.simulatedDataset.diffSims, nodePtr);
            Simulation.DiffSimulation sim = dataset.partitioned.simulatedDataset.diffSims.rawArrayUnsafe[eventPtr.diffId];
            bool revised = sim.scheduleRevisionEvents.Length > 0 && sim.scheduleRevisionEvents[0].Item1 < eventPtr.eventIdx;
            return revised ? sim.diff.newStructure : dataset.partitioned.simulatedDataset.customizedDataset.structureAnalyzed.structures.rawArrayUnsafe[sim.diff.oldSnapshot.id];
        }

        /// <summary>The Gantt state with its rows when it has none: the WBS tree's nodes, each with the activities that
        /// stand under it in any revision (the analysed snapshots' activityWbsNodes).</summary>
        internal static Annotations.GanttViewState withGanttRows(Annotations.GanttViewState gantt, Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned) =>
            gantt == null || gantt.renderInputs != null || views.wbsRoot == null ? gantt
            : new Annotations.GanttViewState(gantt.control, GanttRenderInputs.ofWbsTree(views.wbsRoot, System.Linq.Enumerable.Select(partitioned.loadedDataset.snapshots.rawArrayUnsafe, snapshot => snapshot.activityWbsNodes)), gantt.showBarHistory, gantt.DisplayAnnotations);

        /// <summary>The activity's WBS node at a selected timeline point.</summary>
        internal static int currentWbsNodeOf(Annotations.DatasetModel dataset, TimelineNodePtr nodePtr, int actId)
        {
            DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs = checkOutAt(dataset, nodePtr);
            using (inputsOutputs.releaser)
            {
                return inputsOutputs.inputs.activityWbsNodes.rawArrayUnsafe[actId];
            }
        }

        /// <summary>The first row that the preferred test finds, else the first the fallback finds.</summary>
        internal static FSharpValueOption<int> tryFindBar(GanttRenderInputs gantt, FSharpFunc<Annotations.ActivityOrWbsNode, bool> preferred, FSharpFunc<Annotations.ActivityOrWbsNode, bool> fallback)
        {
            int row = Array.FindIndex(gantt.Rows, preferred.Invoke);
            if (row < 0)
            {
                row = Array.FindIndex(gantt.Rows, fallback.Invoke);
            }

            return row < 0 ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(row);
        }

        /// <summary>The vertex that stands for an activity (itself or a chain it is folded into), or for the
        /// project finish (ValueNone); ValueNone when the network has none.</summary>
        internal static FSharpValueOption<int> vertexOfActivity(ScheduleStructure.VisualStructure visual, FSharpValueOption<int> actId)
        {
            TreeNode[] nodes = visual.tree.nodes.rawArrayUnsafe;
            for (int i = 0; i < nodes.Length; i++)
            {
                NodeType type = nodes[i].type;
                bool found = actId.IsNone
                    ? type.IsProjectFinish
                    : type is NodeType.Activity a ? a.item == actId.Item
                    : type is NodeType.SimpleChain c && Array.Exists(c.item, link => link.activityId == actId.Item);
                if (found)
                {
                    return FSharpValueOption<int>.NewValueSome(i);
                }
            }

            return FSharpValueOption<int>.ValueNone;
        }

        /// <summary>The activity a vertex of the network shown at a selected timeline point stands for: an
        /// activity, a chain's first activity, or the project finish (ValueSome ValueNone); ValueNone for the
        /// project start or a vertex that network lacks.</summary>
        internal static FSharpValueOption<FSharpValueOption<int>> activityOfVertexAt(Annotations.DatasetModel dataset, TimelineNodePtr nodePtr, int vertex)
        {
            FSharpValueOption<ScheduleStructure.VisualStructure> visual = structureAt(dataset, nodePtr).visualStructure;
            if (visual.IsNone || vertex < 0 || vertex >= visual.Item.tree.nodes.rawArrayUnsafe.Length)
            {
                return FSharpValueOption<FSharpValueOption<int>>.ValueNone;
            }

            NodeType type = visual.Item.tree.nodes.rawArrayUnsafe[vertex].type;
            switch (type)
            {
                case NodeType.Activity a:
                    return FSharpValueOption<FSharpValueOption<int>>.NewValueSome(FSharpValueOption<int>.NewValueSome(a.item));
                case NodeType.SimpleChain c:
                    return FSharpValueOption<FSharpValueOption<int>>.NewValueSome(FSharpValueOption<int>.NewValueSome(c.item[0].activityId));
                default:
                    return type.IsProjectFinish
                        ? FSharpValueOption<FSharpValueOption<int>>.NewValueSome(FSharpValueOption<int>.ValueNone)
                        : FSharpValueOption<FSharpValueOption<int>>.ValueNone;
            }
        }

        /// <summary>
        /// Colours and labels the network shown at the selected timeline point by the network state's modes,
        /// from the schedule checked out there (updateVertexColors, updateVertexLabels); returns that network
        /// when the period has one drawn, ValueNone otherwise or when no timeline point is selected.
        /// </summary>
        internal static FSharpValueOption<ScheduleStructure.VisualStructure> updateNetworkAtSelection(Annotations.DatasetModel dataset)
        {
            if (dataset.timeline.selectedNode.IsNone)
            {
                return FSharpValueOption<ScheduleStructure.VisualStructure>.ValueNone;
            }

            TimelineNodePtr nodePtr = dataset.timeline.selectedNode.Item;
            FSharpValueOption<ScheduleStructure.VisualStructure> visual = structureAt(dataset, nodePtr).visualStructure;
            if (visual.IsSome)
            {
                DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs = checkOutAt(dataset, nodePtr);
                using (inputsOutputs.releaser)
                {
                    updateVertexColors(dataset.schedule, dataset.network, dataset.elementViews, visual.Item, inputsOutputs);
                    updateVertexLabels(dataset.schedule, dataset.network, visual.Item, inputsOutputs);
                }
            }

            return visual;
        }

        /// <summary>Writes each activity row's bar at a checked-out point: its actual start and finish, else
        /// the forward pass's remaining early start and finish. WBS rows get no bar (int.MaxValue).</summary>
        internal static void updateGanttBars(GanttRenderInputs gantt, DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs)
        {
            var activities = inputsOutputs.inputs.activities.rawArrayUnsafe;
            var forward = inputsOutputs.outputs.forwardPass;
            for (int row = 0; row < gantt.Rows.Length; row++)
            {
                int actId = gantt.Rows[row].activityId;
                bool isActivity = actId != int.MinValue;
                gantt.BarStarts[row] = !isActivity ? int.MaxValue : activities[actId].actualStart < int.MaxValue ? activities[actId].actualStart : forward.actRemEarlyStarts.rawArrayUnsafe[actId];
                gantt.BarFinishes[row] = !isActivity ? int.MaxValue : activities[actId].actualFinish < int.MaxValue ? activities[actId].actualFinish : forward.actRemEarlyFinishes.rawArrayUnsafe[actId];
            }
        }

        /// <summary>A copy of a WBS (sub)tree with one node's expansion set; the node and its ancestors are made
        /// anew and written to byId (node views by id), untouched subtrees are kept as they are.</summary>
        internal static WbsTrees.WbsNodeView setWbsNodeExpanded(WbsTrees.WbsNodeView node, int id, bool isExpanded, WbsTrees.WbsNodeView[] byId)
        {
            WbsTrees.WbsNodeView updated;
            if (node.id == id)
            {
                if (node.isExpanded == isExpanded)
                {
                    return node;
                }

                updated = new WbsTrees.WbsNodeView(node.id, node.code, isExpanded, node.viewModel, node.depth, node.children);
            }
            else
            {
                var children = new List<WbsTrees.WbsNodeView>();
                bool changed = false;
                foreach (WbsTrees.WbsNodeView child in node.children)
                {
                    WbsTrees.WbsNodeView updatedChild = setWbsNodeExpanded(child, id, isExpanded, byId);
                    changed |= !ReferenceEquals(updatedChild, child);
                    children.Add(updatedChild);
                }

                if (!changed)
                {
                    return node;
                }

                updated = new WbsTrees.WbsNodeView(node.id, node.code, node.isExpanded, node.viewModel, node.depth, ListModule.OfSeq(children));
            }

            if (node.id >= 0 && node.id < byId.Length && ReferenceEquals(byId[node.id], node))
            {
                byId[node.id] = updated;
            }

            return updated;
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
                if (scheme.Equals(dataset.partitioned.timeline.partitionScheme)) return new Tuple<Model, Cmd>(model, Cmd.Empty);
                var repartitioned = DelayCalculation.partitionDataset(dataset.partitioned.simulatedDataset, scheme);
                TimelineModule.sortRevisions(model.timelineListBox, dataset.timeline.revisionSortKeys, repartitioned.timeline);
                FSharpValueOption<TimelineNodePtr> selected = getCorrespondingNodeInNewTimeline(dataset, repartitioned);
                var updated = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, repartitioned,
                    new Annotations.TimelineState(selected, dataset.timeline.renderedInstant, dataset.timeline.renderedTargetFinish, dataset.timeline.revisionSortKeys, dataset.timeline.selectedNodeDetails),
                    dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find);
                return new Tuple<Model, Cmd>(
                    new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated),
                        model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown,
                        model.cancellationSessionManager, model.calculationProgressVM),
                    selected.IsSome ? Elmish.Cmd.OfFunc.result(Msg.NewSelectTimelineNode(ValueOption.Map(NodePtrToSelection.Instance, selected))) : Cmd.Empty);
            }
        }

        internal sealed partial class PreviousTimelineNodeRows
        {
            /// <summary>The row before the pointer's row, and that row (getTwoPrevNodes).</summary>
            public override TimelineNode[] Invoke(TimelineNodePtr nodePtr) => adjacentRows(dataset, nodePtr, -1);
        }

        internal sealed partial class NextTimelineNodeRows
        {
            /// <summary>The pointer's row, and the row after it (getTwoNextNodes).</summary>
            public override TimelineNode[] Invoke(TimelineNodePtr nodePtr) => adjacentRows(dataset, nodePtr, 1);
        }
    }
}
