/*
 * Takes each program message with the current model and returns a new model plus the commands to
 * run next, the central update step of the Elmish loop. Most messages either rebuild the immutable
 * Model with one or two fields changed, or act on the loaded dataset's panes and web views and
 * return the model unchanged. Opening a dataset takes several rounds: a dialog model is created,
 * its messages are routed until it reports a result, and then an asynchronous analysis runs and
 * returns a processed or cancelled message. Once shutdown begins, the model's flag blocks all
 * other messages.
 */
using System;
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
    // The ShutDown case sets isShuttingDown, so from then on every message except ShutDown comes
    // back with the model unchanged and no command.
    if (model.isShuttingDown && !Equals(msg, Msg.ShutDown))
      return Tuple.Create(model, Cmd.none<Msg>());

    // Cases without a payload match on the union's IsX properties, and cases with a payload match
    // on the subclass so their fields can be bound. The first matching case wins.
    switch (msg) {
      case { IsBeginProgram: true }:
        // CheckLicense returns a bool here, and the result picks the next message: a pass goes on
        // to OpenDataset, a failure dispatches Exit.
        return Tuple.Create(model, Cmd.OfFunc.result(
            appCtx.licensing.CheckLicense(appCtx.licensingOwner, false, true) ? Msg.OpenDataset : Msg.Exit));

      case { IsManageLicense: true }:
        // Called with the opposite flags from the startup check, and its result is ignored, so
        // this case never changes the model or dispatches anything.
        appCtx.licensing.CheckLicense(appCtx.licensingOwner, true, false);
        return Tuple.Create(model, Cmd.none<Msg>());

      case { IsPromptForTelemetry: true }:
        appCtx.licensing.ShowTelemetryPrompt(appCtx.licensingOwner);
        return Tuple.Create(model, Cmd.none<Msg>());

      case { IsOpenDataset: true }:
        // The licence is checked again on every open request, so a failure at this point still
        // ends in Exit even after a successful start.
        if (!appCtx.licensing.CheckLicense(appCtx.licensingOwner, false, true))
          return Tuple.Create(model, Cmd.OfFunc.result(Msg.Exit));

        // While a dialog model exists, further open requests are ignored, so only one open-project
        // flow runs at a time.
        if (model.openProject.IsSome)
          return Tuple.Create(model, Cmd.none<Msg>());

        // openProject must be set before LoadDialog is dispatched, because the DatasetManagement
        // case drops every sub-message while openProject is empty.
        return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns, model.pageVisibility,
            model.isDebugVisualsEnabled, model.loadedDataset, model.annotateScreenModel, model.screen,
            model.allowPeriodicBackups,
            FSharpValueOption<DatasetManagement.OpenProjectModel>.NewValueSome(DatasetManagement.emptyOpenProjectModel),
            model.isShuttingDown, model.helpScreenModel, model.networkScreenModel),
            Cmd.OfFunc.result(Msg.NewDatasetManagement(DatasetManagement.Msg.LoadDialog)));

      case Msg.DatasetManagement { Item: var subMsg }:
        // Sub-messages that arrive after the open flow ends (openProject cleared) are dropped
        // here, not passed to DatasetManagement.update.
        if (model.openProject.IsNone)
          return Tuple.Create(model, Cmd.none<Msg>());

        if (subMsg is DatasetManagement.Msg.External { Item: var external }) {
          // The window close is queued at Background priority, so it runs after this update has
          // returned, not in the middle of it.
          Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
              new Action(appCtx.closeOpenProjectWindow));

          switch (external) {
            case DatasetManagement.ExternalMsg.DatasetLoaded loaded:
              // The dataset arrives as the union's third positional field, while the name and id
              // are named fields.
              var dataset = loaded.Item3;
              var datasetName = loaded.datasetName;
              var datasetId = loaded.datasetId;
              // A fresh cache is made for each load. The same instance goes to the analysis and
              // into DatasetProcessed, so the processed result keeps the cache the analysis
              // filled.
              var ioCache = new DelayCalculation.ScheduleInputsOutputsCache();
              // Progress<T> posts its callback to the synchronization context captured when it is
              // created. The lambda shows progress against the model as it was before this update.
              var progress = new Progress<DelayCalculation.CalculationProgress>(
                  calcProgress => showCalculationProgress(model, calcProgress));

              // Cmd.OfAsync.either runs the analysis. The null is F#'s unit argument, the third
              // function maps a completed result to a message, and the fourth maps a thrown
              // exception to ErrorOccurred.
              var analyzeCmd = Cmd.OfAsync.either(
                  FuncConvert.FromFunc<Unit, FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>>>(
                      _ => appCtx.analyzeDataset(dataset, datasetId, ioCache, progress)),
                  null,
                  FuncConvert.FromFunc<Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>(result =>
                      result.isCanceled
                          ? Msg.NewCancelDatasetProcessing(RestorationStep.NewRestorePrevTitle(model.programTitle))
                          : Msg.NewDatasetProcessed(dataset, datasetName, datasetId, ioCache, result.result)),
                  FuncConvert.FromFunc<Exception, Msg>(Msg.NewErrorOccurred));

              // The title joins a fixed program name and version with the dataset name; a dataset
              // named "Tower" ends the title with "♢  Tower".
              var title = string.Format("Belrovel Delay Analyzer {0}  ♢  {1}", "0.20.3", datasetName);

              // The progress display is switched on and openProject is cleared in the same step,
              // so later dialog messages are ignored while the analysis command runs.
              return Tuple.Create(new Model(title, model.panes, model.ganttColumns,
                  ProcessingDisplay.CalculationProgress, model.isDebugVisualsEnabled, model.loadedDataset,
                  model.annotateScreenModel, model.screen, model.allowPeriodicBackups,
                  FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown,
                  model.helpScreenModel, model.networkScreenModel), analyzeCmd);

            case DatasetManagement.ExternalMsg.ErrorOccurred { Item: var error }:
              // The dialog is closed and its error is sent on as a top-level ErrorOccurred, which
              // shows it in a message box.
              return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns,
                  model.pageVisibility, model.isDebugVisualsEnabled, model.loadedDataset,
                  model.annotateScreenModel, model.screen, model.allowPeriodicBackups,
                  FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown,
                  model.helpScreenModel, model.networkScreenModel),
                  Cmd.OfFunc.result(Msg.NewErrorOccurred(error)));

            default:
              // Any other external result just ends the open flow with no command.
              return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns,
                  model.pageVisibility, model.isDebugVisualsEnabled, model.loadedDataset,
                  model.annotateScreenModel, model.screen, model.allowPeriodicBackups,
                  FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown,
                  model.helpScreenModel, model.networkScreenModel), Cmd.none<Msg>());
          }
        }

        // Internal dialog messages go to the dialog's own update. Its commands are wrapped back
        // into DatasetManagement messages by Cmd.map, so their results come back through this same
        // case.
        var (openProject2, cmd) = DatasetManagement.update(appCtx, subMsg, model.openProject.Value);

        return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns, model.pageVisibility,
            model.isDebugVisualsEnabled, model.loadedDataset, model.annotateScreenModel, model.screen,
            model.allowPeriodicBackups,
            FSharpValueOption<DatasetManagement.OpenProjectModel>.NewValueSome(openProject2),
            model.isShuttingDown, model.helpScreenModel, model.networkScreenModel),
            Cmd.map(FuncConvert.FromFunc<DatasetManagement.Msg, Msg>(Msg.NewDatasetManagement), cmd));

      case { IsDatasetProcessed: true }:
        // The whole message is passed on, not its unpacked fields.
        return applyProcessedDataset(msg, model, null);

      case Msg.CancelDatasetProcessing { Item: var step }:
        // SimplyCancel and RestorePrevTitle both clear the progress display; only the second also
        // puts back the earlier title. The network step and any other step go to the screen-switch
        // helpers.
        switch (step) {
          case { IsSimplyCancel: true }:
            return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns,
                ProcessingDisplay.NoProcessing, model.isDebugVisualsEnabled, model.loadedDataset,
                model.annotateScreenModel, model.screen, model.allowPeriodicBackups, model.openProject,
                model.isShuttingDown, model.helpScreenModel, model.networkScreenModel),
                Cmd.none<Msg>());
          case RestorationStep.RestorePrevTitle { Item: var prevTitle }:
            return Tuple.Create(new Model(prevTitle, model.panes, model.ganttColumns,
                ProcessingDisplay.NoProcessing, model.isDebugVisualsEnabled, model.loadedDataset,
                model.annotateScreenModel, model.screen, model.allowPeriodicBackups, model.openProject,
                model.isShuttingDown, model.helpScreenModel, model.networkScreenModel),
                Cmd.none<Msg>());
          case { IsSwitchToNetwork: true }:
            return switchToNetwork(model, step, null);
          default:
            return switchToGantt(model, null);
        }

      case Msg.SelectTimelineNode { Item: var node }:
        // From here on, most cases pass a lambda and the model to ifDatasetExists. Where the
        // lambda runs, it changes the loaded file's panes or sends a message to a web view and
        // returns the model as it was, so this state lives outside Model.
        return ifDatasetExists(loaded => {
          loaded.file.withValue(val => val.headerPane.showSelectedActivity(node));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SelectScreen { Item: var screen }:
        // Only the screen field changes, and every screen switch in this method goes through here.
        return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns,
            model.pageVisibility, model.isDebugVisualsEnabled, model.loadedDataset, model.annotateScreenModel,
            screen, model.allowPeriodicBackups, model.openProject, model.isShuttingDown,
            model.helpScreenModel, model.networkScreenModel), Cmd.none<Msg>());

      case Msg.GoToReportSection { sectionId: var sectionId }:
        return ifDatasetExists(loaded => {
          // The section id is handed straight to the report annotations web view as a GoTo
          // message.
          loaded.reportAnnotationsWebView.dispatchUpdate(AnnotateReportWebView.ExternalMsg.NewGoTo(sectionId));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetLabelsMode { Item: var labelsMode }:
        return ifDatasetExists(loaded => {
          // Changing the labels mode changes the Gantt layout, so the view is told to recalculate
          // after the setting is stored.
          loaded.file.withValue(val => val.headerPane.labelsMode.set(val, labelsMode));
          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.RecalculateUi);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetColorsMode { Item: var colorsMode }:
        return ifDatasetExists(loaded => {
          // Unlike the labels mode, a colour change sends no recalculation to the Gantt view.
          loaded.file.withValue(val => val.headerPane.colorsMode.set(val, colorsMode));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetIsLegendPaneExpanded { Item: var isExpanded }:
        return ifDatasetExists(loaded => {
          loaded.file.withValue(val => val.legendPane.isExpanded.set(val, isExpanded));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetPartitionScheme { Item: var scheme }:
        return ifDatasetExists(loaded => {
          // A new partition scheme is stored on the timeline pane, then the Gantt view is
          // recalculated to show it.
          loaded.file.withValue(val => val.timelinePane.partitionScheme.set(val, scheme));
          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.RecalculateUi);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetShowDelayAnnotations { Item: var show }:
        return ifDatasetExists(loaded => {
          loaded.file.withValue(f => f.timelinePane.showDelayAnnotations.set(f, show));
          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.RecalculateUi);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetShowNearCritical { Item: var show }:
        return ifDatasetExists(loaded => {
          loaded.file.withValue(file => {
            // The flag is set before setVisibility runs, so the pane's visibility reflects the new
            // value before the Gantt view recalculates.
            file.timelinePane.showNearCritical.set(file, show);
            file.timelinePane.setVisibility();
          });
          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.RecalculateUi);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetNearCriticalThreshold { Item: var threshold }:
        return ifDatasetExists(loaded => {
          // Only the stored threshold changes here. EditNearCritical is the case that also clears
          // the cache and starts an edit.
          loaded.file.withValue(val => val.timelinePane.nearCriticalThreshold.set(val, threshold));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetNodeExpansion { Item1: var node, Item2: var isExpanded }:
        return ifDatasetExists(loaded => {
          // The expansion state of the node is stored on the file's reportBackground.
          loaded.file.withValue(val => val.reportBackground.setNode(node, isExpanded));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetIsFindActive { openSearchAutomatically: var openSearchAutomatically, isActive: var isActive }:
        return ifDatasetExists(loaded => {
          // When search is not opened automatically, visibility follows isActive. C# prints bools
          // as "True" or "False", so ToLower gives the JavaScript-style 'true' or 'false'.
          if (!openSearchAutomatically) {
            loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.NewRunScript(
                "setSearchVisibility('" + isActive.ToString().ToLower() + "')"));
          }
          else {
            // Opening automatically ignores isActive: the search is shown first, then focus moves
            // to the find-starts-with input.
            loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.NewRunScript("setSearchVisibility('true')"));
            loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.NewRunScript("onFindFocus('find-starts-with')"));
          }

          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetActivityToFind { Item1: var activityHandle, focusOnActivity: var focusOnActivity }:
        return ifDatasetExists(loaded => {
          // With id 42 and focusOnActivity false this builds "setActivityToFind(42,false)". No
          // handle means clearActivityToFind().
          var script = activityHandle.IsSome
              ? $"setActivityToFind({activityHandle.Value.id},{focusOnActivity.ToString().ToLower()})"
              : "clearActivityToFind()";

          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.NewRunScript(script));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetTargetActivityView { Item: var viewCode }:
        return ifDatasetExists(loaded => {
          // appCtx is passed along with the file, so the timeline pane can reach application
          // services while it changes the target view.
          loaded.file.withValue(val => val.timelinePane.setTargetActivityView(appCtx, val, viewCode));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case { IsClearActivityToFind: true }:
        return ifDatasetExists(loaded => {
          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.NewRunScript("clearActivityToFind()"));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.EditNearCritical { Item: var threshold }:
        return ifDatasetExists(loaded => {
          loaded.file.withValue(val => {
            // The schedule cache is cleared before the edit, so entries built under the old
            // threshold are not reused.
            val.ioCache.cache.clear();
            val.timelinePane.editNearCritical(val, threshold);
          });
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case { IsShowAnnotateScreen: true }:
        // Instead of setting the screen directly, this dispatches SelectScreen, so the screen
        // change still goes through that one case.
        return ifDatasetExists(loaded =>
            Tuple.Create(model, Cmd.OfFunc.result(Msg.NewSelectScreen(Screen.AnnotateReport))), model);

      case { IsShowHelpPage: true }:
        return ifDatasetExists(loaded => {
          // The help page is shown through appCtx, and nothing in the model changes.
          appCtx.showHelpPage();
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case { IsRecalculateGantt: true }:
        return ifDatasetExists(loaded => {
          // Forces the Gantt view to recalculate its layout without changing any setting.
          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.RecalculateUi);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.UpdatePanes { Item1: var states, setting: var setting, state: var state }:
        // The pane state is written under the key the message carries. The write's result is not
        // checked, so the model takes the new states even if nothing was stored.
        Database.tryWriteGlobalSetting(appCtx.getConnection, setting, Serialization.ScreenPaneState.serialize(state));
        return Tuple.Create(new Model(model.programTitle, states, model.ganttColumns, model.pageVisibility,
            model.isDebugVisualsEnabled, model.loadedDataset, model.annotateScreenModel, model.screen,
            model.allowPeriodicBackups, model.openProject, model.isShuttingDown, model.helpScreenModel,
            model.networkScreenModel), Cmd.none<Msg>());

      case Msg.UpdateGanttColumns { Item: var settings }:
        // Gantt columns always use the fixed key "gantt columns". As with panes, the model is
        // updated whatever the write did.
        Database.tryWriteGlobalSetting(appCtx.getConnection, "gantt columns", Serialization.GanttColumns.serialize(settings));
        return Tuple.Create(new Model(model.programTitle, model.panes, settings, model.pageVisibility,
            model.isDebugVisualsEnabled, model.loadedDataset, model.annotateScreenModel, model.screen,
            model.allowPeriodicBackups, model.openProject, model.isShuttingDown, model.helpScreenModel,
            model.networkScreenModel), Cmd.none<Msg>());

      case Msg.ReanalysisCompletedAfterTargetChanged { Item: var dataset }:
        return ifDatasetExists(loaded => {
          loaded.file.withValue(file => {
            // The cache is cleared first, the timeline is rebuilt from the reanalysed dataset,
            // visibility is set again, and only then is the Gantt view recalculated.
            file.ioCache.cache.clear();

            file.timelinePane.updateAfterTargetChange(appCtx, file, dataset, model);
            file.timelinePane.setVisibility();
          });

          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.RecalculateUi);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.ReanalysisCompletedAfterNearCriticalEdit { Item: var dataset }:
        return ifDatasetExists(loaded => {
          loaded.file.withValue(file => {
            // Without targeted handles, the near-critical result is applied to the pane itself.
            // With them, it is applied through the selected target timeline node.
            if (!file.timelinePane.targetedHandles.IsSome) {
              file.timelinePane.selfApplyNearCriticalIfTrue(file, dataset, appCtx);
            }
            else {
              file.headerPane.updateTargetTimelineNode(node => {
                // The cache is cleared and the handles are read inside the callback, so both
                // happen when the node is delivered, not when this case runs.
                file.ioCache.cache.clear();
                var finished = file.timelinePane.targetedHandles.Value;

                file.timelinePane.applyTargetedHandleFromBrowse(appCtx, file, dataset, finished, node);
              });
            }
          });

          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.RecalculateUi);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SelectNetworkNode { Item: var node }:
        return ifDatasetExists(loaded => {
          // The chosen network node is shown in the header pane, as timeline nodes are.
          loaded.file.withValue(val => val.headerPane.showSelectedNetwork(node));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.SetAnnotationPages { Item: var pages }:
        return ifDatasetExists(loaded => {
          // The pages are stored on the annotation pane first, so the web view reads the new set
          // when told to refresh.
          loaded.file.withValue(val => val.annotationPane.setPages(pages));
          loaded.reportAnnotationsWebView.dispatchUpdate(AnnotateReportWebView.ExternalMsg.RefreshPages);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case { IsToggleValueAnnotationsInNetwork: true }:
        return ifDatasetExists(loaded => {
          // The network toggles and GoToNetworkActivity change only the network web view, never
          // the model.
          loaded.networkWebView.dispatchUpdate(NetworkWebView.ExternalMsg.ToggleValueAnnotations);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case { IsToggleCriticalPaths: true }:
        return ifDatasetExists(loaded => {
          loaded.networkWebView.dispatchUpdate(NetworkWebView.ExternalMsg.ToggleCriticalPath);
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.GoToNetworkActivity { Item: var handle }:
        return ifDatasetExists(loaded => {
          loaded.networkWebView.dispatchUpdate(NetworkWebView.ExternalMsg.NewGoToActivity(handle));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.GoToGanttActivity { focusBehvaior: var focusBehvaior, Item1: var handle }:
        return ifDatasetExists(loaded => {
          // The focus behaviour from the message is passed to the Gantt view together with the
          // handle.
          loaded.ganttWebView.dispatchUpdate(GanttWebView.ExternalMsg.NewGoToActivity(handle, focusBehvaior));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.ChangeRevisionSortKey { Item1: var shift, keyNumber: var keyNumber, Item3: var key }:
        return ifDatasetExists(loaded => {
          // Both sort-key cases pass shift, keyNumber and the key or direction to the report web
          // view unchanged.
          loaded.reportAnnotationsWebView.dispatchUpdate(
              AnnotateReportWebView.ExternalMsg.NewChangeRevisionSortKey(shift, keyNumber, key));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case Msg.ChangeRevisionSortKeyDirection { Item1: var shift, keyNumber: var keyNumber, Item3: var direction }:
        return ifDatasetExists(loaded => {
          loaded.reportAnnotationsWebView.dispatchUpdate(
              AnnotateReportWebView.ExternalMsg.NewChangeRevisionSortKeyDirection(shift,
                  keyNumber, direction));
          return Tuple.Create(model, Cmd.none<Msg>());
        }, model);

      case { IsSendLogs: true }:
        // A "Sending Logs" message is shown while sendLogsToStaging runs. Its int result is
        // discarded and EmptyMsg is dispatched on completion.
        return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns,
              ProcessingDisplay.NewSimpleMessage("Sending Logs"), model.isDebugVisualsEnabled, model.loadedDataset,
              model.annotateScreenModel, model.screen, model.allowPeriodicBackups, model.openProject,
              model.isShuttingDown, model.helpScreenModel, model.networkScreenModel),
            Cmd.OfAsync.perform(
                FuncConvert.FromFunc<Unit, FSharpAsync<int>>(_ => appCtx.sendLogsToStaging()),
                null,
                FuncConvert.FromFunc<int, Msg>(_ => Msg.EmptyMsg)));

      case { IsCancelSendingLogs: true }:
        // Only the progress display is reset here; the model's other fields are copied unchanged.
        return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns,
              ProcessingDisplay.NoProcessing, model.isDebugVisualsEnabled, model.loadedDataset,
              model.annotateScreenModel, model.screen, model.allowPeriodicBackups, model.openProject,
              model.isShuttingDown, model.helpScreenModel, model.networkScreenModel),
            Cmd.none<Msg>());

      case { IsShutDown: true }:
        // isShuttingDown becomes true in the same model that shows "Saving", so the guard at the
        // top applies to every later message. When performShutdown completes, an Exit message is
        // dispatched.
        return Tuple.Create(new Model(model.programTitle, model.panes, model.ganttColumns,
              ProcessingDisplay.NewSimpleMessage("Saving"), model.isDebugVisualsEnabled, model.loadedDataset,
              model.annotateScreenModel, model.screen, model.allowPeriodicBackups, model.openProject,
              true, model.helpScreenModel, model.networkScreenModel),
            Cmd.OfAsync.perform(
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => appCtx.performShutdown()),
                null,
                FuncConvert.FromFunc<Unit, Msg>(_ => Msg.Exit)));

      case { IsExit: true }:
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
        return Tuple.Create(model, Cmd.batch(msgs.Select(msg2 => Cmd.OfFunc.result(msg2))));

      default:
        // Messages with no case of their own, EmptyMsg among them, leave the model unchanged and
        // start no command.
        return Tuple.Create(model, Cmd.none<Msg>());
    }
  }
}
