/*
 * Update steps that take the current immutable Model and return a new Model. Each model-returning
 * step pairs that Model with an empty command list. A change is made by rebuilding the nested
 * records: new settings or annotation state go into a new DatasetModel, which goes into a new
 * Model with every other field copied across. The two restoration steps also set the processing
 * display to NoProcessing, whether or not a dataset is loaded. The recalculation helpers start a
 * reanalysis on the thread pool and report progress through a Progress object. The last two start
 * FlushLogsWork and CloseLoggerStep as tasks.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using FSharp.Control.Tasks;
using static Drarotro.Scheduling.Engine;
using Da.Shared;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da {
  public static partial class Program {
    /// <summary>
    /// Puts a saved backward-pass target and its element into the simulation settings, keeping the
    /// near-critical editing flag and hours. The step is cast straight to the
    /// RestoreBackwardPassTarget case, so passing any other RestorationStep case throws
    /// InvalidCastException here.
    /// </summary>
    internal static Tuple<Model, Cmd> RestoreBackwardPassTargetStep(Model model, RestorationStep restorationStep, Unit unitVar) {
      var step = (RestorationStep.RestoreBackwardPassTarget)restorationStep;
      BackwardPassTarget target = step.item1;
      ElementHandle element = step.item2;
      FSharpValueOption<Annotations.DatasetModel> current = model.dataset;
      // With a dataset loaded, only the two target fields change and every other dataset field is
      // passed through.
      if (current.IsSome) {
        Annotations.DatasetModel dataset = current.Item;
        Annotations.SimulationSettings settings = dataset.simulationSettings;
        var newSettings = new Annotations.SimulationSettings(target, element, settings.isEditingNearCritical, settings.nearCriticalHours);
        var newDataset = new Annotations.DatasetModel(dataset.id, dataset.name, newSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find);
        return new Tuple<Model, Cmd>(
          new Model(model.title, model.paneStates, model.ganttColumns, ProcessingDisplay.NoProcessing, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(newDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Cmd.Empty);
      }
      // Without a dataset the settings are left alone, but the processing display is still set to
      // NoProcessing, as in the branch above.
      return new Tuple<Model, Cmd>(
        new Model(model.title, model.paneStates, model.ganttColumns, ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
        Cmd.Empty);
    }

    /// <summary>
    /// Sets the near-critical hours in the simulation settings back to the nearCriticalMax of the
    /// simulated dataset's parameters, a value held in minutes. The target, target element and
    /// editing flag are kept.
    /// </summary>
    internal static Tuple<Model, Cmd> ResetNearCriticalThreshold(Model model, Unit unitVar) {
      FSharpValueOption<Annotations.DatasetModel> current = model.dataset;
      if (current.IsSome) {
        Annotations.DatasetModel dataset = current.Item;
        int minutes = dataset.partitioned.simulatedDataset.simParams.nearCriticalMax;
        // Dividing by 60d keeps the fraction: 90 minutes gives 1.5 hours, where integer division
        // would give 1.
        double hours = minutes / 60d;
        Annotations.SimulationSettings settings = dataset.simulationSettings;
        var newDataset = new Annotations.DatasetModel(dataset.id, dataset.name, new Annotations.SimulationSettings(settings.target, settings.targetElement, settings.isEditingNearCritical, hours), dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find);
        return new Tuple<Model, Cmd>(
          new Model(model.title, model.paneStates, model.ganttColumns, ProcessingDisplay.NoProcessing, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(newDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Cmd.Empty);
      }
      // No dataset means nothing to reset; only the processing display is cleared.
      return new Tuple<Model, Cmd>(
        new Model(model.title, model.paneStates, model.ganttColumns, ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
        Cmd.Empty);
    }

    /// <summary>
    /// Runs ReanalyzeForTarget for the new target on the thread pool and returns its Cancellable
    /// result. The Progress object is made here, before Task.Run, because Progress&lt;T&gt;
    /// captures the SynchronizationContext current at construction and posts each report to it.
    /// ShowCalculationProgress therefore runs on the caller's context, not on the worker thread.
    /// </summary>
    internal static Task<Types.Cancellable<DelayCalculation.PartitionedDataset>> RecalculateForBackwardPassTarget(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, BackwardPassTarget newTarget, Unit unitVar0) {
      var progress = new Progress<DelayCalculation.CalculationProgress>(new Action<DelayCalculation.CalculationProgress>(new ShowCalculationProgress(model).Invoke));
      return Task.Run(new Func<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new ReanalyzeForTarget(appCtx, model, dataset, newTarget, progress).Invoke));
    }

    /// <summary>
    /// Same shape as RecalculateForBackwardPassTarget, but reanalyses for a near-critical maximum
    /// given in minutes and reports through ShowNearCriticalCalculationProgress.
    /// </summary>
    internal static Task<Types.Cancellable<DelayCalculation.PartitionedDataset>> RecalculateForNearCriticalMax(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, int nearCriticalMaxMinutes, Unit unitVar0) {
      var progress = new Progress<DelayCalculation.CalculationProgress>(new Action<DelayCalculation.CalculationProgress>(new ShowNearCriticalCalculationProgress(model).Invoke));
      return Task.Run(new Func<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new ReanalyzeForNearCriticalMax(appCtx, model, dataset, nearCriticalMaxMinutes, progress).Invoke));
    }

    /// <summary>
    /// Moves the annotation page back by one, wrapping from the first page to the last, and records
    /// the new page for the selected node. The caller must pass a ValueSome node, as Item is read
    /// without checking IsSome.
    /// </summary>
    internal static Tuple<Model, Cmd> SelectPreviousAnnotation(Model model, Annotations.DatasetModel dataset, FSharpValueOption<TimelineNodePtr> selectedNodePtr, Unit unitVar) {
      TimelineNodePtr node = selectedNodePtr.Item;
      Annotations.AnnotationState state = dataset.network.annotations;
      // Example with 3 pages: current 0 gives 2, current 2 gives 1. With no pages and current 0
      // the result is -1.
      int index = state.currentPageIndex - 1 < 0 ? state.pages.Length - 1 : state.currentPageIndex - 1;
      var newState = new Annotations.AnnotationState(state.showAnnotations, state.unusedFlag, state.pages, index, state.pageIndexByNode);
      // Page 0 is recorded as the node having no entry, so the map only holds nodes sitting on a
      // later page. Removing on 0 keeps that rule.
      if (index == 0) {
        if (newState.pageIndexByNode.ContainsKey(node.nodeId)) {
          newState.pageIndexByNode.Remove(node.nodeId);
        }
      } else {
        newState.pageIndexByNode[node.nodeId] = index;
      }
      Annotations.NetworkViewState view = dataset.network;
      var newDataset = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, new Annotations.NetworkViewState(view.isLegendPaneExpanded, view.colorsMode, view.labelsMode, view.showNearCritical, view.nearCriticalThreshold, view.nearCriticalMax, newState, view.control, view.chainIdLabels, view.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);
      // The processing display is kept here, unlike in the restoration steps.
      return new Tuple<Model, Cmd>(
        new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(newDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
        Cmd.Empty);
    }

    /// <summary>
    /// Moves the annotation page forward by one, wrapping from the last page to the first, and
    /// records it per node the same way as SelectPreviousAnnotation.
    /// </summary>
    internal static Tuple<Model, Cmd> SelectNextAnnotation(Model model, Annotations.DatasetModel dataset, FSharpValueOption<TimelineNodePtr> selectedNodePtr, Unit unitVar) {
      TimelineNodePtr node = selectedNodePtr.Item;
      Annotations.AnnotationState state = dataset.network.annotations;
      // Example with 3 pages: current 1 gives 2, and current 2 gives 0, which drops the node's
      // entry. With no pages the modulo by zero throws DivideByZeroException.
      int index = (state.currentPageIndex + 1) % state.pages.Length;
      var newState = new Annotations.AnnotationState(state.showAnnotations, state.unusedFlag, state.pages, index, state.pageIndexByNode);
      if (index == 0) {
        if (newState.pageIndexByNode.ContainsKey(node.nodeId)) {
          newState.pageIndexByNode.Remove(node.nodeId);
        }
      } else {
        newState.pageIndexByNode[node.nodeId] = index;
      }
      Annotations.NetworkViewState view = dataset.network;
      var newDataset = new Annotations.DatasetModel(dataset.id, dataset.name, dataset.simulationSettings, dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, new Annotations.NetworkViewState(view.isLegendPaneExpanded, view.colorsMode, view.labelsMode, view.showNearCritical, view.nearCriticalThreshold, view.nearCriticalMax, newState, view.control, view.chainIdLabels, view.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);
      return new Tuple<Model, Cmd>(
        new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(newDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
        Cmd.Empty);
    }

    /// <summary>
    /// Runs FlushLogsWork on the thread pool; the int it returns becomes the task's result.
    /// </summary>
    internal static Task<int> RunBackgroundJob(Types.ApplicationContext appCtx, Unit unitVar0) {
      return Task.Run(new Func<int>(new FlushLogsWork(appCtx).Invoke));
    }

    /// <summary>
    /// Starts CloseLoggerStep through TaskBuilder.run instead of Task.Run, so the step is not first
    /// queued to the thread pool.
    /// </summary>
    internal static Task<Unit> RunBackgroundTask(Types.ApplicationContext appCtx, Unit unitVar0) {
      return TaskBuilder.run<Unit>(new CloseLoggerStep(appCtx));
    }
  }
}
