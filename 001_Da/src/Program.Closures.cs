/*
 * Supplies function objects for the F# update and view code: parsers for saved pane layouts and
 * Gantt columns, per-activity colour lookups, a structure-change applier, timeline node matchers
 * and pointer builders, and the steps that partition a loaded dataset and turn the outcome into
 * messages. Each class captures what it needs in public fields at construction and does its work
 * in Invoke. The colour lookups take an activity index and read parallel TypedIndexArrays through
 * rawArrayUnsafe, so the index must be valid for every array they touch. Partitioning runs as
 * StartDatasetPartitioning producing an async Cancellable result, which DatasetPartitionedMsg maps
 * to either an initialized or a cancel message.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Da.Shared;
using Trees;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Parses a saved screen pane state string and passes on whatever optional value
        /// Serialization.ScreenPaneState.deserialize yields. Classes A, B, C and D do identical
        /// work, each through its own shared Instance.
        /// </summary>
        internal sealed class DeserializeScreenPaneStateA : FSharpFunc<string, FSharpValueOption<ScreenPaneState>>
        {
            internal DeserializeScreenPaneStateA()
            {
            }

            public override FSharpValueOption<ScreenPaneState> Invoke(string text)
            {
                return Serialization.ScreenPaneState.deserialize(text);
            }

            /// <summary>
            /// The class holds no state, so one static instance serves every caller.
            /// </summary>
            internal static readonly DeserializeScreenPaneStateA Instance = new DeserializeScreenPaneStateA();
        }

        internal sealed class DeserializeScreenPaneStateB : FSharpFunc<string, FSharpValueOption<ScreenPaneState>>
        {
            internal DeserializeScreenPaneStateB()
            {
            }

            public override FSharpValueOption<ScreenPaneState> Invoke(string text)
            {
                return Serialization.ScreenPaneState.deserialize(text);
            }

            internal static readonly DeserializeScreenPaneStateB Instance = new DeserializeScreenPaneStateB();
        }

        internal sealed class DeserializeScreenPaneStateC : FSharpFunc<string, FSharpValueOption<ScreenPaneState>>
        {
            internal DeserializeScreenPaneStateC()
            {
            }

            public override FSharpValueOption<ScreenPaneState> Invoke(string text)
            {
                return Serialization.ScreenPaneState.deserialize(text);
            }

            internal static readonly DeserializeScreenPaneStateC Instance = new DeserializeScreenPaneStateC();
        }

        internal sealed class DeserializeScreenPaneStateD : FSharpFunc<string, FSharpValueOption<ScreenPaneState>>
        {
            internal DeserializeScreenPaneStateD()
            {
            }

            public override FSharpValueOption<ScreenPaneState> Invoke(string text)
            {
                return Serialization.ScreenPaneState.deserialize(text);
            }

            internal static readonly DeserializeScreenPaneStateD Instance = new DeserializeScreenPaneStateD();
        }

        /// <summary>
        /// Parses a saved Gantt column layout and returns the optional column array from
        /// Serialization.GanttColumns.deserialize unchanged.
        /// </summary>
        internal sealed class DeserializeGanttColumns : FSharpFunc<string, FSharpValueOption<GanttColumn[]>>
        {
            internal DeserializeGanttColumns()
            {
            }

            public override FSharpValueOption<GanttColumn[]> Invoke(string text)
            {
                return Serialization.GanttColumns.deserialize(text);
            }

            internal static readonly DeserializeGanttColumns Instance = new DeserializeGanttColumns();
        }

        /// <summary>
        /// Predicate that is true for any colour unequal to firstColor under F# generic structural
        /// equality. For example, with firstColor red and input colours red, red and blue, only
        /// blue yields true.
        /// </summary>
        internal sealed class ColorDiffers : FSharpFunc<Color, bool>
        {
            public Color firstColor;

            internal ColorDiffers(Color firstColor)
            {
                this.firstColor = firstColor;
            }

            public override bool Invoke(Color color)
            {
                return !color.Equals(firstColor, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Colours a chain link by passing its activityId value to the lookup supplied at construction.
        /// Any rule for choosing a colour lives in that lookup.
        /// </summary>
        internal sealed class ChainLinkColor : FSharpFunc<ChainLink, Color>
        {
            public FSharpFunc<int, Color> colorSetIdLookup;

            internal ChainLinkColor(FSharpFunc<int, Color> colorSetIdLookup)
            {
                this.colorSetIdLookup = colorSetIdLookup;
            }

            public override Color Invoke(ChainLink chainLink)
            {
                return colorSetIdLookup.Invoke(chainLink.activityId);
            }
        }

        /// <summary>
        /// Ignores the activity index, so every activity comes out gray.
        /// </summary>
        internal sealed class GrayColor : FSharpFunc<int, Color>
        {
            internal GrayColor()
            {
            }

            public override Color Invoke(int actId)
            {
                return Helpers.Colors.gray;
            }

            internal static readonly GrayColor Instance = new GrayColor();
        }

        /// <summary>
        /// Two-step lookup that colours an activity by its work breakdown node. The activity index
        /// selects a node id, and that id selects the node view whose viewModel.color is returned.
        /// </summary>
        internal sealed class WbsNodeColor : FSharpFunc<int, Color>
        {
            public UtilFs.Collections.TypedIndexArray<int> wbsNodeIds;
            public UtilFs.Collections.TypedIndexArray<WbsTrees.WbsNodeView> wbsNodeViews;

            internal WbsNodeColor(
                UtilFs.Collections.TypedIndexArray<int> wbsNodeIds,
                UtilFs.Collections.TypedIndexArray<WbsTrees.WbsNodeView> wbsNodeViews
            )
            {
                this.wbsNodeIds = wbsNodeIds;
                this.wbsNodeViews = wbsNodeViews;
            }

            public override Color Invoke(int actId)
            {
                // Example: for actId 3 with wbsNodeIds[3] equal to 7, the next line reads
                // wbsNodeViews[7]. The node id must therefore be a valid index into wbsNodeViews.
                int wbsNodeId = wbsNodeIds.rawArrayUnsafe[actId];
                return wbsNodeViews.rawArrayUnsafe[wbsNodeId].viewModel.color;
            }
        }

        /// <summary>
        /// Three-step lookup that colours an activity by its calendar. The activity's calendarId
        /// selects a calendar version, that version's viewId selects a view, and the view's color is
        /// returned.
        /// </summary>
        internal sealed class CalendarColor : FSharpFunc<int, Color>
        {
            public UtilFs.Collections.TypedIndexArray<Drarotro.Scheduling.ActivityInputs> activities;
            public UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> calendarVersions;
            public UtilFs.Collections.TypedIndexArray<Types.CalendarView> calendarVersionViews;

            internal CalendarColor(
                UtilFs.Collections.TypedIndexArray<Drarotro.Scheduling.ActivityInputs> activities,
                UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> calendarVersions,
                UtilFs.Collections.TypedIndexArray<Types.CalendarView> calendarVersionViews
            )
            {
                this.activities = activities;
                this.calendarVersions = calendarVersions;
                this.calendarVersionViews = calendarVersionViews;
            }

            public override Color Invoke(int actId)
            {
                // Every activity must carry a calendarId that is in range for calendarVersions,
                // and each version's viewId must be in range for calendarVersionViews.
                int calId = activities.rawArrayUnsafe[actId].calendarId;
                int viewId = calendarVersions.rawArrayUnsafe[calId].viewId;
                return calendarVersionViews.rawArrayUnsafe[viewId].color;
            }
        }

        /// <summary>
        /// Colours an activity by its constraint, branching on the union case tag. Tags 1 to 4 and
        /// 7 map straight to fixed colours. Tag 5 (EarlyDate) and tag 6 (LateDate) look inside the
        /// case data, and every other tag, including 0, falls to the asap colour.
        /// </summary>
        internal sealed class ConstraintColor : FSharpFunc<int, Color>
        {
            public UtilFs.Collections.TypedIndexArray<Drarotro.ActivityConstraint> activityConstraints;

            internal ConstraintColor(UtilFs.Collections.TypedIndexArray<Drarotro.ActivityConstraint> activityConstraints)
            {
                this.activityConstraints = activityConstraints;
            }

            public override Color Invoke(int actId)
            {
                var constraint = activityConstraints.rawArrayUnsafe[actId];
                switch (constraint.Tag)
                {
                    case 1: 
                        return Annotations.ActivityConstraintColors.startOn;                
                    case 2: 
                        return Annotations.ActivityConstraintColors.finishOn;                
                    case 3:
                        return Annotations.ActivityConstraintColors.mandatoryStartOn;                    
                    case 4:
                        return Annotations.ActivityConstraintColors.mandatoryFinishOn;
                    case 5:
                        // An early-date constraint is coloured only by its early part:
                        // finish-on-or-after or start-on-or-after. The late part is never read.
                        var earlyDate = (Drarotro.ActivityConstraint.EarlyDate)constraint;
                        var (early, _) = earlyDate.Item;
                        return early.IsFinishOnOrAfter ? 
                            Annotations.ActivityConstraintColors.finishOnOrAfter : 
                            Annotations.ActivityConstraintColors.startOnOrAfter;
                    case 6: 
                        var lateDate = (Drarotro.ActivityConstraint.LateDate)constraint;
                        var (late2, early2Opt) = lateDate.Item;
                        // A late-date constraint with no early part is coloured by the late bound
                        // itself: finish-on-or-before or start-on-or-before.
                        if (early2Opt.IsNone)
                            return late2.IsFinishOnOrBefore ?
                                Annotations.ActivityConstraintColors.finishOnOrBefore :
                                Annotations.ActivityConstraintColors.startOnOrBefore;
                        // When an early part is present it wins over the late bound, so a combined
                        // constraint gets the same colour as a plain early-date constraint of the
                        // same kind.
                        var early2 = early2Opt.Value;
                        return early2.IsFinishOnOrAfter ? 
                            Annotations.ActivityConstraintColors.finishOnOrAfter : 
                            Annotations.ActivityConstraintColors.startOnOrAfter;
                    case 7: 
                        return Annotations.ActivityConstraintColors.alap;
                    // Any tag not listed above, such as 0, gets the asap colour.
                    default: 
                        return Annotations.ActivityConstraintColors.asap;
                }
            }
        }

        /// <summary>
        /// Colours an activity by when it actually started, as minutes after baseDate mapped
        /// through timeColorer. The recorded actual start is used unless it is the Int32.MaxValue
        /// sentinel. In that case the value from actRemStarts at the same index is used instead.
        /// </summary>
        internal sealed class ActualStartColor : FSharpFunc<int, Color>
        {
            public DateTime baseDate;
            public Annotations.TimeColorer timeColorer;
            public UtilFs.Collections.TypedIndexArray<int> actRemStarts;
            public UtilFs.Collections.TypedIndexArray<Drarotro.Scheduling.ActivityInputs> activities;

            internal ActualStartColor(
                DateTime baseDate,
                Annotations.TimeColorer timeColorer,
                UtilFs.Collections.TypedIndexArray<int> actRemStarts,
                UtilFs.Collections.TypedIndexArray<Drarotro.Scheduling.ActivityInputs> activities
            )
            {
                this.baseDate = baseDate;
                this.timeColorer = timeColorer;
                this.actRemStarts = actRemStarts;
                this.activities = activities;
            }

            public override Color Invoke(int actId)
            {
                var act = activities.rawArrayUnsafe[actId];
                // Example: an actualStart of Int32.MaxValue with actRemStarts[actId] equal to 1440
                // gives 1440, one day after baseDate.
                int actualStart = act.actualStart < Int32.MaxValue ? 
                    act.actualStart : 
                    actRemStarts.rawArrayUnsafe[actId];
                // A negative minute value, whichever array it came from, gives gray and skips
                // timeColorer. Zero is valid and maps to baseDate itself.
                return actualStart < 0 ? Helpers.Colors.gray : timeColorer.GetColor(baseDate.AddMinutes(actualStart));
            }
        }

        /// <summary>
        /// Same rule as ActualStartColor, applied to finish times. An Int32.MaxValue actualFinish
        /// falls back to actRemFinishes, and a negative result gives gray.
        /// </summary>
        internal sealed class ActualFinishColor : FSharpFunc<int, Color>
        {
            public DateTime baseDate;
            public Annotations.TimeColorer timeColorer;
            public UtilFs.Collections.TypedIndexArray<int> actRemFinishes;
            public UtilFs.Collections.TypedIndexArray<Drarotro.Scheduling.ActivityInputs> activities;

            internal ActualFinishColor(
                DateTime baseDate,
                Annotations.TimeColorer timeColorer,
                UtilFs.Collections.TypedIndexArray<int> actRemFinishes,
                UtilFs.Collections.TypedIndexArray<Drarotro.Scheduling.ActivityInputs> activities
            )
            {
                this.baseDate = baseDate;
                this.timeColorer = timeColorer;
                this.actRemFinishes = actRemFinishes;
                this.activities = activities;
            }

            public override Color Invoke(int actId)
            {
                var act = activities.rawArrayUnsafe[actId];
                // Any value below Int32.MaxValue, including negatives, is taken from the activity.
                // Only the exact sentinel triggers the fallback.
                int actualFinish = act.actualFinish < Int32.MaxValue ? 
                    act.actualFinish : 
                    actRemFinishes.rawArrayUnsafe[actId];
                // Example: 90 minutes maps to baseDate plus one and a half hours before
                // timeColorer chooses the colour.
                return actualFinish < 0 ? Helpers.Colors.gray : timeColorer.GetColor(baseDate.AddMinutes(actualFinish));
            }
        }

        /// <summary>
        /// Captures the vertex array, edge styles, edge visibility flags and the two geometry
        /// dictionaries once. Every later batch is then handed to Program.applyStructureChangeBatch together with these
        /// same objects.
        /// </summary>
        internal sealed class ApplyStructureChanges : FSharpFunc<ScheduleStructure.StructureChangeBatch, Unit>
        {
            public VertexData[] vertices;
            public EdgeStyle[] edgeStyles;
            public bool[] edgeVisibility;
            public Dictionary<int, ActivityGeometry> actGeoLookup;
            public Dictionary<int, RelationshipGeometry> relGeoLookup;

            internal ApplyStructureChanges(
                VertexData[] vertices,
                EdgeStyle[] edgeStyles,
                bool[] edgeVisibility,
                Dictionary<int, ActivityGeometry> actGeoLookup,
                Dictionary<int, RelationshipGeometry> relGeoLookup
            )
            {
                this.vertices = vertices;
                this.edgeStyles = edgeStyles;
                this.edgeVisibility = edgeVisibility;
                this.actGeoLookup = actGeoLookup;
                this.relGeoLookup = relGeoLookup;
            }

            public override Unit Invoke(ScheduleStructure.StructureChangeBatch batch)
            {
                // All batches share the captured arrays and dictionaries, and no copy is taken per
                // batch.
                Program.applyStructureChangeBatch(vertices, edgeStyles, edgeVisibility, actGeoLookup, relGeoLookup, batch);
                return null;
            }
        }

        /// <summary>
        /// Builds a pointer to a node in the newly partitioned dataset. It combines that dataset's
        /// timeline and the node's id with a fixed dataDate chosen when the closure was built.
        /// </summary>
        internal sealed class NodePtrAtDataDate : FSharpFunc<TimelineNode, TimelineNodePtr>
        {
            public DelayCalculation.PartitionedDataset nextPartitionedDataset;
            public int dataDate;

            internal NodePtrAtDataDate(DelayCalculation.PartitionedDataset nextPartitionedDataset, int dataDate)
            {
                this.nextPartitionedDataset = nextPartitionedDataset;
                this.dataDate = dataDate;
            }

            public override TimelineNodePtr Invoke(TimelineNode newNode)
            {
                return new TimelineNodePtr(nextPartitionedDataset.timeline, newNode.id, dataDate);
            }
        }

        /// <summary>
        /// Looks up, under a given revision root node, the revision group node of the captured
        /// kind. It returns ValueNone or the node exactly as
        /// TimelineModule.getScheduleRevisionGroupNodeOfKind reports.
        /// </summary>
        internal sealed class RevisionGroupFinder : FSharpFunc<TimelineNode, FSharpValueOption<TimelineNode>>
        {
            public SyntheticEventKind revisionKind;

            internal RevisionGroupFinder(SyntheticEventKind revisionKind)
            {
                this.revisionKind = revisionKind;
            }

            public override FSharpValueOption<TimelineNode> Invoke(TimelineNode revisionRootNode)
            {
                return TimelineModule.getScheduleRevisionGroupNodeOfKind(revisionKind, revisionRootNode);
            }
        }

        /// <summary>
        /// Matches timeline-instant nodes whose props have the same instant as the captured props.
        /// </summary>
        internal sealed class IsMatchingTimelineInstant : FSharpFunc<TimelineNode, bool>
        {
            public TimelineInstantProps props;

            internal IsMatchingTimelineInstant(TimelineInstantProps props)
            {
                this.props = props;
            }

            public override bool Invoke(TimelineNode node)
            {
                // Nodes of any other type never match. Unlike IsMatchingEngineEvent, this returns
                // false instead of throwing.
                var nodeType = node.nodeType;
                if (nodeType.IsTimelineInstant)
                {
                    var tInst = (TimelineNodeType.TimelineInstant)nodeType;
                    var tInstProps = tInst.item;
                    return props.instant == tInstProps.instant;
                }
                return false;
            }
        }

        /// <summary>
        /// A node matches when both its start and finish instants, read through TimelineModule,
        /// equal the previous partition's startInstant and finishInstant. One equal bound alone is not enough.
        /// </summary>
        internal sealed class IsMatchingPartitionNode : FSharpFunc<TimelineNode, bool>
        {
            public SimulationEventPartition prevPartition;

            internal IsMatchingPartitionNode(SimulationEventPartition prevPartition)
            {
                this.prevPartition = prevPartition;
            }

            public override bool Invoke(TimelineNode node)
            {
                return prevPartition.startInstant == TimelineModule.getStartInstant(node) && prevPartition.finishInstant == TimelineModule.getFinishInstant(node);
            }
        }

        /// <summary>
        /// Matches engine-event nodes whose simulation event detail equals the captured detail.
        /// Only engine-event nodes may be passed, because any other node type throws.
        /// </summary>
        internal sealed class IsMatchingEngineEvent : FSharpFunc<TimelineNode, bool>
        {
            public Simulation.SimulationEventDetail detail;
            public UtilFs.Collections.TypedIndexArray<Simulation.SimulationEvent> nextSimEvts;

            internal IsMatchingEngineEvent(Simulation.SimulationEventDetail detail, UtilFs.Collections.TypedIndexArray<Simulation.SimulationEvent> nextSimEvts)
            {
                this.detail = detail;
                this.nextSimEvts = nextSimEvts;
            }

            public override bool Invoke(TimelineNode node)
            {
                var nodeType = node.nodeType;
                if (nodeType.IsEngineEvent)
                {
                    var eEvt = (TimelineNodeType.EngineEvent)nodeType;
                    EngineEventProps engEvtProps = eEvt.item;
                    // The event id from partition.firstEventIdx indexes nextSimEvts, so the node must come from
                    // the same dataset as that event array.
                    var simEvtId = engEvtProps.partition.firstEventIdx;
                    var simEvt = nextSimEvts.rawArrayUnsafe[simEvtId];
                    // F# generic equality compares the details structurally, not by reference.
                    return simEvt.detail.Equals(detail, LanguagePrimitives.GenericEqualityComparer);
                }
                else throw new Exception("impossible");
            }
        }

        /// <summary>
        /// Builds a pointer into the new dataset that keeps the previous selection's instant value.
        /// NodePtrAtDataDate, by contrast, substitutes a fixed data date.
        /// </summary>
        internal sealed class NodePtrKeepingDate : FSharpFunc<TimelineNode, TimelineNodePtr>
        {
            public DelayCalculation.PartitionedDataset nextPartitionedDataset;
            public TimelineNodePtr prevSelectedNodePtr;

            internal NodePtrKeepingDate(DelayCalculation.PartitionedDataset nextPartitionedDataset, TimelineNodePtr prevSelectedNodePtr)
            {
                this.nextPartitionedDataset = nextPartitionedDataset;
                this.prevSelectedNodePtr = prevSelectedNodePtr;
            }

            public override TimelineNodePtr Invoke(TimelineNode newNode)
            {
                return new TimelineNodePtr(nextPartitionedDataset.timeline, newNode.id, prevSelectedNodePtr.instant);
            }
        }

        /// <summary>
        /// Calls Focus on the application context's licensingOwner (the main window) when invoked.
        /// </summary>
        internal sealed class FocusMainWindow
        {
            public Types.ApplicationContext appCtx;

            public FocusMainWindow(Types.ApplicationContext appCtx)
            {
                this.appCtx = appCtx;
            }

            internal void Invoke()
            {
                appCtx.licensingOwner.Focus();
            }
        }

        /// <summary>
        /// Forwards every progress report to model.calculationProgressVM.UpdateProperties on the model captured at
        /// construction.
        /// </summary>
        internal sealed class UpdateProgressProperties
        {
            public Model model;

            public UpdateProgressProperties(Model model)
            {
                this.model = model;
            }

            internal void Invoke(DelayCalculation.CalculationProgress progress)
            {
                model.calculationProgressVM.UpdateProperties(progress);
            }
        }

        /// <summary>
        /// True for any string that is neither null nor empty. A whitespace-only string such as a
        /// single space counts as non-empty and returns true.
        /// </summary>
        internal sealed class IsNotNullOrEmpty : FSharpFunc<string, bool>
        {
            internal IsNotNullOrEmpty()
            {
            }

            public override bool Invoke(string text)
            {
                return !System.String.IsNullOrEmpty(text);
            }

            internal static readonly IsNotNullOrEmpty Instance = new IsNotNullOrEmpty();
        }

        /// <summary>
        /// Holds the same six inputs as StartDatasetPartitioning; its Invoke is the runner that Program.partitionDatasetOnThreadPool
        /// starts on the thread pool (the analysis pipeline).
        /// </summary>
        internal sealed class DatasetPartitioning
        {
            public Types.ApplicationContext appCtx;
            public Model model;
            public DelayCalculation.LoadedDataset loadedDataset;
            public Guid datasetId;
            public DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache;
            public Progress<DelayCalculation.CalculationProgress> progress;

            public DatasetPartitioning(
                Types.ApplicationContext appCtx,
                Model model,
                DelayCalculation.LoadedDataset loadedDataset,
                Guid datasetId,
                DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache,
                Progress<DelayCalculation.CalculationProgress> progress)
            {
                this.appCtx = appCtx;
                this.model = model;
                this.loadedDataset = loadedDataset;
                this.datasetId = datasetId;
                this.inputsOutputsCache = inputsOutputsCache;
                this.progress = progress;
            }

            internal Types.Cancellable<DelayCalculation.PartitionedDataset> Invoke()
            {
                return runCancellable(model.cancellationSessionManager, token => DelayCalculation.analyzeDataset(appCtx, token, inputsOutputsCache,
                    new Simulation.SimulationParameters(Drarotro.Scheduling.Engine.BackwardPassTarget.ProjectFinish, DelayCalculation.defaultNearCriticalMax),
                    DelayCalculation.CacheMode.Enabled, defaultPartitionScheme, progress, loadedDataset));
            }
        }

        /// <summary>
        /// Starts dataset partitioning when invoked with unit. All inputs, including the progress
        /// reporter, are fixed at construction.
        /// </summary>
        internal sealed class StartDatasetPartitioning : FSharpFunc<Unit, FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>>>
        {
            public Types.ApplicationContext appCtx;
            public Model model;
            public DelayCalculation.LoadedDataset loadedDataset;
            public Guid datasetId;
            public DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache;
            public Progress<DelayCalculation.CalculationProgress> progress;

            internal StartDatasetPartitioning(
                Types.ApplicationContext appCtx,
                Model model,
                DelayCalculation.LoadedDataset loadedDataset,
                Guid datasetId,
                DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache,
                Progress<DelayCalculation.CalculationProgress> progress)
            {
                this.appCtx = appCtx;
                this.model = model;
                this.loadedDataset = loadedDataset;
                this.datasetId = datasetId;
                this.inputsOutputsCache = inputsOutputsCache;
                this.progress = progress;
            }

            public override FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>> Invoke(Unit unitVar)
            {
                // Wraps the task returned by Program.partitionDatasetOnThreadPool as an F# async. If the task faults, its
                // exception is raised when the async is awaited.
                return FSharpAsync.AwaitTask(Program.partitionDatasetOnThreadPool(appCtx, model, loadedDataset, datasetId, inputsOutputsCache, progress, unitVar));
            }
        }

        /// <summary>
        /// Turns the outcome of partitioning into the next message. The dataset details captured at
        /// construction go into that message alongside the partitioned result.
        /// </summary>
        internal sealed class DatasetPartitionedMsg : FSharpFunc<Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>
        {
            public Model model;
            public DelayCalculation.LoadedDataset loadedDataset;
            public string datasetName;
            public Guid datasetId;
            public DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache;

            internal DatasetPartitionedMsg(
                Model model,
                DelayCalculation.LoadedDataset loadedDataset,
                string datasetName,
                Guid datasetId,
                DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache)
            {
                this.model = model;
                this.loadedDataset = loadedDataset;
                this.datasetName = datasetName;
                this.datasetId = datasetId;
                this.inputsOutputsCache = inputsOutputsCache;
            }

            public override Msg Invoke(Types.Cancellable<DelayCalculation.PartitionedDataset> partitioned)
            {
                // Only a Complete result initializes the dataset, using loadedDataset.loadTime, the id,
                // name and cache, and the partitioned data.
                if (partitioned is Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete complete)
                {
                    return Msg.NewDatasetInitialized(loadedDataset.loadTime, datasetId, datasetName, inputsOutputsCache, complete.item);
                }
                // Any result other than Complete becomes a cancel message that restores the
                // previous title from model.title. The model is the one captured when this closure
                // was built.
                return Msg.NewCancelDatasetProcessing(RestorationStep.NewRestorePrevTitle(model.title));
            }
        }

        /// <summary>
        /// Wraps an exception, unchanged, in an ErrorOccurred message. The shared Instance serves
        /// all callers.
        /// </summary>
        internal sealed class ErrorOccurredMsg : FSharpFunc<Exception, Msg>
        {
            internal ErrorOccurredMsg()
            {
            }

            public override Msg Invoke(Exception error)
            {
                return Msg.NewErrorOccurred(error);
            }

            internal static readonly ErrorOccurredMsg Instance = new ErrorOccurredMsg();
        }

        /// <summary>
        /// Passes the text to the wrapped function and returns its result unchanged, adding no
        /// behaviour of its own.
        /// </summary>
        internal sealed class ForwardString : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> inner;

            internal ForwardString(FSharpFunc<string, string> inner)
            {
                this.inner = inner;
            }

            public override string Invoke(string text)
            {
                return inner.Invoke(text);
            }
        }
    }
}
