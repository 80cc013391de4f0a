/*
 * Supplies the small function objects that the main window's Elmish.WPF bindings call to read
 * values from the application model and to turn user input into Program.Msg values. Getters
 * receive either the main Model or, for dataset-scoped bindings, a pair of the main Model and the
 * open DatasetModel. Two-argument setters receive the new view value plus the model and return a
 * message instead of changing anything, so every change passes through the update loop. Each
 * stateless class exposes one shared Instance, while InitClosure alone holds captured state: the
 * application context it passes to Program.init. Checks on processingDisplay and openProjectModel
 * keep find and settings commands inert while processing or while the open-project dialog model
 * exists.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Elmish.WPF;

namespace Da {

  public static partial class Program {

    /// <summary>
    /// Reads the dataset's activityViews from the pair that dataset-scoped bindings receive;
    /// only the dataset half of the pair decides the result.
    /// </summary>
    [Serializable]
    internal sealed class GetGlobalActivityViews : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, Annotations.GlobalActivityViews> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetGlobalActivityViews()
      {}

      public override Annotations.GlobalActivityViews Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg)
      {
        var dataset = tupledArg.Item2;
        return dataset.elementViews.activityViews;
      }

      /// <summary>
      /// The class has no fields, so one shared instance serves every binding that needs this
      /// getter and no closure is allocated per use; the same holds for every Instance below except
      /// InitClosure.
      /// </summary>
      internal static readonly GetGlobalActivityViews Instance = new GetGlobalActivityViews();
    }

    /// <summary>
    /// Returns the dataset's find.openSearchWhenGainingVisibility flag as stored, whether or not a calculation is
    /// running; ToggleFindActive is the member that checks processingDisplay itself.
    /// </summary>
    [Serializable]
    internal sealed class GetFindEnabled : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetFindEnabled()
      {}

      public override bool Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg) {
        var   dataset = tupledArg.Item2;
        return dataset.find.openSearchWhenGainingVisibility;
      }

      internal static readonly GetFindEnabled Instance = new GetFindEnabled();
    }

    /// <summary>
    /// Returns find.isActive as stored; activityToFind may still hold a value while this is false,
    /// which is why HasActivityToFind tests both.
    /// </summary>
    [Serializable]
    internal sealed class GetFindActive : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetFindActive()
      {}

      public override bool Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg) {
        var dataset = tupledArg.Item2;
        return   dataset.find.isActive;
      }

      internal static readonly GetFindActive Instance = new GetFindActive();
    }

    /// <summary>
    /// Setter half of a two-way binding: WPF passes the new bool first and the current pair second,
    /// and the state change is left to the update function via SetIsFindActive. It differs from
    /// ToggleFindActive only in passing false as the second argument.
    /// </summary>
    [Serializable]
    internal sealed class SetFindActive : OptimizedClosures.FSharpFunc<bool, Tuple<Program.Model, Annotations.DatasetModel>, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetFindActive()
      {}

      public override Program.Msg Invoke(bool isActive, Tuple<Program.Model, Annotations.DatasetModel> tupledArg) {
        return Msg.NewSetIsFindActive(isActive, false);
      }

      internal static readonly SetFindActive Instance = new SetFindActive();
    }

    /// <summary>
    /// True only when find is active and activityToFind is ValueSome (Tag 1 of an F# value option).
    /// An active find with ValueNone gives false, and so does a ValueSome left behind while find is
    /// inactive.
    /// </summary>
    [Serializable]
    internal sealed class HasActivityToFind : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal HasActivityToFind()
      {}

      public override bool Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg) {
        var dataset = tupledArg.Item2;
        return dataset.find.isActive && dataset.find.activityToFind.Tag == 1;
      }

      internal static readonly HasActivityToFind Instance = new HasActivityToFind();
    }

    /// <summary>
    /// Flips find only when processingDisplay equals NoProcessing under F# structural equality; in
    /// any other processing state the command still runs but yields NoOp, so the input is dropped.
    /// Example: idle with find inactive gives SetIsFindActive(true, true); the same input while
    /// progress is shown gives NoOp.
    /// </summary>
    [Serializable]
    internal sealed class ToggleFindActive : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ToggleFindActive()
      {}

      public override Program.Msg Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg) {
        var model = tupledArg.Item1;
        var dataset = tupledArg.Item2;
        return ((model.processingDisplay.Equals(ProcessingDisplay.NoProcessing, LanguagePrimitives.GenericEqualityComparer))
                ? Msg.NewSetIsFindActive(!dataset.find.isActive
                                        , true)
                : Msg.NoOp)
        ;
      }

      internal static readonly ToggleFindActive Instance = new ToggleFindActive();
    }

    /// <summary>
    /// Projection that GetActivityToFindHandle passes to ValueOption.Map to reduce an
    /// ActivityToFind to its ElementHandle.
    /// </summary>
    [Serializable]
    internal sealed class GetActivityHandle : FSharpFunc<Annotations.ActivityToFind, Da.Shared.ElementHandle> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetActivityHandle()
      {}

      public override Da.Shared.ElementHandle Invoke(Annotations.ActivityToFind activityToFind) {
        return activityToFind.handle;
      }

      internal static readonly GetActivityHandle Instance = new GetActivityHandle();
    }

    [Serializable]
    internal sealed class GetActivityToFindHandle : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, FSharpValueOption<Da.Shared.ElementHandle>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetActivityToFindHandle()
      {}

      public override FSharpValueOption<Da.Shared.ElementHandle> Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg) {
        var dataset = tupledArg.Item2;
        // ValueSome activity maps to ValueSome of its handle and ValueNone passes through
        // unchanged, so a view with no activity to find receives ValueNone rather than a handle
        // from an empty value.
        return ValueOption.Map<Annotations.ActivityToFind, Da.Shared.ElementHandle>(Program.GetActivityHandle.Instance, dataset.find.activityToFind);
      }

      internal static readonly GetActivityToFindHandle Instance = new GetActivityToFindHandle();
    }

    /// <summary>
    /// Forwards whatever handle the view supplies, including ValueNone when the view clears it, as
    /// SetActivityToFind with true as the second argument; the model in the pair is ignored.
    /// </summary>
    [Serializable]
    internal sealed class SetActivityToFind : OptimizedClosures.FSharpFunc<FSharpValueOption<Da.Shared.ElementHandle>, Tuple<Program.Model, Annotations.DatasetModel>, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetActivityToFind()
      {}

      public override Program.Msg Invoke(FSharpValueOption<Da.Shared.ElementHandle> handle, Tuple<Program.Model, Annotations.DatasetModel> tupledArg) {
        return Msg.NewSetActivityToFind(handle, true);
      }

      internal static readonly SetActivityToFind Instance = new SetActivityToFind();
    }

    /// <summary>
    /// Dataset-scoped getter that reads screen from the main model, so views in the dataset
    /// context see the same value that GetSelectedScreen gives top-level views.
    /// </summary>
    [Serializable]
    internal sealed class GetDatasetSelectedScreen : FSharpFunc<Tuple<Program.Model, Annotations.DatasetModel>, Da.Shared.Screen> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetDatasetSelectedScreen()
      {}

      public override Da.Shared.Screen Invoke(Tuple<Program.Model, Annotations.DatasetModel> tupledArg) {
        var model = tupledArg.Item1;
        return model.screen;
      }

      internal static readonly GetDatasetSelectedScreen Instance = new GetDatasetSelectedScreen();
    }

    /// <summary>
    /// Getter and setter for the timeline pane; the setter rebuilds the whole PaneStates record
    /// because it is replaced as a unit, not edited in place.
    /// </summary>
    [Serializable]
    internal sealed class GetTimelinePane : FSharpFunc<Program.Model, Da.Shared.ScreenPaneState> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetTimelinePane()
      {}

      public override Da.Shared.ScreenPaneState Invoke(Model model) {
        return model.paneStates.timeline;
      }

      internal static readonly GetTimelinePane Instance = new GetTimelinePane();
    }

    [Serializable]
    internal sealed class SetTimelinePane : OptimizedClosures.FSharpFunc<Da.Shared.ScreenPaneState, Program.Model, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetTimelinePane()
      {}

      public override Program.Msg Invoke(Da.Shared.ScreenPaneState state, Program.Model model) {
        var targetPaneStates = model.paneStates;
        // The PaneStates constructor is positional (gantt, ganttDetails, timeline,
        // timelineDetails), so only the third slot takes the new state and the other three are
        // copied from the current model. Reordering these arguments would silently move a state
        // into a different pane. The label string and the state travel inside UpdatePanes
        // alongside the new record.
        return (Msg.NewUpdatePanes(new PaneStates(targetPaneStates.gantt, targetPaneStates.ganttDetails
                                                 , state
                                                 , targetPaneStates.timelineDetails)
                                  , "timeline pane state", state))
                        ;
      }

      internal static readonly SetTimelinePane Instance = new SetTimelinePane();
    }

    [Serializable]
    internal sealed class GetTimelineDetailsPane : FSharpFunc<Model, Da.Shared.ScreenPaneState> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetTimelineDetailsPane()
      {}

      public override Da.Shared.ScreenPaneState Invoke(Model model) {
        return model.paneStates.timelineDetails;
      }

      internal static readonly GetTimelineDetailsPane Instance = new GetTimelineDetailsPane();
    }

    /// <summary>
    /// Same rebuild pattern as SetTimelinePane, but the new state goes into the fourth, last
    /// constructor slot.
    /// </summary>
    [Serializable]
    internal sealed class SetTimelineDetailsPane : OptimizedClosures.FSharpFunc<Da.Shared.ScreenPaneState, Program.Model, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetTimelineDetailsPane()
      {}

      public override Program.Msg Invoke(Da.Shared.ScreenPaneState state, Program.Model model) {
        var targetPaneStates = model.paneStates;
        return (Msg.NewUpdatePanes(new PaneStates(targetPaneStates.gantt, targetPaneStates.ganttDetails
                                                 , targetPaneStates.timeline
                                                 , state)
                                  , "timeline details pane state", state))
                        ;
      }

      internal static readonly SetTimelineDetailsPane Instance = new SetTimelineDetailsPane();
    }

    [Serializable]
    internal sealed class GetGanttPane : FSharpFunc<Program.Model, Da.Shared.ScreenPaneState> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetGanttPane()
      {}

      public override Da.Shared.ScreenPaneState Invoke(Model model) {
        return model.paneStates.gantt;
      }

      internal static readonly GetGanttPane Instance = new GetGanttPane();
    }

    /// <summary>
    /// Same rebuild pattern, with the new state in the first slot and the details and timeline
    /// panes copied unchanged.
    /// </summary>
    [Serializable]
    internal sealed class SetGanttPane : OptimizedClosures.FSharpFunc<Da.Shared.ScreenPaneState, Program.Model, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetGanttPane()
      {}

      public override Program.Msg Invoke(Da.Shared.ScreenPaneState state, Program.Model model) {
        var targetPaneStates = model.paneStates;
        return (Msg.NewUpdatePanes(new PaneStates(state, targetPaneStates.ganttDetails
                                                 , targetPaneStates.timeline
                                                 , targetPaneStates.timelineDetails)
                                  , "gantt pane state", state))
                        ;
      }

      internal static readonly SetGanttPane Instance = new SetGanttPane();
    }

    [Serializable]
    internal sealed class GetGanttDetailsPane : FSharpFunc<Model, Da.Shared.ScreenPaneState> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetGanttDetailsPane()
      {}

      public override Da.Shared.ScreenPaneState Invoke(Model model) {
        return model.paneStates.ganttDetails;
      }

      internal static readonly GetGanttDetailsPane Instance = new GetGanttDetailsPane();
    }

    /// <summary>
    /// Same rebuild pattern, with the new state in the second slot, between gantt and
    /// timeline.
    /// </summary>
    [Serializable]
    internal sealed class SetGanttDetailsPane : OptimizedClosures.FSharpFunc<Da.Shared.ScreenPaneState, Program.Model, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetGanttDetailsPane()
      {}

      public override Program.Msg Invoke(Da.Shared.ScreenPaneState state, Program.Model model) {
        var targetPaneStates = model.paneStates;
        return (Msg.NewUpdatePanes(new PaneStates(targetPaneStates.gantt, state
                                                 , targetPaneStates.timeline
                                                 , targetPaneStates.timelineDetails)
                                  , "gantt details pane state", state))
                        ;
      }

      internal static readonly SetGanttDetailsPane Instance = new SetGanttDetailsPane();
    }

    /// <summary>
    /// Returns the model's array reference; the matching setter never edits it in place but sends
    /// UpdateGanttColumns carrying the array the view hands back.
    /// </summary>
    [Serializable]
    internal sealed class GetGanttColumns : FSharpFunc<Program.Model, Da.Shared.GanttColumn[]> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetGanttColumns()
      {}

      public override Da.Shared.GanttColumn[] Invoke(Model model) {
        return model.ganttColumns;
      }

      internal static readonly GetGanttColumns Instance = new GetGanttColumns();
    }

    [Serializable]
    internal sealed class SetGanttColumns : OptimizedClosures.FSharpFunc<Da.Shared.GanttColumn[], Program.Model, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetGanttColumns()
      {}

      /// <summary>
      /// The model argument is ignored, so the column array is forwarded without any check here.
      /// </summary>
      public override Program.Msg Invoke(Da.Shared.GanttColumn[] cols, Model model) {
        return Msg.NewUpdateGanttColumns(cols);
      }

      internal static readonly SetGanttColumns Instance = new SetGanttColumns();
    }

    /// <summary>
    /// The title is already a string in the model, so no formatting happens on this path.
    /// </summary>
    [Serializable]
    internal sealed class GetWindowTitle : FSharpFunc<Program.Model, string> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetWindowTitle()
      {}

      public override string Invoke(Model model) {
        return model.title;
      }

      internal static readonly GetWindowTitle Instance = new GetWindowTitle();
    }

    [Serializable]
    internal sealed class GetSelectedScreen : FSharpFunc<Program.Model, Da.Shared.Screen> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetSelectedScreen()
      {}

      public override Da.Shared.Screen Invoke(Model model) {
        return model.screen;
      }

      internal static readonly GetSelectedScreen Instance = new GetSelectedScreen();
    }

    /// <summary>
    /// The model is ignored, so this binding imposes no condition on switching screens; the chosen
    /// screen goes into SelectScreen unchanged.
    /// </summary>
    [Serializable]
    internal sealed class SetSelectedScreen : OptimizedClosures.FSharpFunc<Da.Shared.Screen, Program.Model, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SetSelectedScreen()
      {}

      public override Program.Msg Invoke(Da.Shared.Screen screen, Model model) {
        return Msg.NewSelectScreen(screen);
      }

      internal static readonly SetSelectedScreen Instance = new SetSelectedScreen();
    }

    [Serializable]
    internal sealed class GetIsNetworkScreenEnabled : FSharpFunc<Program.Model, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetIsNetworkScreenEnabled()
      {}

      public override bool Invoke(Model model) {
        return model.isNetworkScreenEnabled;
      }

      internal static readonly GetIsNetworkScreenEnabled Instance = new GetIsNetworkScreenEnabled();
    }

    /// <summary>
    /// Projection used by GetDatasetLabel through ValueOption.Map.
    /// </summary>
    [Serializable]
    internal sealed class GetDatasetName : FSharpFunc<Annotations.DatasetModel, string> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetDatasetName()
      {}

      public override string Invoke(Annotations.DatasetModel dataset) {
        return dataset.name;
      }

      internal static readonly GetDatasetName Instance = new GetDatasetName();
    }

    [Serializable]
    internal sealed class GetDatasetLabel : FSharpFunc<Model, string> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetDatasetLabel()
      {}

      public override string Invoke(Model model) {
        // Shows the open dataset's name, or the literal "[open]" when dataset is ValueNone.
        // Example: a dataset whose name is "plans\site.dat" yields that string, while no
        // dataset yields "[open]".
        return (UtilFs.ValueOption.getOrElse<string>("[open]"
                         , ValueOption.Map<Annotations.DatasetModel, string>(GetDatasetName.Instance, model.dataset)
                         ))
                        ;
      }

      internal static readonly GetDatasetLabel Instance = new GetDatasetLabel();
    }

    /// <summary>
    /// Converts an optional dialog model into an Elmish.WPF window state: ValueSome becomes a
    /// visible window bound to that model, and ValueNone closes it.
    /// </summary>
    [Serializable]
    internal sealed class OpenProjectWindowState : FSharpFunc<FSharpValueOption<DatasetManagement.OpenProjectModel>, WindowState<DatasetManagement.OpenProjectModel>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal OpenProjectWindowState()
      {}

      public override WindowState<DatasetManagement.OpenProjectModel> Invoke(FSharpValueOption<DatasetManagement.OpenProjectModel> model) {
        return Elmish.WPF.WindowState.ofVOption<DatasetManagement.OpenProjectModel>(model);
      }

      internal static readonly OpenProjectWindowState Instance = new OpenProjectWindowState();
    }

    [Serializable]
    internal sealed class GetOpenProjectWindowState : FSharpFunc<Program.Model, WindowState<DatasetManagement.OpenProjectModel>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetOpenProjectWindowState()
      {}

      public override WindowState<DatasetManagement.OpenProjectModel> Invoke(Model model) {
        var   openProjectModel = model.openProjectModel;
        // Applies the same ValueSome-to-visible, ValueNone-to-closed conversion directly to the
        // model's openProjectModel, so setting or clearing that field is what opens or closes the
        // dialog.
        return Elmish.WPF.WindowState.ofVOption<DatasetManagement.OpenProjectModel>(openProjectModel);
      }

      internal static readonly GetOpenProjectWindowState Instance = new GetOpenProjectWindowState();
    }

    /// <summary>
    /// Lifts a dialog message into the main Msg type so the dialog's bindings can dispatch into the
    /// single main update loop.
    /// </summary>
    [Serializable]
    internal sealed class WrapDatasetManagementMsg : FSharpFunc<DatasetManagement.Msg, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal WrapDatasetManagementMsg()
      {}

      public override Program.Msg Invoke(DatasetManagement.Msg msg) {
        return Msg.NewDatasetManagement(msg);
      }

      internal static readonly WrapDatasetManagementMsg Instance = new WrapDatasetManagementMsg();
    }

    [Serializable]
    internal sealed class DatasetManagementBindings : FSharpFunc<Unit, FSharpList<Binding<Tuple<Model, DatasetManagement.OpenProjectModel>, DatasetManagement.Msg>>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal DatasetManagementBindings()
      {}

      /// <summary>
      /// Builds the dialog's binding list on each call, with the main Model as the parent half of
      /// the (Model, OpenProjectModel) pair those bindings receive.
      /// </summary>
      public override FSharpList<Binding<Tuple<Model, DatasetManagement.OpenProjectModel>, DatasetManagement.Msg>> Invoke(Unit unitVar) {
        return DatasetManagement.bindings<Model>();
      }

      internal static readonly DatasetManagementBindings Instance = new DatasetManagementBindings();
    }

    [Serializable]
    internal sealed class CreateOpenProjectWindow : FSharpFunc<Unit, Da.Views.OpenProjectWindow> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateOpenProjectWindow()
      {}

      public override Da.Views.OpenProjectWindow Invoke(Unit unitVar0) {
        // A fresh dialog is created on each call. Setting Owner to the main window keeps the
        // dialog above it and closes it along with it. Because this reads Application.Current, it
        // must run on the WPF UI thread after the main window exists.
        var window = new Da.Views.OpenProjectWindow();
        window.Owner = System.Windows.Application.Current.MainWindow;
        return window;
      }

      internal static readonly CreateOpenProjectWindow Instance = new CreateOpenProjectWindow();
    }

    [Serializable]
    internal sealed class IsIdleWithoutOpenProject : FSharpFunc<Model, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IsIdleWithoutOpenProject()
      {}

      public override bool Invoke(Model model) {
        // True only when processingDisplay equals NoProcessing and openProjectModel is ValueNone
        // (Tag 0), that is, when nothing is processing and no open-project dialog model exists.
        return   model.processingDisplay.Equals(ProcessingDisplay.NoProcessing, LanguagePrimitives.GenericEqualityComparer) && (model.openProjectModel.Tag == 0);
      }

      internal static readonly IsIdleWithoutOpenProject Instance = new IsIdleWithoutOpenProject();
    }

    /// <summary>
    /// Returns the controller object stored in the model's timelineListBox field; GetReportTableOfContentsController does the same for
    /// reportTableOfContentsListBox.
    /// </summary>
    [Serializable]
    internal sealed class GetTimelineController : FSharpFunc<Model, Controls.SuperListBoxController> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetTimelineController()
      {}

      public override Controls.SuperListBoxController Invoke(Model model) {
        return model.timelineListBox;
      }

      internal static readonly GetTimelineController Instance = new GetTimelineController();
    }

    [Serializable]
    internal sealed class GetReportTableOfContentsController : FSharpFunc<Model, Controls.SuperListBoxController> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetReportTableOfContentsController()
      {}

      public override Controls.SuperListBoxController Invoke(Model model) {
        return model.reportTableOfContentsListBox;
      }

      internal static readonly GetReportTableOfContentsController Instance = new GetReportTableOfContentsController();
    }

    [Serializable]
    internal sealed class HasDataset : FSharpFunc<Model, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal HasDataset()
      {}

      public override bool Invoke(Model model) {
        // True exactly when a dataset is open.
        return model.dataset.IsSome;
      }

      internal static readonly HasDataset Instance = new HasDataset();
    }

    /// <summary>
    /// Hands the optional dataset to the view; ValueNone means no dataset is open, so
    /// dataset-scoped bindings have no DatasetModel to read.
    /// </summary>
    [Serializable]
    internal sealed class GetDataset : FSharpFunc<Model, FSharpValueOption<Annotations.DatasetModel>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetDataset()
      {}

      public override FSharpValueOption<Annotations.DatasetModel> Invoke(Model model) {
        return model.dataset;
      }

      internal static readonly GetDataset Instance = new GetDataset();
    }

    [Serializable]
    internal sealed class DatasetBindings : FSharpFunc<Unit, FSharpList<Binding<Tuple<Model, Annotations.DatasetModel>, Msg>>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal DatasetBindings()
      {}

      /// <summary>
      /// Returns Program.datasetBindings(), whose bindings take the same (Model, DatasetModel) pair
      /// as the dataset-scoped getters and setters in this file.
      /// </summary>
      public override FSharpList<Binding<Tuple<Model, Annotations.DatasetModel>, Msg>> Invoke(Unit unitVar) {
        return Program.datasetBindings();
      }

      internal static readonly DatasetBindings Instance = new DatasetBindings();
    }

    [Serializable]
    internal sealed class IsProcessing : FSharpFunc<Model, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IsProcessing()
      {}

      public override bool Invoke(Model model) {
        // Exact negation of the NoProcessing test, so every other processingDisplay case,
        // including SimpleMessage and _CalculationProgress, counts as processing.
        return !model.processingDisplay.Equals(ProcessingDisplay.NoProcessing, LanguagePrimitives.GenericEqualityComparer);
      }

      internal static readonly IsProcessing Instance = new IsProcessing();
    }

    [Serializable]
    internal sealed class GetSimpleMessage : FSharpFunc<Model, FSharpValueOption<string>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetSimpleMessage()
      {}

      public override FSharpValueOption<string> Invoke(Model model) {
        var   display = model.processingDisplay;
        // A type test picks out the SimpleMessage union case and returns its text. NoProcessing,
        // calculation progress or any other case gives ValueNone, so message text and progress are
        // never exposed together.
        if (display is ProcessingDisplay.SimpleMessage) {
          ProcessingDisplay.SimpleMessage simpleMessage = (ProcessingDisplay.SimpleMessage)display;
          return FSharpValueOption<string>.NewValueSome(simpleMessage.item);
        }
        else {
          return FSharpValueOption<string>.ValueNone;
        }
      }

      internal static readonly GetSimpleMessage Instance = new GetSimpleMessage();
    }

    [Serializable]
    internal sealed class GetCalculationProgress : FSharpFunc<Model, FSharpValueOption<CalculationProgressVM>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GetCalculationProgress()
      {}

      public override FSharpValueOption<CalculationProgressVM> Invoke(Model model) {
        // calculationProgress is read only in the _CalculationProgress case. In any other case
        // ValueNone is returned, even if that field still holds values from an earlier run.
        if (model.processingDisplay is ProcessingDisplay._CalculationProgress) {
          return FSharpValueOption<CalculationProgressVM>.NewValueSome(model.calculationProgressVM);
        }
        return FSharpValueOption<CalculationProgressVM>.ValueNone;
      }

      internal static readonly GetCalculationProgress Instance = new GetCalculationProgress();
    }

    [Serializable]
    internal sealed class CancelCalculation : FSharpFunc<Model, Program.Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CancelCalculation()
      {}

      public override Program.Msg Invoke(Model model) {
        // Cancellation is requested directly on the session object as a side effect of running the
        // command, so the message returned to the loop is NoOp. Any model change that results must
        // arrive through later messages.
        model.cancellationSessionManager.TryCancelCurrentSession();
        return Msg.NoOp;
      }

      internal static readonly CancelCalculation Instance = new CancelCalculation();
    }

    [Serializable]
    internal sealed class CanChangeReportingSetting : FSharpFunc<Model, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CanChangeReportingSetting()
      {}

      public override bool Invoke(Model model) {
        // Uses the same condition as IsIdleWithoutOpenProject: settings can change only when idle
        // and with no open-project dialog model.
        return   model.processingDisplay.Equals(ProcessingDisplay.NoProcessing, LanguagePrimitives.GenericEqualityComparer) && (model.openProjectModel.Tag == 0);
      }

      internal static readonly CanChangeReportingSetting Instance = new CanChangeReportingSetting();
    }

    [Serializable]
    internal sealed class ChangeReportingSettingMsg : FSharpFunc<Model, Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ChangeReportingSettingMsg()
      {}

      /// <summary>
      /// Always yields the same message; whether the command may run is decided by
      /// CanChangeReportingSetting, not here.
      /// </summary>
      public override Msg Invoke(Model model) {
        return Msg.ChangeReportingSetting;
      }

      internal static readonly ChangeReportingSettingMsg Instance = new ChangeReportingSettingMsg();
    }

    [Serializable]
    internal sealed class FlushLogsMsg : FSharpFunc<Model, Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal FlushLogsMsg()
      {}

      /// <summary>
      /// Always yields FlushLogs regardless of model state, so logs can be flushed even during
      /// processing.
      /// </summary>
      public override Msg Invoke(Model model) {
        return Msg.FlushLogs;
      }

      internal static readonly FlushLogsMsg Instance = new FlushLogsMsg();
    }

    [Serializable]
    internal sealed class ExitUnlessClosing : FSharpFunc<Model, Msg> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ExitUnlessClosing()
      {}

      public override Msg Invoke(Model model) {
        // Once isShuttingDown is set, further close requests yield NoOp, so Exit is not sent twice.
        // Example: the first request with isShuttingDown false gives Exit, and a repeat while it is
        // true gives NoOp.
        return model.isShuttingDown ? Msg.NoOp : Msg.Exit;
      }

      internal static readonly ExitUnlessClosing Instance = new ExitUnlessClosing();
    }

    [Serializable]
    internal sealed class LogElmishError : FSharpFunc<Tuple<string, Exception>, Unit> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal LogElmishError()
      {}

      /// <summary>
      /// Error callback for the Elmish loop, receiving a message description and the exception. It
      /// logs only when no debugger is attached, so under a debugger nothing is recorded here. The
      /// description fills the {msg} placeholder of a structured template. Returning null is how F#
      /// represents unit.
      /// </summary>
      public override Unit Invoke(Tuple<string, Exception> tupledArg) {
        var msg = tupledArg.Item1;
        var ex  = tupledArg.Item2;
        if (!System.Diagnostics.Debugger.IsAttached) {
          Framework.Log.Error<string>(ex, "elmish loop error: {msg}", msg);
        }
        return null;
      }

      internal static readonly LogElmishError Instance = new LogElmishError();
    }

    [Serializable]
    internal sealed class InitClosure : FSharpFunc<Unit, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>>> {
      /// <summary>
      /// The application context captured when the closure is built and passed to every init call.
      /// </summary>
      public Types.ApplicationContext appCtx;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal InitClosure(Types.ApplicationContext appCtx)
      {
        this.appCtx = appCtx;
      }

      public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>> Invoke(Unit unitVar) {
        // Elmish calls this with unit alone, so the captured context is what lets Program.init
        // build the initial model and its startup commands; each call runs init again with the
        // same context.
        return Program.init(appCtx);
      }
    }
  }
}
