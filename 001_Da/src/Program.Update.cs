/*
 * Takes each program message with the current model and returns a new model plus the commands to
 * run next, the central update step of the Elmish loop. Most messages either rebuild the immutable
 * Model with one or two fields changed, or pass the loaded dataset to a closure class and
 * return what it builds. Opening a dataset takes several rounds: a dialog model is created,
 * its messages are routed until it reports a result, and then an asynchronous analysis runs and
 * returns a processed or cancelled message. Once shutdown begins, the model's flag blocks all
 * other messages but ShutDown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Da.Shared;
using Da.Views;
using Elmish;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MsgCmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da;

public static partial class Program {
  /// <summary>
  /// Model is immutable and built through a 13-argument positional constructor, so every branch
  /// copies all fields and replaces only the ones it changes. Any new field means editing every
  /// constructor call, keeping argument order exact.
  /// </summary>
  public static Tuple<Model, MsgCmd> update(Types.ApplicationContext appCtx, Msg msg, Model model) {
    // The Exit case sets isShuttingDown, so from then on every message except ShutDown comes
    // back with the model unchanged and no command.
    if (model.isShuttingDown && !msg.IsShutDown)
      return Tuple.Create(model, Cmd.none<Msg>());

    // Cases without a payload match on the union's IsX properties, and cases with a payload match
    // on the subclass so their fields can be bound. The first matching case wins.
    switch (msg) {
      case { IsCheckLicense: true }:
        // CheckLicense returns a bool here, and the result picks the next message: a pass goes on
        // to OpenDataset, a failure dispatches Exit.
        return Tuple.Create(model, Cmd.OfFunc.result(
            appCtx.licensing.CheckLicense(appCtx.licensingOwner, false, true) ? Msg.OpenDataset : Msg.Exit));

      case { IsManageLicense: true }:
        // Called with the opposite flags from the startup check, and its result is ignored, so
        // this case never changes the model or dispatches anything.
        appCtx.licensing.CheckLicense(appCtx.licensingOwner, true, false);
        return Tuple.Create(model, Cmd.none<Msg>());

      case { IsChangeReportingSetting: true }:
        appCtx.licensing.ShowTelemetryPrompt(appCtx.licensingOwner);
        return Tuple.Create(model, Cmd.none<Msg>());

      case { IsOpenDataset: true }:
        // The licence is checked again on every open request, so a failure at this point still
        // ends in Exit even after a successful start.
        if (!appCtx.licensing.CheckLicense(appCtx.licensingOwner, false, true))
          return Tuple.Create(model, Cmd.OfFunc.result(Msg.Exit));

        // While a dialog model exists, further open requests are ignored, so only one open-project
        // flow runs at a time.
        if (model.openProjectModel.IsSome)
          return Tuple.Create(model, Cmd.none<Msg>());

        // openProject must be set before LoadDialog is dispatched, because the DatasetManagement
        // case drops every sub-message while openProject is empty.
        return Tuple.Create(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay,
            model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen,
            model.isNetworkScreenEnabled,
            FSharpValueOption<DatasetManagement.OpenProjectModel>.NewValueSome(DatasetManagement.emptyOpenProjectModel),
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
            Cmd.OfFunc.result(Msg.NewDatasetManagement(DatasetManagement.Msg.LoadDialog)));

      case Msg.DatasetManagement { Item: var subMsg }:
        // Sub-messages that arrive after the open flow ends (openProject cleared) are dropped
        // here, not passed to DatasetManagement.update.
        if (model.openProjectModel.IsNone)
          return Tuple.Create(model, Cmd.none<Msg>());

        if (subMsg is DatasetManagement.Msg.External { Item: var external }) {
          // The window closes when openProjectModel is cleared below. Focusing the main window is
          // queued at Background priority, so it runs after this update has returned.
          Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
              new Action(new FocusMainWindow(appCtx).Invoke));

          switch (external) {
            case DatasetManagement.ExternalMsg.DatasetLoaded loaded:
              // The dataset arrives as the union's third positional field, while the name and id
              // are named fields.
              var dataset = loaded.Item3;
              var datasetName = loaded.datasetName;
              var datasetId = loaded.datasetId;
              // A fresh cache is made for each load. The same instance goes to the analysis and
              // into DatasetInitialized, so the processed result keeps the cache the analysis
              // filled.
              var ioCache = new DelayCalculation.ScheduleInputsOutputsCache();
              // Progress<T> posts its callback to the synchronization context captured when it is
              // created. ShowCalculationProgress shows progress against the model as it was before this update.
              var progress = new Progress<DelayCalculation.CalculationProgress>(
                  new ShowCalculationProgress(model).Invoke);

              // Cmd.OfAsync.either runs the analysis. The null is F#'s unit argument, the third
              // function maps a completed result to a message, and the fourth maps a thrown
              // exception to ErrorOccurred.
              var analyzeCmd = Cmd.OfAsync.either(
                  new StartDatasetPartitioning(appCtx, model, dataset, datasetId, ioCache, progress),
                  null,
                  new DatasetPartitionedMsg(model, dataset, datasetName, datasetId, ioCache),
                  ErrorOccurredMsg.Instance);

              // The title joins a fixed program name and version with the dataset name; a dataset
              // named "Tower" ends the title with "♢  Tower".
              var title = string.Format("Belrovel Delay Analyzer {0}  ♢  {1}", "0.20.3", datasetName);

              // The progress display is switched on and openProject is cleared in the same step,
              // so later dialog messages are ignored while the analysis command runs.
              return Tuple.Create(new Model(title, model.paneStates, model.ganttColumns,
                  ProcessingDisplay.CalculationProgress, model.dataset, model.timelineListBox,
                  model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled,
                  FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown,
                  model.cancellationSessionManager, model.calculationProgressVM), analyzeCmd);

            case DatasetManagement.ExternalMsg.ErrorOccurred { Item: var error }:
              // The dialog is closed and its error is sent on as a top-level ErrorOccurred, which
              // shows it in a message box.
              return Tuple.Create(new Model(model.title, model.paneStates, model.ganttColumns,
                  model.processingDisplay, model.dataset, model.timelineListBox,
                  model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled,
                  FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown,
                  model.cancellationSessionManager, model.calculationProgressVM),
                  Cmd.OfFunc.result(Msg.NewErrorOccurred(error)));

            default:
              // Any other external result just ends the open flow with no command.
              return Tuple.Create(new Model(model.title, model.paneStates, model.ganttColumns,
                  model.processingDisplay, model.dataset, model.timelineListBox,
                  model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled,
                  FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown,
                  model.cancellationSessionManager, model.calculationProgressVM), Cmd.none<Msg>());
          }
        }

        // Internal dialog messages go to the dialog's own update. Its commands are wrapped back
        // into DatasetManagement messages by Cmd.map, so their results come back through this same
        // case.
        var (openProject, cmd) = DatasetManagement.update(appCtx, subMsg, model.openProjectModel.Value);

        return Tuple.Create(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay,
            model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen,
            model.isNetworkScreenEnabled,
            FSharpValueOption<DatasetManagement.OpenProjectModel>.NewValueSome(openProject),
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
            Cmd.map(WrapDatasetManagementMsg.Instance, cmd));

      case { IsDatasetInitialized: true }:
        // The whole message is passed on, not its unpacked fields.
        return applyProcessedDataset(msg, model, null);

      case Msg.CancelDatasetProcessing { Item: var step }:
        // NoRestoration and RestorePrevTitle both clear the progress display; only the second also
        // puts back the earlier title. A changed backward-pass target and a near-critical edit are
        // put back by their own helpers.
        switch (step) {
          case { IsNoRestoration: true }:
            return Tuple.Create(new Model(model.title, model.paneStates, model.ganttColumns,
                ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox,
                model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
                model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
                Cmd.none<Msg>());
          case RestorationStep.RestorePrevTitle { Item: var prevTitle }:
            return Tuple.Create(new Model(prevTitle, model.paneStates, model.ganttColumns,
                ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox,
                model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
                model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
                Cmd.none<Msg>());
          case { IsRestoreBackwardPassTarget: true }:
            return RestoreBackwardPassTargetStep(model, step, null);
          default:
            return ResetNearCriticalThreshold(model, null);
        }

      case Msg.SelectTimelineNode { Item: var node }:
        // From here on, most cases pass a lambda and the model to ifDatasetExists. Where the
        // lambda runs, it hands the loaded dataset to the case's closure class, which builds the
        // new model and commands; with no dataset loaded, the model comes back unchanged.
        return ifDatasetExists(loaded => {
          return new ApplySelection(model, node).Invoke(loaded);
        }, model);

      case Msg.SelectScreen { Item: var screen }:
        // Only the screen field changes.
        return Tuple.Create(new Model(model.title, model.paneStates, model.ganttColumns,
            model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox,
            screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown,
            model.cancellationSessionManager, model.calculationProgressVM), Cmd.none<Msg>());

      case Msg.GoToReportSection { sectionId: var sectionId }:
        return ifDatasetExists(loaded => {
          return new GoToSection(model, sectionId).Invoke(loaded);
        }, model);

      case Msg.SetLabelsMode { Item: var labelsMode }:
        return ifDatasetExists(loaded => {
          return new SetLabelsMode(model, labelsMode).Invoke(loaded);
        }, model);

      case Msg.SetColorsMode { Item: var colorsMode }:
        return ifDatasetExists(loaded => {
          return new SetColorsMode(model, colorsMode).Invoke(loaded);
        }, model);

      case Msg.SetIsLegendPaneExpanded { Item: var isExpanded }:
        return ifDatasetExists(loaded => {
          return new SetLegendPaneExpanded(model, isExpanded).Invoke(loaded);
        }, model);

      case Msg.SetPartitionScheme { Item: var scheme }:
        return ifDatasetExists(loaded => {
          return new SetPartitionScheme(model, scheme).Invoke(loaded);
        }, model);

      case Msg.SetShowDelayAnnotations { Item: var show }:
        return ifDatasetExists(loaded => {
          return new SetDelayAnnotationsShown(model, show).Invoke(loaded);
        }, model);

      case Msg.SetShowNearCritical { Item: var show }:
        return ifDatasetExists(loaded => {
          return new SetNearCriticalShown(model, show).Invoke(loaded);
        }, model);

      case Msg.SetNearCriticalThreshold { Item: var threshold }:
        return ifDatasetExists(loaded => {
          return new SetThreshold(model, threshold).Invoke(loaded);
        }, model);

      case Msg.SetNodeExpansion { Item1: var node, Item2: var isExpanded }:
        return ifDatasetExists(loaded => {
          return new SetNodeExpanded(model, isExpanded, node).Invoke(loaded);
        }, model);

      case Msg.SetIsFindActive { openSearchAutomatically: var openSearchAutomatically, isActive: var isActive }:
        return ifDatasetExists(loaded => {
          return new SetSearchActive(model, openSearchAutomatically, isActive).Invoke(loaded);
        }, model);

      case Msg.SetActivityToFind { Item1: var activityHandle, focusOnActivity: var focusOnActivity }:
        return ifDatasetExists(loaded => {
          return new UpdateActivityToFind(model, activityHandle, focusOnActivity).Invoke(loaded);
        }, model);

      case Msg.SetTargetActivityView { Item: var viewCode }:
        // A new target starts a reanalysis, which ends in ReanalysisCompletedAfterTargetChanged.
        return ifDatasetExists(loaded => {
          return new SetTargetActivity(appCtx, model, viewCode).Invoke(loaded);
        }, model);

      case { IsStartNearCriticalEdit: true }:
        return ifDatasetExists(loaded => {
          return new StartNearCriticalEditing(model).Invoke(loaded);
        }, model);

      case Msg.EditNearCritical { Item: var threshold }:
        return ifDatasetExists(loaded => {
          return new EditNearCriticalHours(model, threshold).Invoke(loaded);
        }, model);

      case { IsCancelNearCriticalEdit: true }:
        return ifDatasetExists(loaded => {
          return new CancelNearCriticalEditing(model).Invoke(loaded);
        }, model);

      case { IsSubmitNearCriticalEdit: true }:
        // A changed threshold starts a reanalysis, which ends in ReanalysisCompletedAfterNearCriticalEdit.
        return ifDatasetExists(loaded => {
          return new SubmitNearCriticalEditing(appCtx, model).Invoke(loaded);
        }, model);

      case { IsClearNearCritical: true }:
        return ifDatasetExists(loaded => {
          return new ClearNearCritical(model).Invoke(loaded);
        }, model);

      case Msg.UpdatePanes { Item1: var states, setting: var setting, state: var state }:
        // The pane state is written under the key the message carries. The write's result is not
        // checked, so the model takes the new states even if nothing was stored.
        Database.tryWriteGlobalSetting(appCtx.getConnection, setting, Serialization.ScreenPaneState.serialize(state));
        return Tuple.Create(new Model(model.title, states, model.ganttColumns, model.processingDisplay,
            model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen,
            model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager,
            model.calculationProgressVM), Cmd.none<Msg>());

      case Msg.UpdateGanttColumns { Item: var settings }:
        // Gantt columns always use the fixed key "gantt columns". As with panes, the model is
        // updated whatever the write did.
        Database.tryWriteGlobalSetting(appCtx.getConnection, "gantt columns", Serialization.GanttColumns.serialize(settings));
        return Tuple.Create(new Model(model.title, model.paneStates, settings, model.processingDisplay,
            model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen,
            model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager,
            model.calculationProgressVM), Cmd.none<Msg>());

      case Msg.ReanalysisCompletedAfterTargetChanged { Item: var dataset }:
        return ifDatasetExists(loaded => {
          return new ReanalysisCompletedAfterTargetChanged(appCtx, model, dataset).Invoke(loaded);
        }, model);

      case Msg.ReanalysisCompletedAfterNearCriticalEdit { Item: var dataset }:
        return ifDatasetExists(loaded => {
          return new ReanalysisCompletedAfterNearCriticalEdit(appCtx, model, dataset).Invoke(loaded);
        }, model);

      case Msg.SelectNetworkNode { Item: var node }:
        return ifDatasetExists(loaded => {
          return new SelectNetworkNode(model, node).Invoke(loaded);
        }, model);

      case Msg.SetAnnotationPages { Item: var pages }:
        return ifDatasetExists(loaded => {
          return new SetAnnotationPages(model, pages).Invoke(loaded);
        }, model);

      case { IsPrevAnnotationPage: true }:
        return ifDatasetExists(loaded => {
          return new PrevAnnotationPage(model).Invoke(loaded);
        }, model);

      case { IsNextAnnotationPage: true }:
        return ifDatasetExists(loaded => {
          return new NextAnnotationPage(model).Invoke(loaded);
        }, model);

      case Msg.GoToNetworkActivity { Item: var handle }:
        return ifDatasetExists(loaded => {
          return new GoToNetworkActivity(model, handle).Invoke(loaded);
        }, model);

      case Msg.GoToGanttActivity { focusBehavior: var focusBehavior, Item1: var handle }:
        return ifDatasetExists(loaded => {
          return new GoToGanttActivity(model, focusBehavior, handle).Invoke(loaded);
        }, model);

      case Msg.ChangeRevisionSortKey { Item1: var shift, keyNumber: var keyNumber, Item3: var key }:
        return ifDatasetExists(loaded => {
          return new ChangeRevisionSortKey(model, shift, keyNumber, key).Invoke(loaded);
        }, model);

      case Msg.ChangeRevisionSortKeyDirection { Item1: var shift, keyNumber: var keyNumber, Item3: var direction }:
        return ifDatasetExists(loaded => {
          return new ChangeRevisionSortKeyDirection(model, shift, keyNumber, direction).Invoke(loaded);
        }, model);

      case { IsFlushLogs: true }:
        // The logger is flushed on the thread pool and FlushLogsCompleted follows. The display is
        // left as it is, since a flush may run while an analysis shows its progress.
        return Tuple.Create(model,
            Cmd.OfAsync.perform(new FlushLogsAsync(appCtx), null, FlushLogsCompleted.Instance));

      case { IsFlushLogsCompleted: true }:
        // The flush changed nothing in the model, so its completion leaves the model as it is.
        return Tuple.Create(model, Cmd.none<Msg>());

      case { IsExit: true }:
        // isShuttingDown becomes true in the same model that shows "Saving", so the guard at the
        // top applies to every later message. When the logger has closed, or failed to, a ShutDown
        // message is dispatched.
        return Tuple.Create(new Model(model.title, model.paneStates, model.ganttColumns,
              ProcessingDisplay.NewSimpleMessage("Saving"), model.dataset, model.timelineListBox,
              model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
              true, model.cancellationSessionManager, model.calculationProgressVM),
            Cmd.OfAsync.either(new CloseLoggerAsync(appCtx), null, ShutDownMsg.Instance,
                FuncConvert.FromFunc<Exception, Msg>(_ => Msg.ShutDown)));

      case { IsShutDown: true }:
        // Shuts down the WPF application directly from within update; the model returned is
        // unchanged.
        Application.Current.Shutdown();
        return Tuple.Create(model, Cmd.none<Msg>());

      case Msg.ErrorOccurred { Item: var error }:
        // MessageBox.Show is modal, so this update does not return until the user dismisses the
        // error text.
        MessageBox.Show(error.ToString());
        return Tuple.Create(model, Cmd.none<Msg>());

      case Msg.CompoundMsg { Item: var msgs }:
        // Each inner message becomes its own command, batched in list order. Each one goes back
        // through update on its own, so the shutdown guard applies to each.
        return Tuple.Create(model, Cmd.batch<IEnumerable<MsgCmd>, Msg>(msgs.Select(innerMsg => Cmd.OfFunc.result(innerMsg))));

      default:
        // Messages with no case of their own, NoOp among them, leave the model unchanged and
        // start no command.
        return Tuple.Create(model, Cmd.none<Msg>());
    }
  }
}
