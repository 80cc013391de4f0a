/*
 * Holds the pure helpers behind the delay-analysis screen: a one-at-a-time cancellation session,
 * structural equality for Model, vertex colouring and labelling of the network drawing, and
 * mapping a selected timeline position onto a recalculated timeline. updateVertexColors and
 * updateVertexLabels both walk rendering.VertexData and the tree-node array in step by index. Each
 * chooses behaviour from a tag in NetworkViewState and writes one colour-set id or label per
 * vertex. getCorrespondingNodeInNewTimeline dispatches on the kind of the old selected node and
 * falls back through revisionGroupNodeForBatch, revisedEventNodeForBatch and pickProgressNodeAtInstant, so a selection always resolves to
 * some node. partitionDatasetOnThreadPool runs a calculation on the thread pool.
 */
using System;
using System.Collections.Generic;
using Controls;
using static Da.DatasetManagement;
using Newtonsoft.Json;
using WbsTrees;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Windows.Controls.Primitives;
using UtilFs.Collections;
using Color = Da.Shared.Color;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Threading;
using System.Threading.Tasks;
using Da.Shared;
using Trees;
using static Types;
using Annotations;
using ScheduleStructure;
using static Da.DelayCalculation;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Ends the current session, so a new one can be started. It throws if no session is
        /// active, so a second call without a startSession in between fails instead of passing silently.
        /// </summary>
        internal static void endSession(CancellationSessionManager manager, Unit unitVar0)
        {
            if (manager.cts == null)
            {
                throw new InvalidOperationException("cannot end a nonexistent session");
            }

            // The source is disposed before the field is cleared, so the manager never holds a
            // disposed source.
            manager.cts.Dispose();
            // With the field null again, startSession may open a new session and tryCancelSession becomes a no-op.
            manager.cts = null;
        }

        /// <summary>
        /// Opens a session and hands out its token together with an object built from this manager.
        /// Only one session may exist at a time: a call while cts is set throws, so the caller must
        /// close the previous session with endSession first.
        /// </summary>
        internal static CancellationSession startSession(
            CancellationSessionManager manager,
            Unit unitVar0)
        {
            if (manager.cts != null)
            {
                throw new InvalidOperationException("a session is still in progress");
            }

            // A fresh source is made for every session, so a cancellation from an earlier session
            // cannot affect the new token.
            manager.cts = new CancellationTokenSource();
            return new CancellationSession(
                manager.cts.Token,
                new Program.EndCancellationSession(manager));
        }

        /// <summary>
        /// Requests cancellation of the active session, if there is one; with no session it does
        /// nothing. It neither disposes nor clears cts, so the session must still be ended with endSession
        /// before another can start.
        /// </summary>
        internal static void tryCancelSession(CancellationSessionManager manager, Unit unitVar0)
        {
            if (manager.cts != null)
            {
                manager.cts.Cancel();
            }
        }

        /// <summary>
        /// Structural equality of two Model values under the given comparer. It compares
        /// timelineListBox through calculationProgressVM in order and stops at the first difference.
        /// isNetworkScreenEnabled and isShuttingDown use ==, screen and openProjectModel use their own
        /// comparer-aware Equals, and the remaining fields use F# generic equality with comp.
        /// </summary>
        internal static bool modelEquals(Model model, Model other, System.Collections.IEqualityComparer comp, Unit unitVar)
        {
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<
                SuperListBoxController>(comp, model.timelineListBox, other.timelineListBox)
                   && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<
                       SuperListBoxController>(comp, model.reportTableOfContentsListBox, other.reportTableOfContentsListBox)
                   && model.screen.Equals(other.screen, comp)
                   && model.isNetworkScreenEnabled == other.isNetworkScreenEnabled
                   && model.openProjectModel.Equals(other.openProjectModel, comp)
                   && model.isShuttingDown == other.isShuttingDown
                   && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<
                       CancellationSessionManager>(comp, model.cancellationSessionManager, other.cancellationSessionManager)
                   && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<
                       CalculationProgressVM>(comp, model.calculationProgressVM, other.calculationProgressVM);
        }

        /// <summary>
        /// Colours every drawn vertex from one per-activity colour function. Vertex i and tree node
        /// i describe the same element. The function's colour is also written to the matching
        /// activity views, so other panels show the same colour as the network. Registered colours
        /// are cleared first, so the colour-set ids from this pass start fresh and do not pile up
        /// across redraws. Precondition: treeNodesLookup has at least VertexData.Length entries.
        /// </summary>
        internal static void colorVertices(
            NetworkRenderInputs rendering,
            TypedIndexArray<TreeNode> treeNodesLookup,
            GlobalActivityViews activityViews,
            FSharpFunc<int, Color> colorSetIdLookup)
        {
            // This must run before any RegisterColor call below, or ids from an earlier pass would
            // stay in the table.
            rendering.ClearRegisteredColors();
            var vertexData = rendering.VertexData;
            for (var i = 0; i < vertexData.Length; ++i)
            {
                var vertex = vertexData[i];
                var node = treeNodesLookup.rawArrayUnsafe[i];
                int colorSetId;
                switch (node.type.Tag)
                {
                    case 0:
                        // A single activity gets exactly the colour the function gives for its id.
                        var activityId = ((NodeType.Activity)node.type).item;
                        var color = colorSetIdLookup.Invoke(activityId);
                        activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(activityId)).Color = color;
                        colorSetId = rendering.RegisterColor(color);
                        break;

                    case 1:
                        var chain = ((NodeType.SimpleChain)node.type).item;
                        // Every activity folded into the chain gets its own colour in the activity
                        // views, even though the vertex shows only a combined colour set.
                        for (var j = 0; j < chain.Length; ++j)
                        {
                            var link = chain[j];
                            activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(link.activityId)).Color =
                                colorSetIdLookup.Invoke(link.activityId);
                        }

                        // The vertex colour depends only on the first and last links and possibly
                        // one colour from the links after the first. A chain is assumed non-empty:
                        // with zero links chain[0] throws.
                        var firstColor = colorSetIdLookup.Invoke(chain[0].activityId);
                        var lastColor = colorSetIdLookup.Invoke(chain[chain.Length - 1].activityId);

                        // F# structural equality decides whether the ends differ. For example,
                        // colours A then B give a two-colour set (A, B).
                        if (!firstColor.Equals(lastColor, LanguagePrimitives.GenericEqualityComparer))
                        {
                            colorSetId = rendering.RegisterColorSet(firstColor, lastColor);
                        }
                        else if (SeqModule.TryFind(
                                     new Program.ColorDiffers(firstColor),
                                     SeqModule.Map(
                                         new Program.ChainLinkColor(colorSetIdLookup),
                                         SeqModule.Skip<ChainLink>(
                                             1,
                                             chain))) is
                                 FSharpOption<Color> middleColorOption)
                        {
                            var middleColor = middleColorOption.Value;
                            colorSetId = rendering.RegisterColorSet(firstColor, middleColor, lastColor);
                        }
                        else
                        {
                            colorSetId = rendering.RegisterColor(firstColor);
                        }

                        break;

                    case 3: // project finish
                        // The project finish vertex is always grey, whatever colour mode is
                        // chosen.
                        colorSetId = rendering.RegisterColor(Helpers.Colors.gray);
                        break;

                    default: // project start
                        // Any tag other than 0, 1 or 3, including 2, lands here and gets the same
                        // grey as project finish.
                        colorSetId = rendering.RegisterColor(Helpers.Colors.gray);
                        break;
                }

                vertex.colorSetId = colorSetId;
            }
        }

        /// <summary>
        /// Picks the colour function from the tag of networkState.colorsMode and hands it to colorVertices. Tag 1
        /// builds it from activity WBS nodes and the WBS node view, 2 from activities, calendar
        /// versions and the calendar view, and 3 from activity constraints. Tags 4 and 5 build it
        /// from the schedule's base date, the time colourer, activities and the forward-pass remaining
        /// early starts or finishes. Any other tag uses the fixed function GrayColor. Every branch
        /// returns right after colouring, so exactly one mode is applied per call.
        /// </summary>
        public static void updateVertexColors<TCalendar>(
            UnifiedSchedule<TCalendar> unifiedSchedule,
            NetworkViewState networkState,
            ScheduleElementViews views,
            VisualStructure visualStructure,
            CachedScheduleInputsAndOutputs inputsOutputs)
        {
            // The schedule's base date is read here for every mode, but only the timing modes, tags 4
            // and 5, pass it on.
            DateTime baseDate = unifiedSchedule.baseDate;
            var rendering = visualStructure.renderInputs;
            var treeNodesLookup = visualStructure.tree.nodes;
            var activityViews = views.activityViews;

            switch (networkState.colorsMode.Tag)
            {
                case 1:
                    var inputActivityWbsNodes = inputsOutputs.inputs.activityWbsNodes;
                    var wbsNodeView = views.wbsNodeViews;
                    Program.colorVertices(
                        rendering,
                        treeNodesLookup,
                        activityViews,
                        new Program.WbsNodeColor(
                            inputActivityWbsNodes,
                            wbsNodeView));
                    return;

                case 2:
                    var inputActivities = inputsOutputs.inputs.activities;
                    var inputCalendarVersions = inputsOutputs.inputs.calendarVersions;
                    var calendarView = views.calendarViews;
                    Program.colorVertices(
                        rendering,
                        treeNodesLookup,
                        activityViews,
                        new Program.CalendarColor(inputActivities, inputCalendarVersions, calendarView));
                    return;

                case 3:
                    var activityConstraints = inputsOutputs.inputs.activityConstraints;
                    Program.colorVertices(
                        rendering,
                        treeNodesLookup,
                        activityViews,
                        new Program.ConstraintColor(activityConstraints));
                    return;

                case 4:
                    var timeColorer = views.timeColorer;
                    // The timing modes read forward-pass outputs from the cache, not only inputs,
                    // so the cache must already hold calculated outputs.
                    var forwardActStarts = inputsOutputs.outputs.forwardPass.actRemEarlyStarts;
                    var inputActs = inputsOutputs.inputs.activities;
                    Program.colorVertices(
                        rendering,
                        treeNodesLookup,
                        activityViews,
                        new Program.ActualStartColor(baseDate, timeColorer, forwardActStarts, inputActs));
                    return;

                case 5:
                    var timeColorer2 = views.timeColorer;
                    var forwardActFins = inputsOutputs.outputs.forwardPass.actRemEarlyFinishes;
                    var inputActs2 = inputsOutputs.inputs.activities;
                    Program.colorVertices(
                        rendering,
                        treeNodesLookup,
                        activityViews,
                        new Program.ActualFinishColor(baseDate, timeColorer2, forwardActFins, inputActs2));
                    return;

                default:
                    Program.colorVertices(
                        rendering,
                        treeNodesLookup,
                        activityViews,
                        Program.GrayColor.Instance);
                    return;
            }
        }

        /// <summary>
        /// Sets the label of every vertex from the label mode in networkState.labelsMode. Tag 1 gives
        /// short ids and tag 2 gives id-and-name text; any other tag clears labels. Like colorVertices, it
        /// pairs vertex i with tree node i. Chain labels are memoised in two dictionaries held in
        /// the network state, one per mode, so repeated redraws reuse text instead of formatting it
        /// again.
        /// </summary>
        public static void updateVertexLabels<TCalendar>(
            UnifiedSchedule<TCalendar> unifiedSchedule,
            NetworkViewState networkState,
            VisualStructure visualStructure,
            CachedScheduleInputsAndOutputs inputsOutputs)
        {
            var rendering = visualStructure.renderInputs;
            var treeNodesLookup = visualStructure.tree.nodes;
            var vertexData = rendering.VertexData;
            var networkLabelsMode = networkState.labelsMode;
            var names = unifiedSchedule.names;
            var activityIds = names.activityCodes;
            var activityNames = names.activityNames;
            var inputActivityNames = inputsOutputs.inputs.activityNames;
            var idLabelCache = networkState.chainIdLabels;
            var idAndNameLabelCache = networkState.chainIdAndNameLabels;

            for (var i = 0; i < vertexData.Length; ++i)
            {
                var vertex = vertexData[i];
                var node = treeNodesLookup.rawArrayUnsafe[i];

                string label;
                switch (node.type.Tag)
                {
                    case 0: // condensable task

                        var activityId = ((NodeType.Activity)node.type).item;
                        // For a single activity mode 1 gives the activity id and mode 2 "id: name"
                        // (the name at the checked-out point); other modes leave the label empty.
                        switch (networkLabelsMode.Tag)
                        {
                            case 1:
                                label = activityIds.rawArrayUnsafe[activityId];
                                break;

                            case 2:
                                label = activityIds.rawArrayUnsafe[activityId] + ": " + activityNames.rawArrayUnsafe[inputActivityNames.rawArrayUnsafe[activityId]];
                                break;

                            default:
                                label = "";
                                break;
                        }

                        break;

                    case 1: // condensable chain
                            // get first and last activity ids

                        var chain = ((NodeType.SimpleChain)node.type).item;
                        // A chain with no links throws here.
                        var firstActId = chain[0].activityId;
                        var lastActId = chain[chain.Length - 1].activityId;
                        switch (networkLabelsMode.Tag)
                        {
                            case 1:
                                // Mode 1 chain labels are cached by first activity, chain length
                                // and last activity (the length is in the label); a cached label is
                                // reused as is.
                                var cachedIdLabel = UtilFs.General
                                    .tryGetDictionaryValue<(int, int, int), string>(
                                    idLabelCache,
                                    (firstActId, chain.Length, lastActId));
                                if (cachedIdLabel.IsSome)
                                {
                                    label = cachedIdLabel.Item;
                                    break;
                                }

                                // A two-link chain reads as "first and last". Longer chains show
                                // the count of hidden links: a 5-link chain from A100 to A104
                                // gives " ... 3 ... " in the middle, so the label is "A100 ... 3
                                // ... A104".
                                var idMiddle = chain.Length == 2
                                    ? " and "
                                    : PrintfModule.PrintFormatToStringThen<string>(
                                        new PrintfFormat<string, Unit, string, string, int>(
                                            @" ... %P() ... ",
                                            new object[] { chain.Length - 2 },
                                            null));
                                var idLabel = PrintfModule.PrintFormatToStringThen<string>(
                                    new PrintfFormat<string, Unit, string, string, Tuple<string, string, string>>(
                                        "%P()%P()%P()",
                                        new object[]
                                        {
                                            activityIds.rawArrayUnsafe[firstActId],
                                            idMiddle,
                                            activityIds.rawArrayUnsafe[lastActId],
                                        },
                                        null));
                                // The new label is stored under the key that was looked up (first,
                                // length, last), so the next redraw takes the cache-hit path.
                                idLabelCache[
                                        new ValueTuple<int, int, int>(firstActId, chain.Length, lastActId)]
                                    =
                                    idLabel;

                                label = idLabel;
                                break;

                            case 2:
                                // Activity ids are first mapped to name ids, and the name ids then
                                // index the schedule's name table.
                                var firstNameId = inputActivityNames.rawArrayUnsafe[firstActId];
                                var lastNameId = inputActivityNames.rawArrayUnsafe[lastActId];
                                // Mode 2 labels are cached by both end activities with their name
                                // ids and the chain length, since the label shows ids and names.
                                var cachedIdAndNameLabel = UtilFs.General
                                    .tryGetDictionaryValue<(int, int, int, int, int), string>(
                                    idAndNameLabelCache,
                                    (firstActId, firstNameId, chain.Length, lastActId, lastNameId));
                                if (cachedIdAndNameLabel.IsSome)
                                {
                                    label = cachedIdAndNameLabel.Item;
                                    break;
                                }

                                // The middle part follows the same rule as in mode 1: " and " for
                                // two links, otherwise the hidden-link count, which is Length - 2.
                                string idAndNameMiddle;
                                if (chain.Length == 2)
                                {
                                    idAndNameMiddle = " and ";
                                }
                                else
                                {
                                    idAndNameMiddle = PrintfModule.PrintFormatToStringThen(
                                        new PrintfFormat<string, Unit, string, string, int>(@" ... %P() ... ",
                                            new object[] { chain.Length - 2 },
                                            null));
                                }

                                // The result has the form "id: name" for the first link, then the
                                // middle part, then "id: name" for the last, e.g. "X1: Name one
                                // ... 2 ... X4: Name four" for a 4-link chain.
                                var idAndNameLabel = PrintfModule.PrintFormatToStringThen(
                                    new PrintfFormat<string, Unit, string, string, Tuple<string, string, string,
                                        string, string>>(
                                        "%P(): %P()%P()%P(): %P()",
                                        new object[]
                                        {
                                            activityIds.rawArrayUnsafe[firstActId],
                                            activityNames.rawArrayUnsafe[firstNameId],
                                            idAndNameMiddle,
                                            activityIds.rawArrayUnsafe[lastActId],
                                            activityNames.rawArrayUnsafe[lastNameId],
                                        },
                                        null));

                                idAndNameLabelCache[
                                        new ValueTuple<int, int, int, int, int>(
                                            firstActId,
                                            firstNameId,
                                            chain.Length,
                                            lastActId,
                                            lastNameId)] =
                                    idAndNameLabel;

                                label = idAndNameLabel;
                                break;

                            default:
                                label = "";
                                break;
                        }

                        break;

                    case 3: // project finish
                        switch (networkLabelsMode.Tag)
                        {
                            case 1:
                                // The project start and finish vertices get fixed text in modes 1
                                // and 2 and no text otherwise.
                                label = "FIN";
                                break;

                            case 2:
                                label = "FIN: [Project Finish]";
                                break;

                            default:
                                label = "";
                                break;
                        }

                        break;

                    default: // project start
                        switch (networkLabelsMode.Tag)
                        {
                            case 1:
                                label = "STA";
                                break;

                            case 2:
                                label = "STA: [Project Start]";
                                break;

                            default:
                                label = "";
                                break;
                        }

                        break;
                }

                vertex.label = label;
            }
        }

        /// <summary>
        /// Picks one progress-interval node for an instant from those that intersect it. With three
        /// hits it takes the middle one. With two, it takes the first when that one has zero length
        /// and the second otherwise, so an instant on a boundary resolves to the following interval
        /// unless the earlier interval is empty. Any other count takes the first. An empty result
        /// would throw on nodes[0].
        /// </summary>
        internal static TimelineNode pickProgressNodeAtInstant(
            Timeline timeline,
            int instant)
        {
            var nodes = TimelineModule.getProgressIntervalNodesIntersectingInstant(
                instant,
                timeline);
            switch (nodes.Length)
            {
                case 3:
                    return nodes[1];
                case 2:
                    if (
                        TimelineModule.getLength(
                            nodes[0]) ==
                        0)
                    {
                        return nodes[0];
                    }

                    return nodes[1];
                default:
                    return nodes[0];
            }
        }

        /// <summary>
        /// Finds the node in the new timeline that a schedule revision maps to. It tries in order:
        /// the revised-event node with this period and synthetic batch id, then the first
        /// revised-event node at dataDate, then the progress node at dataDate. It always returns
        /// ValueSome, and the pointer always carries dataDate as its instant.
        /// </summary>
        internal static FSharpValueOption<TimelineNodePtr> revisedEventNodeForBatch(
            PartitionedDataset nextPartitionedDataset,
            int periodId,
            int dataDate,
            int batchId)
        {
            var batchEventNode =
                TimelineModule.getScheduleRevisedEventNodeWithSyntheticBatchId(
                    periodId,
                    batchId,
                    nextPartitionedDataset.timeline);
            TimelineNode timelineNode;
            FSharpValueOption<TimelineNodePtr> nodePtr;
            // ValueSome means the batch-id lookup found a node.
            if (batchEventNode.IsSome)
            {
                timelineNode =
                    batchEventNode
                        .Item;
                nodePtr =
                    FSharpValueOption<TimelineNodePtr>.NewValueSome(
                        new TimelineNodePtr(
                            nextPartitionedDataset.timeline,
                            timelineNode.id,
                            dataDate));
            }
            else
            {
                var firstEventAtDataDate =
                    TimelineModule.getFirstScheduleRevisedEventNodeAtInstant(
                        dataDate,
                        nextPartitionedDataset.timeline);
                if (firstEventAtDataDate.IsSome)
                {
                    timelineNode =
                        firstEventAtDataDate
                            .Item;
                    nodePtr =
                        FSharpValueOption<TimelineNodePtr>.NewValueSome(
                            new TimelineNodePtr(
                                nextPartitionedDataset.timeline,
                                timelineNode.id,
                                dataDate));
                }
                else
                {
                    // The last fallback never yields none, but it throws if no progress interval
                    // covers dataDate.
                    timelineNode =
                        Program.pickProgressNodeAtInstant(
                            nextPartitionedDataset.timeline,
                            dataDate);
                    nodePtr =
                        FSharpValueOption<TimelineNodePtr>.NewValueSome(
                            new TimelineNodePtr(
                                nextPartitionedDataset.timeline,
                                timelineNode.id,
                                dataDate));
                }
            }

            return nodePtr;
        }

        /// <summary>
        /// Like revisedEventNodeForBatch, but it first takes the batch-id node only through a bind built from
        /// revisionKind and a map built from the new dataset and dataDate. If that chain gives
        /// none, revisedEventNodeForBatch runs the full fallback sequence for the same period, date and batch, this time
        /// without the revisionKind condition.
        /// </summary>
        internal static FSharpValueOption<TimelineNodePtr> revisionGroupNodeForBatch(
            PartitionedDataset nextPartitionedDataset,
            int periodId,
            int dataDate,
            int batchId,
            SyntheticEventKind revisionKind)
        {
            var groupNodePtr = ValueOption.Map(
                new Program.NodePtrAtDataDate(nextPartitionedDataset, dataDate),
                ValueOption.Bind(
                    new Program.RevisionGroupFinder(revisionKind),
                    TimelineModule.getScheduleRevisedEventNodeWithSyntheticBatchId(
                        periodId,
                        batchId,
                        nextPartitionedDataset.timeline)));
            return groupNodePtr.IsSome
                ? groupNodePtr
                : Program.revisedEventNodeForBatch(nextPartitionedDataset, periodId, dataDate, batchId);
        }

        /// <summary>
        /// Maps the previously selected node onto the new timeline by the kind of node it was
        /// (node.nodeType.Tag). Precondition: prevSelection is ValueSome, because Item is read without a
        /// check. The old node's period id indexes the new timeline's per-period arrays, so both
        /// timelines are assumed to share period numbering. Every branch keeps the old pointer's
        /// instant, so the selected time stays fixed while the node may change.
        /// </summary>
        internal static FSharpValueOption<TimelineNodePtr> correspondingNodeByKind(
            DatasetModel prevDatasetModel,
            PartitionedDataset nextPartitionedDataset,
            FSharpValueOption<TimelineNodePtr> prevSelection,
            Unit unitVar)
        {
            var prevSelectedNodePtr = prevSelection.Item;
            var node = prevSelectedNodePtr.Node;
            var periodId = TimelineModule.getPeriodId(node);
            switch (node.nodeType.Tag)
            {
                case 0:
                    // A period-level node maps to the root of the same period in the new timeline.
                    return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(
                        nextPartitionedDataset.timeline,
                        nextPartitionedDataset.timeline.periodRoots.rawArrayUnsafe[periodId].id,
                        prevSelectedNodePtr.instant));
                case 1:
                {
                    var timelineInstant = (TimelineNodeType.TimelineInstant)node.nodeType;
                    var instantProps = timelineInstant.item;
                    var isMatchingInstant =
                        new Program.IsMatchingTimelineInstant(
                            instantProps);
                    // An instant node is looked up among the new period's instantNodes with a
                    // predicate built from the old item. If that fails, the progress node at the
                    // same instant is used.
                    var matchingInstantNode =
                        UtilFs.Collections.Array.tryFindv(
                            isMatchingInstant,
                            nextPartitionedDataset.timeline.timelineEventNodesByPeriod
                                .rawArrayUnsafe[
                                periodId]
                                .instantNodes);
                    return matchingInstantNode.IsNone
                        ? FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(
                            nextPartitionedDataset.timeline,
                            Program.pickProgressNodeAtInstant(
                                nextPartitionedDataset.timeline,
                                prevSelectedNodePtr.instant)
                                .id,
                            prevSelectedNodePtr.instant))
                        : FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(
                            nextPartitionedDataset.timeline,
                            matchingInstantNode.Value.id,
                            prevSelectedNodePtr.instant));
                }
                case 2:
                {
                    var progressInterval = (TimelineNodeType.ProgressInterval)node.nodeType;
                    var intervalProps = progressInterval.item;
                    // A progress interval is matched through its partition value against the new
                    // period's progressIntervalNodes, with the same progress-node fallback.
                    var matchingIntervalNode =
                        UtilFs.Collections.Array.tryFindv(
                            new Program.IsMatchingPartitionNode(
                                intervalProps.partition),
                            nextPartitionedDataset.timeline.timelineEventNodesByPeriod
                                .rawArrayUnsafe[
                                periodId]
                                .progressIntervalNodes);
                    return matchingIntervalNode.IsNone
                        ? FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(
                            nextPartitionedDataset.timeline,
                            Program.pickProgressNodeAtInstant(
                                nextPartitionedDataset.timeline,
                                prevSelectedNodePtr.instant)
                                .id,
                            prevSelectedNodePtr.instant))
                        : FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(
                            nextPartitionedDataset.timeline,
                            matchingIntervalNode.Value.id,
                            prevSelectedNodePtr.instant));
                }
                case 3:
                {
                    var revisedEvent = (TimelineNodeType.ScheduleRevisedEvent)node.nodeType;
                    var revisedEventProps = revisedEvent.item;
                    // A schedule-revised event carries its batch id in batchId, which drives the revisedEventNodeForBatch
                    // search order.
                    return Program.revisedEventNodeForBatch(
                        nextPartitionedDataset,
                        periodId,
                        prevSelectedNodePtr.instant,
                        revisedEventProps.batchId);
                }
                case 4:
                {
                    var engineEvent = (TimelineNodeType.EngineEvent)node.nodeType;
                    var engineEventProps = engineEvent.item;
                    // The engine event's simulation event is read from the previous dataset
                    // through its firstEventIdx index. It is then matched against the new dataset's events
                    // for the same period.
                    var simulationEvent =
                        prevDatasetModel.partitioned.simulatedDataset.diffSims.rawArrayUnsafe[periodId].events.rawArrayUnsafe[
                                engineEventProps.partition.firstEventIdx]
                            .detail;
                    switch (simulationEvent.Tag)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            // Engine-event nodes are taken to carry only simulation-event kinds
                            // with tag 5 and above, so tags 0 to 4 throw.
                            throw new Exception("impossible");

                        default:
                            return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(
                                nextPartitionedDataset.timeline,
                                Microsoft.FSharp.Collections.ArrayModule.Find(
                                        new Program.IsMatchingEngineEvent(simulationEvent,
                                            nextPartitionedDataset.simulatedDataset.diffSims.rawArrayUnsafe[periodId]
                                                .events),
                                        nextPartitionedDataset.timeline.timelineEventNodesByPeriod
                                            .rawArrayUnsafe[periodId]
                                            .engineEventNodes)
                                    .id,
                                prevSelectedNodePtr.instant));
                    }
                }
                case 5:
                {
                    var revisionGroup = (TimelineNodeType.ScheduleRevisionGroup)node.nodeType;
                    var revisionGroupProps = revisionGroup.item;
                    return Program.revisionGroupNodeForBatch(
                        nextPartitionedDataset,
                        periodId,
                        prevSelectedNodePtr.instant,
                        TimelineModule.tryGetBatchId(node)
                            .Value,
                        revisionGroupProps.kind);
                }
                default:
                {
                    var revision = (TimelineNodeType.ScheduleRevision)node.nodeType;
                    var revisionProps = revision.item;
                    // A single revision is first matched by kind and target inside the new period
                    // root. Only when that fails are its batch id and kind used for the revisionGroupNodeForBatch
                    // search.
                    var sameRevisionNodePtr = ValueOption.Map(
                        new Program.NodePtrKeepingDate(nextPartitionedDataset, prevSelectedNodePtr),
                        TimelineModule.getScheduleRevisionNodeWithKindAndTarget(revisionProps.revision,
                            nextPartitionedDataset.timeline.periodRoots.rawArrayUnsafe[periodId]));
                    // The batch id and kind are read only on the fallback path.
                    return sameRevisionNodePtr.IsSome
                        ? sameRevisionNodePtr
                        : Program.revisionGroupNodeForBatch(
                            nextPartitionedDataset,
                            periodId,
                            prevSelectedNodePtr.instant,
                            TimelineModule.tryGetBatchId(node).Value,
                            AnnotatedSyntheticEventModule.getKind(revisionProps.revision));
                }
            }
        }

        /// <summary>
        /// Returns ValueNone when nothing was selected in the previous model; otherwise correspondingNodeByKind
        /// resolves the selection against the new dataset. The null argument stands for the F# unit
        /// value.
        /// </summary>
        public static FSharpValueOption<TimelineNodePtr> getCorrespondingNodeInNewTimeline(
            DatasetModel prevDatasetModel,
            PartitionedDataset nextPartitionedDataset)
        {
            return prevDatasetModel.timeline.selectedNode.IsSome
                ? Program.correspondingNodeByKind(
                    prevDatasetModel,
                    nextPartitionedDataset,
                    prevDatasetModel.timeline.selectedNode,
                    null)
                : FSharpValueOption<TimelineNodePtr>.ValueNone;
        }

        /// <summary>
        /// Chooses the timeline node to show for an instant, which is later passed through
        /// bubbleUpCollapsed. It keeps the current selection when that node contains the instant
        /// (exclusive bounds), so moving within one node does not jump elsewhere. Otherwise, an
        /// instant equal to the first entry's dataDate selects the first node of period 0's allNodes array.
        /// Failing that, it takes the last revised-event node at the instant, then the progress
        /// node.
        /// </summary>
        public static TimelineNode getNodeFromCurrentInstant(
            DatasetModel datasetModel,
            int instant)
        {
            var selectedNodePtr = datasetModel.timeline.selectedNode;
            FSharpValueOption<TimelineNode> keptNode;
            if (selectedNodePtr.IsSome
                && TimelineModule.containsInstantExclusive(
                    instant,
                    selectedNodePtr
                        .Item
                        .Node))
            {
                keptNode =
                    FSharpValueOption<TimelineNode>.NewValueSome(
                        selectedNodePtr
                            .Item
                            .Node);
            }
            else
            {
                keptNode = FSharpValueOption<TimelineNode>.ValueNone;
            }

            var unifiedTimeline = datasetModel.partitioned.timeline;
            TimelineNode timelineNode;
            if (keptNode.IsSome)
            {
                timelineNode = keptNode.Item;
            }
            else if (instant ==
                     datasetModel.partitioned.loadedDataset.snapshots.rawArrayUnsafe[0].dataDate)
            {
                timelineNode = unifiedTimeline.timelineEventNodesByPeriod.rawArrayUnsafe[0]
                    .allNodes.rawArrayUnsafe[0];
            }
            else
            {
                var lastRevisedEventNode =
                    TimelineModule.getLastScheduleRevisedEventNodeAtInstant(
                        instant,
                        unifiedTimeline);
                if (lastRevisedEventNode.IsSome)
                {
                    timelineNode = lastRevisedEventNode.Item;
                }
                else
                {
                    timelineNode = Program.pickProgressNodeAtInstant(unifiedTimeline, instant);
                }
            }

            // The chosen node is lifted by bubbleUpCollapsed against the same unified timeline it
            // came from.
            return TimelineModule.bubbleUpCollapsed(unifiedTimeline, timelineNode);
        }

        public static AnnotationPage emptyPage =>
            AnnotationPage.empty;

        /// <summary>
        /// Helper for Elmish update steps that need a loaded dataset. When model.dataset holds one, f
        /// produces the new model and command list. When there is none, the model is returned
        /// unchanged with no commands, so messages that arrive before loading have no effect.
        /// </summary>
        public static Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<a, Unit>, Unit>>>
            ifDatasetExists<
                a>(
                FSharpFunc<DatasetModel,
                    Tuple<Model,
                        FSharpList<FSharpFunc<FSharpFunc<a, Unit>, Unit>>>> f, Model model)
        {
            return model.dataset.IsSome
                ? f.Invoke(model.dataset.Item)
                : new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<a, Unit>, Unit>>>(
                    model,
                    FSharpList<FSharpFunc<FSharpFunc<a, Unit>, Unit>>.Empty);
        }

        /// <summary>
        /// Runs the calculation closure on the thread pool via Task.Run, so the caller's thread is
        /// not blocked. Because Progress&lt;T&gt; posts reports to the synchronization context
        /// captured when it was created, progress made on the UI thread is delivered back there.
        /// </summary>
        internal static Task<Cancellable<PartitionedDataset>> partitionDatasetOnThreadPool(ApplicationContext appCtx,
            Model model,
            LoadedDataset loadedDataset,
            Guid datasetId, ScheduleInputsOutputsCache inputsOutputsCache,
            Progress<CalculationProgress> progress,
            Unit unitVar0)
        {
            return Task.Run(new Func<Cancellable<PartitionedDataset>>(
                new Program.DatasetPartitioning(appCtx, model, loadedDataset, datasetId, inputsOutputsCache,
                    progress)
                    .Invoke));
        }
    }
}
