/*
 * Holds the state-carrying closures for the Elmish update that act on the open dataset. Each
 * FSharpFunc that takes a DatasetModel returns a fresh Model in which only that dataset, and
 * sometimes processingDisplay, is rebuilt, together with a command list. The find closures also
 * call the network and Gantt controls directly, before the new model is returned, so those
 * highlight changes happen even though the model is immutable. Changing the target activity starts
 * reanalysis through Cmd.OfAsync.either. The Start classes start the background work, the Msg
 * classes turn a Complete result into a completion message and any other result into a cancel
 * message with a restoration step, and the ErrorMsg classes wrap exceptions as ErrorOccurred.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Elmish;
using Da.Shared;

namespace Da;

public static partial class Program
{
    internal sealed partial class SetSearchActive : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        /// <summary>
        /// Acts only when the search switches on or off; setting the same isActive again makes no
        /// control calls and just rebuilds the find state with the new flags.
        /// </summary>
        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            // Switching off clears both highlights, passing true as the second argument, the same
            // value used by every highlight call here.
            if (dataset.find.isActive && !isActive)
            {
                dataset.network.control.SetHighlightedVertex(FSharpValueOption<int>.ValueNone, true);
                dataset.gantt.control.SetHighlightedBar(FSharpValueOption<int>.ValueNone, true);
            }
            else if (!dataset.find.isActive && isActive)
            {
                // Switching on restores the highlight of the remembered activity, if any, so
                // reopening search shows the previous result again.
                FSharpValueOption<Annotations.ActivityToFind> activityToFind = dataset.find.activityToFind;
                if (activityToFind.IsSome)
                {
                    Annotations.ActivityToFind item = activityToFind.Item;
                    // The network control is touched only when the network screen is enabled,
                    // while the Gantt bar is always highlighted.
                    if (model.isNetworkScreenEnabled)
                    {
                        dataset.network.control.SetHighlightedVertex(item.vertexId, true);
                    }

                    dataset.gantt.control.SetHighlightedBar(item.barId, true);
                }
            }

            Annotations.ActivityFindState previousFindState = dataset.find;
            // activityToFind is carried over unchanged, which is what lets the branch above
            // restore it on the next activation.
            Annotations.ActivityFindState findState = new Annotations.ActivityFindState(isActive, openSearchAutomatically, previousFindState.activityToFind);
            // Everything in the model except dataset.find is copied field by field, and the
            // command list is empty because the only side effects already ran on the controls.
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, findState)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }

    }

    /// <summary>
    /// Projects a geometry to its drawingId; it captures nothing, so the single shared Instance is
    /// used instead of new objects.
    /// </summary>
    internal sealed class ActivityGeometryId : FSharpFunc<Trees.ActivityGeometry, int>
    {
        [DebuggerNonUserCode()]
        internal ActivityGeometryId()
        {
        }

        public override int Invoke(Trees.ActivityGeometry geom)
        {
            return geom.drawingId;
        }

        internal static readonly ActivityGeometryId Instance =
            new ActivityGeometryId();
    }

    /// <summary>
    /// Row predicate that matches the activity being found only under one WBS node, for use when
    /// the same activity can appear in several rows.
    /// </summary>
    internal sealed class IsActivityToFindRowInWbsNode : FSharpFunc<Annotations.ActivityOrWbsNode, bool>
    {
        public int id;
        public int currentWbsNode;
        [DebuggerNonUserCode()]
        internal IsActivityToFindRowInWbsNode(int id, int currentWbsNode)
        {
            this.id = id;
            this.currentWbsNode = currentWbsNode;
        }

        public override bool Invoke(Annotations.ActivityOrWbsNode wbsNodeOrAct)
        {
            // Rows whose activityId is int.MinValue never match, even if id itself is
            // int.MinValue. Example: with id 7 and currentWbsNode 3, a row {activityId 7,
            // wbsNodeId 3} matches and {7, 4} does not.
            return ((wbsNodeOrAct.activityId != int.MinValue) && (wbsNodeOrAct.activityId == id)) && (wbsNodeOrAct.wbsNodeId == currentWbsNode);
        }

    }

    /// <summary>
    /// Same test as the WBS version but ignoring wbsNodeId, so any row showing the activity
    /// matches.
    /// </summary>
    internal sealed class IsActivityToFindRow : FSharpFunc<Annotations.ActivityOrWbsNode, bool>
    {
        public int id;
        [DebuggerNonUserCode()]
        internal IsActivityToFindRow(int id)
        {
            this.id = id;
        }

        public override bool Invoke(Annotations.ActivityOrWbsNode wbsNodeOrAct)
        {
            return (wbsNodeOrAct.activityId != int.MinValue) && (wbsNodeOrAct.activityId == id);
        }

    }

    /// <summary>
    /// Captures everything needed to scroll the current screen to the found activity, so Invoke
    /// takes no arguments and can run later.
    /// </summary>
    internal sealed class FocusActivityToFind
    {
        /// <summary>
        /// This is the model as it was when the closure was built, not any later model produced by
        /// update.
        /// </summary>
        public Model model;
        public Annotations.DatasetModel dataset;
        public ScheduleStructure.RevisionStructure structure;
        public FSharpValueOption<int> vertexId;
        public FSharpValueOption<int> barId;
        public FocusActivityToFind(Model model, Annotations.DatasetModel dataset, ScheduleStructure.RevisionStructure structure, FSharpValueOption<int> vertexId, FSharpValueOption<int> barId)
        {
            this.model = model;
            this.dataset = dataset;
            this.structure = structure;
            this.vertexId = vertexId;
            this.barId = barId;
        }

        internal void Invoke()
        {
            // Screens other than Network and Gantt fall through without any action.
            switch (model.screen.Tag)
            {
                case Screen.Tags.Network:
                    if (vertexId.IsSome)
                    {
                        int vertex = vertexId.Item;
                        // Focuses the vertex only when visualStructure is the case with Tag 1;
                        // otherwise a present vertexId is ignored.
                        if (structure.visualStructure.Tag == 1)
                        {
                            dataset.network.control.FocusOnVertex(vertex);
                        }
                    }
                    break;
                case Screen.Tags.Gantt:
                    if (barId.IsSome)
                    {
                        int bar = barId.Item;
                        // The bar is focused whenever a barId exists, with no check like the
                        // network one.
                        dataset.gantt.control.FocusOnBar(bar, BarFocusBehavior.FocusOnBar);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Sets or clears the activity to find, depending on whether both a timeline node is selected
    /// and a handle is given.
    /// </summary>
    internal sealed class UpdateActivityToFind : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Model model;
        public FSharpValueOption<ElementHandle> handle;
        public bool focusOnActivity;
        [DebuggerNonUserCode()]
        internal UpdateActivityToFind(Model model, FSharpValueOption<ElementHandle> handle, bool focusOnActivity)
        {
            this.model = model;
            this.handle = handle;
            this.focusOnActivity = focusOnActivity;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            FSharpValueOption<TimelineNodePtr> timelineNode = dataset.timeline.selectedNode;
            // Both values must be present; if either is missing, control falls through to the
            // clearing path below.
            if (timelineNode.IsSome && handle.IsSome)
            {
                TimelineNodePtr node = timelineNode.Item;
                ElementHandle elementHandle = handle.Item;
                // The work is handed to setActivityToFindAt with the focus flag as captured; its
                // last argument is passed as null.
                return Program.setActivityToFindAt(model, focusOnActivity, dataset, node, elementHandle, null);
            }

            // Highlights are cleared only while search is active; with search inactive the
            // controls are left alone.
            if (dataset.find.isActive)
            {
                dataset.network.control.SetHighlightedVertex(FSharpValueOption<int>.ValueNone, true);
                dataset.gantt.control.SetHighlightedBar(FSharpValueOption<int>.ValueNone, true);
            }

            Annotations.ActivityFindState previousFindState = dataset.find;
            // Keeps isActive and openSearchWhenGainingVisibility and drops only the activity, so
            // search stays open with nothing selected.
            Annotations.ActivityFindState findState = new Annotations.ActivityFindState(previousFindState.isActive, previousFindState.openSearchWhenGainingVisibility, FSharpValueOption<Annotations.ActivityToFind>.ValueNone);
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, findState)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }
    }

    /// <summary>
    /// Forwards each progress report to the shared calculationProgressVM, whose setters raise
    /// change events only for values that differ.
    /// </summary>
    internal sealed class ShowCalculationProgress
    {
        public Model model;
        public ShowCalculationProgress(Model model)
        {
            this.model = model;
        }

        internal void Invoke(DelayCalculation.CalculationProgress progress)
        {
            model.calculationProgressVM.UpdateProperties(progress);
        }
    }

    /// <summary>
    /// Captures one reanalysis run for a new backward pass target, so Invoke can run it without
    /// arguments.
    /// </summary>
    internal sealed class ReanalyzeForTarget
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public Annotations.DatasetModel dataset;
        public Drarotro.Scheduling.Engine.BackwardPassTarget newTarget;
        public Progress<DelayCalculation.CalculationProgress> progress;
        public ReanalyzeForTarget(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, Drarotro.Scheduling.Engine.BackwardPassTarget newTarget, Progress<DelayCalculation.CalculationProgress> progress)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.dataset = dataset;
            this.newTarget = newTarget;
            this.progress = progress;
        }

        internal Types.Cancellable<DelayCalculation.PartitionedDataset> Invoke()
        {
            // Only the target changes; nearCriticalMax is copied from the parameters of the last
            // completed simulation.
            return Program.reanalyze(appCtx, model, dataset, new Simulation.SimulationParameters(newTarget, dataset.partitioned.simulatedDataset.simParams.nearCriticalMax), progress);
        }
    }

    /// <summary>
    /// Adapts the task-based recalculation to the Unit-to-async shape that Cmd.OfAsync.either
    /// expects.
    /// </summary>
    internal sealed class StartTargetReanalysis : FSharpFunc<Unit, FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>>>
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public Annotations.DatasetModel dataset;
        public Drarotro.Scheduling.Engine.BackwardPassTarget newTarget;
        [DebuggerNonUserCode()]
        internal StartTargetReanalysis(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, Drarotro.Scheduling.Engine.BackwardPassTarget newTarget)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.dataset = dataset;
            this.newTarget = newTarget;
        }

        public override FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>> Invoke(Unit x)
        {
            // The Unit argument is passed through to RecalculateForBackwardPassTarget, and
            // AwaitTask makes the async finish when that task does.
            return FSharpAsync.AwaitTask(Program.RecalculateForBackwardPassTarget(appCtx, model, dataset, newTarget, x));
        }
    }

    /// <summary>
    /// Turns the finished reanalysis into the next message; dataset is the one captured before the
    /// target changed.
    /// </summary>
    internal sealed class TargetReanalyzedMsg : FSharpFunc<Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>
    {
        public Annotations.DatasetModel dataset;
        [DebuggerNonUserCode()]
        internal TargetReanalyzedMsg(Annotations.DatasetModel dataset)
        {
            this.dataset = dataset;
        }

        public override Msg Invoke(Types.Cancellable<DelayCalculation.PartitionedDataset> partitioned)
        {
            // Only a Complete result counts as success and carries the new partitioned dataset on.
            if (partitioned is Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete complete)
            {
                return Msg.NewReanalysisCompletedAfterTargetChanged(complete.Item);
            }

            // SetTargetActivity passes the pre-change dataset here, so its simulationSettings
            // still hold the previous target and element, and cancelling restores exactly those.
            return Msg.NewCancelDatasetProcessing(RestorationStep.NewRestoreBackwardPassTarget(dataset.simulationSettings.target, dataset.simulationSettings.targetElement));
        }
    }

    /// <summary>
    /// Has no captured state, so the shared Instance is used for every target reanalysis.
    /// </summary>
    internal sealed class TargetReanalysisErrorMsg : FSharpFunc<Exception, Msg>
    {
        [DebuggerNonUserCode()]
        internal TargetReanalysisErrorMsg()
        {
        }

        public override Msg Invoke(Exception error)
        {
            return Msg.NewErrorOccurred(error);
        }

        internal static readonly TargetReanalysisErrorMsg Instance =
            new TargetReanalysisErrorMsg();
    }

    /// <summary>
    /// Changes the backward pass target to the activity under handle and starts reanalysis for it.
    /// </summary>
    internal sealed class SetTargetActivity : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public ElementHandle handle;
        [DebuggerNonUserCode()]
        internal SetTargetActivity(Types.ApplicationContext appCtx, Model model, ElementHandle handle)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.handle = handle;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            Types.GlobalActivityView activityView = dataset.elementViews.activityViews.GetActivityView(handle);
            FSharpValueOption<int> activityId = activityView.id;
            // An activity view without an id falls back to ProjectFinish. For example, a handle
            // whose view has id 12 gives Activity 12, and one with no id gives ProjectFinish.
            Drarotro.Scheduling.Engine.BackwardPassTarget newTarget = activityId.IsSome ? Drarotro.Scheduling.Engine.BackwardPassTarget.NewActivity(activityId.Item) : Drarotro.Scheduling.Engine.BackwardPassTarget.ProjectFinish;
            Annotations.SimulationSettings previousSettings = dataset.simulationSettings;
            // The near-critical editing flag and hours are kept, so an edit in progress survives a
            // target change.
            Annotations.SimulationSettings settings = new Annotations.SimulationSettings(newTarget, handle, previousSettings.isEditingNearCritical, previousSettings.nearCriticalHours);
            Annotations.DatasetModel updatedDataset = new Annotations.DatasetModel(dataset.id, dataset.name, settings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find);
            // processingDisplay becomes CalculationProgress so the modal progress overlay shows
            // while the command runs. The start and message closures get the old dataset plus
            // newTarget, which leaves the restore values intact.
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, ProcessingDisplay.CalculationProgress, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updatedDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Cmd.OfAsync.either<Unit, Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>(new StartTargetReanalysis(appCtx, model, dataset, newTarget), null, new TargetReanalyzedMsg(dataset), TargetReanalysisErrorMsg.Instance));
        }

    }

    /// <summary>
    /// Only sets isEditingNearCritical to true; hours and target are unchanged and no command is
    /// issued.
    /// </summary>
    internal sealed class StartNearCriticalEditing : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Model model;
        [DebuggerNonUserCode()]
        internal StartNearCriticalEditing(Model model)
        {
            this.model = model;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            Annotations.SimulationSettings settings = dataset.simulationSettings;
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.id, dataset.name, new Annotations.SimulationSettings(settings.target, settings.targetElement, true, settings.nearCriticalHours), dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }
    }

    /// <summary>
    /// Stores the hours exactly as given, with no range check and no reanalysis; the editing flag
    /// keeps its current value.
    /// </summary>
    internal sealed class EditNearCriticalHours : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Model model;
        public double hours;
        [DebuggerNonUserCode()]
        internal EditNearCriticalHours(Model model, double hours)
        {
            this.model = model;
            this.hours = hours;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            Annotations.SimulationSettings settings = dataset.simulationSettings;
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.id, dataset.name, new Annotations.SimulationSettings(settings.target, settings.targetElement, settings.isEditingNearCritical, hours), dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }
    }

    /// <summary>
    /// Leaves editing mode and resets the hours to the value the last simulation actually used.
    /// </summary>
    internal sealed class CancelNearCriticalEditing : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Model model;
        [DebuggerNonUserCode()]
        internal CancelNearCriticalEditing(Model model)
        {
            this.model = model;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            // nearCriticalMax is in minutes, the same position that takes nearCriticalMaxMinutes
            // elsewhere, so dividing by 60.0 gives hours: 90 minutes becomes 1.5 hours.
            double hours = dataset.partitioned.simulatedDataset.simParams.nearCriticalMax / 60.0;
            Annotations.SimulationSettings settings = dataset.simulationSettings;
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.id, dataset.name, new Annotations.SimulationSettings(settings.target, settings.targetElement, false, hours), dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }
    }

    /// <summary>
    /// Same forwarding as ShowCalculationProgress, for progress reports that come from
    /// near-critical reanalysis.
    /// </summary>
    internal sealed class ShowNearCriticalCalculationProgress
    {
        public Model model;
        public ShowNearCriticalCalculationProgress(Model model)
        {
            this.model = model;
        }

        internal void Invoke(DelayCalculation.CalculationProgress progress)
        {
            model.calculationProgressVM.UpdateProperties(progress);
        }
    }

    /// <summary>
    /// Captures one reanalysis run for a new near-critical maximum, given in whole minutes.
    /// </summary>
    internal sealed class ReanalyzeForNearCriticalMax
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public Annotations.DatasetModel dataset;
        public int nearCriticalMaxMinutes;
        public Progress<DelayCalculation.CalculationProgress> progress;
        public ReanalyzeForNearCriticalMax(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, int nearCriticalMaxMinutes, Progress<DelayCalculation.CalculationProgress> progress)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.dataset = dataset;
            this.nearCriticalMaxMinutes = nearCriticalMaxMinutes;
            this.progress = progress;
        }

        internal Types.Cancellable<DelayCalculation.PartitionedDataset> Invoke()
        {
            // Here the target is copied from the last simulation's parameters and only the maximum
            // changes, mirroring ReanalyzeForTarget.
            return Program.reanalyze(appCtx, model, dataset, new Simulation.SimulationParameters(dataset.partitioned.simulatedDataset.simParams.target, nearCriticalMaxMinutes), progress);
        }
    }

    /// <summary>
    /// Adapts RecalculateForNearCriticalMax to the async shape used by Cmd.OfAsync.either, passing
    /// the Unit argument through.
    /// </summary>
    internal sealed class StartNearCriticalReanalysis : FSharpFunc<Unit, FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>>>
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public Annotations.DatasetModel dataset;
        public int nearCriticalMaxMinutes;
        [DebuggerNonUserCode()]
        internal StartNearCriticalReanalysis(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, int nearCriticalMaxMinutes)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.dataset = dataset;
            this.nearCriticalMaxMinutes = nearCriticalMaxMinutes;
        }

        public override FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>> Invoke(Unit x)
        {
            return FSharpAsync.AwaitTask(Program.RecalculateForNearCriticalMax(appCtx, model, dataset, nearCriticalMaxMinutes, x));
        }
    }

    /// <summary>
    /// Needs no captured dataset, because RestoreNearCriticalMax carries no values, unlike the
    /// target restoration step.
    /// </summary>
    internal sealed class NearCriticalReanalyzedMsg : FSharpFunc<Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>
    {
        [DebuggerNonUserCode()]
        internal NearCriticalReanalyzedMsg()
        {
        }

        public override Msg Invoke(Types.Cancellable<DelayCalculation.PartitionedDataset> partitioned)
        {
            if (partitioned is Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete complete)
            {
                return Msg.NewReanalysisCompletedAfterNearCriticalEdit(complete.Item);
            }

            // Any non-Complete result cancels processing and asks for the previous near-critical
            // maximum to be restored.
            return Msg.NewCancelDatasetProcessing(RestorationStep.RestoreNearCriticalMax);
        }

        internal static readonly NearCriticalReanalyzedMsg Instance =
            new NearCriticalReanalyzedMsg();
    }

    /// <summary>
    /// Wraps any exception from near-critical reanalysis as ErrorOccurred, with the same mapping as
    /// the target version.
    /// </summary>
    internal sealed class NearCriticalReanalysisErrorMsg : FSharpFunc<Exception, Msg>
    {
        [DebuggerNonUserCode()]
        internal NearCriticalReanalysisErrorMsg()
        {
        }

        public override Msg Invoke(Exception error)
        {
            return Msg.NewErrorOccurred(error);
        }

        internal static readonly NearCriticalReanalysisErrorMsg Instance =
            new NearCriticalReanalysisErrorMsg();
    }

    internal sealed partial class SubmitNearCriticalEditing : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        /// <summary>
        /// Captured when the closure is built, like the other closures' fields, so the model is the
        /// one current at that moment.
        /// </summary>
        public Types.ApplicationContext appCtx;
        public Model model;
        [DebuggerNonUserCode()]
        internal SubmitNearCriticalEditing(Types.ApplicationContext appCtx, Model model)
        {
            this.appCtx = appCtx;
            this.model = model;
        }

    }
}
