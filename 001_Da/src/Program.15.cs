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
        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            if (dataset.but.bua && !isActive)
            {
                dataset.buq.bsp.SetHighlightedVertex(FSharpValueOption<int>.ValueNone, true);
                dataset.bur.bsx.SetHighlightedBar(FSharpValueOption<int>.ValueNone, true);
            }
            else if (!dataset.but.bua && isActive)
            {
                FSharpValueOption<Annotations.ActivityToFind> activityToFind = dataset.but.buc;
                if (activityToFind.Tag != 0)
                {
                    Annotations.ActivityToFind item = activityToFind.Item;
                    if (model.isNetworkScreenEnabled)
                    {
                        dataset.buq.bsp.SetHighlightedVertex(item.bty, true);
                    }

                    dataset.bur.bsx.SetHighlightedBar(item.btz, true);
                }
            }

            Annotations.ActivityFindState previousFindState = dataset.but;
            Annotations.ActivityFindState findState = new Annotations.ActivityFindState(isActive, openSearchAutomatically, previousFindState.buc);
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.bui, dataset.buj, dataset.buk, dataset.bul, dataset.bum, dataset.bun, dataset.buo, dataset.bup, dataset.buq, dataset.bur, dataset.bus, findState)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }

    }

    internal sealed class fc : FSharpFunc<Trees.ActivityGeometry, int>
    {
        [DebuggerNonUserCode()]
        internal fc()
        {
        }

        public override int Invoke(Trees.ActivityGeometry geom)
        {
            return geom.cwf;
        }

        internal static readonly fc avf =
            new fc();
    }

    internal sealed class fd : FSharpFunc<Annotations.ActivityOrWbsNode, bool>
    {
        public int id;
        public int currentWbsNode;
        [DebuggerNonUserCode()]
        internal fd(int id, int currentWbsNode)
        {
            this.id = id;
            this.currentWbsNode = currentWbsNode;
        }

        public override bool Invoke(Annotations.ActivityOrWbsNode wbsNodeOrAct)
        {
            return ((wbsNodeOrAct.bsu != int.MinValue) && (wbsNodeOrAct.bsu == id)) && (wbsNodeOrAct.bst == currentWbsNode);
        }

    }

    internal sealed class fe : FSharpFunc<Annotations.ActivityOrWbsNode, bool>
    {
        public int id;
        [DebuggerNonUserCode()]
        internal fe(int id)
        {
            this.id = id;
        }

        public override bool Invoke(Annotations.ActivityOrWbsNode wbsNodeOrAct)
        {
            return (wbsNodeOrAct.bsu != int.MinValue) && (wbsNodeOrAct.bsu == id);
        }

    }

    internal sealed class ff
    {
        public Model model;
        public Annotations.DatasetModel dataset;
        public ScheduleStructure.alc structure;
        public FSharpValueOption<int> vertexId;
        public FSharpValueOption<int> barId;
        public ff(Model model, Annotations.DatasetModel dataset, ScheduleStructure.alc structure, FSharpValueOption<int> vertexId, FSharpValueOption<int> barId)
        {
            this.model = model;
            this.dataset = dataset;
            this.structure = structure;
            this.vertexId = vertexId;
            this.barId = barId;
        }

        internal void Invoke()
        {
            switch (model.screen.Tag)
            {
                case 2:
                    if (vertexId.Tag != 0)
                    {
                        int vertex = vertexId.Item;
                        if (structure.cum.Tag == 1)
                        {
                            dataset.buq.bsp.FocusOnVertex(vertex);
                        }
                    }
                    break;
                case 3:
                    if (barId.Tag != 0)
                    {
                        int bar = barId.Item;
                        dataset.bur.bsx.FocusOnBar(bar, BarFocusBehavior.FocusOnBar);
                    }
                    break;
            }
        }
    }

    internal sealed class fg : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Model model;
        public FSharpValueOption<ElementHandle> handle;
        public bool focusOnActivity;
        [DebuggerNonUserCode()]
        internal fg(Model model, FSharpValueOption<ElementHandle> handle, bool focusOnActivity)
        {
            this.model = model;
            this.handle = handle;
            this.focusOnActivity = focusOnActivity;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            FSharpValueOption<TimelineNodePtr> timelineNode = dataset.bun.btq;
            if (timelineNode.Tag == 1 && handle.Tag == 1)
            {
                TimelineNodePtr node = timelineNode.Item;
                ElementHandle elementHandle = handle.Item;
                return Program.asw(model, focusOnActivity, dataset, node, elementHandle, null);
            }

            if (dataset.but.bua)
            {
                dataset.buq.bsp.SetHighlightedVertex(FSharpValueOption<int>.ValueNone, true);
                dataset.bur.bsx.SetHighlightedBar(FSharpValueOption<int>.ValueNone, true);
            }

            Annotations.ActivityFindState previousFindState = dataset.but;
            Annotations.ActivityFindState findState = new Annotations.ActivityFindState(previousFindState.bua, previousFindState.bub, FSharpValueOption<Annotations.ActivityToFind>.ValueNone);
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(dataset.bui, dataset.buj, dataset.buk, dataset.bul, dataset.bum, dataset.bun, dataset.buo, dataset.bup, dataset.buq, dataset.bur, dataset.bus, findState)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }
    }

    internal sealed class fh
    {
        public Model model;
        public fh(Model model)
        {
            this.model = model;
        }

        internal void Invoke(DelayCalculation.CalculationProgress progress)
        {
            model.calculationProgressVM.UpdateProperties(progress);
        }
    }

    internal sealed class fi
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public Annotations.DatasetModel dataset;
        public Drarotro.Scheduling.Engine.BackwardPassTarget newTarget;
        public Progress<DelayCalculation.CalculationProgress> progress;
        public fi(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, Drarotro.Scheduling.Engine.BackwardPassTarget newTarget, Progress<DelayCalculation.CalculationProgress> progress)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.dataset = dataset;
            this.newTarget = newTarget;
            this.progress = progress;
        }

        internal Types.Cancellable<DelayCalculation.PartitionedDataset> Invoke()
        {
            return Program.reanalyze(appCtx, model, dataset, new Simulation.SimulationParameters(newTarget, dataset.bum.bzy.bzv.nearCriticalMax), progress);
        }
    }

    internal sealed class fj : FSharpFunc<Unit, FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>>>
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public Annotations.DatasetModel dataset;
        public Drarotro.Scheduling.Engine.BackwardPassTarget newTarget;
        [DebuggerNonUserCode()]
        internal fj(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, Drarotro.Scheduling.Engine.BackwardPassTarget newTarget)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.dataset = dataset;
            this.newTarget = newTarget;
        }

        public override FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>> Invoke(Unit x)
        {
            return FSharpAsync.AwaitTask(Program.RecalculateForBackwardPassTarget(appCtx, model, dataset, newTarget, x));
        }
    }

    internal sealed class fk : FSharpFunc<Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>
    {
        public Annotations.DatasetModel dataset;
        [DebuggerNonUserCode()]
        internal fk(Annotations.DatasetModel dataset)
        {
            this.dataset = dataset;
        }

        public override Msg Invoke(Types.Cancellable<DelayCalculation.PartitionedDataset> partitioned)
        {
            if (partitioned is Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete complete)
            {
                return Msg.NewReanalysisCompletedAfterTargetChanged(complete.Item);
            }

            return Msg.NewCancelDatasetProcessing(RestorationStep.NewRestoreBackwardPassTarget(dataset.buk.bud, dataset.buk.bue));
        }
    }

    internal sealed class fl : FSharpFunc<Exception, Msg>
    {
        [DebuggerNonUserCode()]
        internal fl()
        {
        }

        public override Msg Invoke(Exception error)
        {
            return Msg.NewErrorOccurred(error);
        }

        internal static readonly fl avg =
            new fl();
    }

    internal sealed class fm : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public ElementHandle handle;
        [DebuggerNonUserCode()]
        internal fm(Types.ApplicationContext appCtx, Model model, ElementHandle handle)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.handle = handle;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            Types.GlobalActivityView activityView = dataset.bus.btj.GetActivityView(handle);
            FSharpValueOption<int> activityId = activityView.id;
            Drarotro.Scheduling.Engine.BackwardPassTarget newTarget = (activityId.Tag != 0) ? Drarotro.Scheduling.Engine.BackwardPassTarget.NewActivity(activityId.Item) : Drarotro.Scheduling.Engine.BackwardPassTarget.ProjectFinish;
            Annotations.SimulationSettings previousSettings = dataset.buk;
            Annotations.SimulationSettings settings = new Annotations.SimulationSettings(newTarget, handle, previousSettings.bug, previousSettings.buh);
            Annotations.DatasetModel updatedDataset = new Annotations.DatasetModel(dataset.bui, dataset.buj, settings, dataset.bul, dataset.bum, dataset.bun, dataset.buo, dataset.bup, dataset.buq, dataset.bur, dataset.bus, dataset.but);
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(model.title, model.paneStates, model.ganttColumns, ProcessingDisplay.CalculationProgress, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updatedDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Cmd.OfAsync.either<Unit, Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>(new fj(appCtx, model, dataset, newTarget), null, new fk(dataset), fl.avg));
        }

    }

    internal sealed class fn : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Model model;
        [DebuggerNonUserCode()]
        internal fn(Model model)
        {
            this.model = model;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            string name = model.title;
            PaneStates panes = model.paneStates;
            GanttColumn[] columns = model.ganttColumns;
            ProcessingDisplay processing = model.processingDisplay;
            Guid datasetId = dataset.bui;
            string datasetName = dataset.buj;
            Annotations.SimulationSettings settings = dataset.buk;
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(name, panes, columns, processing, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(datasetId, datasetName, new Annotations.SimulationSettings(settings.bud, settings.bue, true, settings.buh), dataset.bul, dataset.bum, dataset.bun, dataset.buo, dataset.bup, dataset.buq, dataset.bur, dataset.bus, dataset.but)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }
    }

    internal sealed class fo : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Model model;
        public double hours;
        [DebuggerNonUserCode()]
        internal fo(Model model, double hours)
        {
            this.model = model;
            this.hours = hours;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            string name = model.title;
            PaneStates panes = model.paneStates;
            GanttColumn[] columns = model.ganttColumns;
            ProcessingDisplay processing = model.processingDisplay;
            Guid datasetId = dataset.bui;
            string datasetName = dataset.buj;
            Annotations.SimulationSettings settings = dataset.buk;
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(name, panes, columns, processing, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(datasetId, datasetName, new Annotations.SimulationSettings(settings.bud, settings.bue, settings.bug, hours), dataset.bul, dataset.bum, dataset.bun, dataset.buo, dataset.bup, dataset.buq, dataset.bur, dataset.bus, dataset.but)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }
    }

    internal sealed class fp : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Model model;
        [DebuggerNonUserCode()]
        internal fp(Model model)
        {
            this.model = model;
        }

        public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
        {
            double hours = (double)dataset.bum.bzy.bzv.nearCriticalMax / 60.0;
            string name = model.title;
            PaneStates panes = model.paneStates;
            GanttColumn[] columns = model.ganttColumns;
            ProcessingDisplay processing = model.processingDisplay;
            Guid datasetId = dataset.bui;
            string datasetName = dataset.buj;
            Annotations.SimulationSettings settings = dataset.buk;
            return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>(new Model(name, panes, columns, processing, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(new Annotations.DatasetModel(datasetId, datasetName, new Annotations.SimulationSettings(settings.bud, settings.bue, false, hours), dataset.bul, dataset.bum, dataset.bun, dataset.buo, dataset.bup, dataset.buq, dataset.bur, dataset.bus, dataset.but)), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
        }
    }

    internal sealed class fq
    {
        public Model model;
        public fq(Model model)
        {
            this.model = model;
        }

        internal void Invoke(DelayCalculation.CalculationProgress progress)
        {
            model.calculationProgressVM.UpdateProperties(progress);
        }
    }

    internal sealed class fr
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public Annotations.DatasetModel dataset;
        public int nearCriticalMaxMinutes;
        public Progress<DelayCalculation.CalculationProgress> progress;
        public fr(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, int nearCriticalMaxMinutes, Progress<DelayCalculation.CalculationProgress> progress)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.dataset = dataset;
            this.nearCriticalMaxMinutes = nearCriticalMaxMinutes;
            this.progress = progress;
        }

        internal Types.Cancellable<DelayCalculation.PartitionedDataset> Invoke()
        {
            return Program.reanalyze(appCtx, model, dataset, new Simulation.SimulationParameters(dataset.bum.bzy.bzv.target, nearCriticalMaxMinutes), progress);
        }
    }

    internal sealed class fs : FSharpFunc<Unit, FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>>>
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        public Annotations.DatasetModel dataset;
        public int nearCriticalMaxMinutes;
        [DebuggerNonUserCode()]
        internal fs(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset, int nearCriticalMaxMinutes)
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

    internal sealed class ft : FSharpFunc<Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>
    {
        [DebuggerNonUserCode()]
        internal ft()
        {
        }

        public override Msg Invoke(Types.Cancellable<DelayCalculation.PartitionedDataset> partitioned)
        {
            if (partitioned is Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete complete)
            {
                return Msg.NewReanalysisCompletedAfterNearCriticalEdit(complete.Item);
            }

            return Msg.NewCancelDatasetProcessing(RestorationStep.RestoreNearCriticalMax);
        }

        internal static readonly ft avh =
            new ft();
    }

    internal sealed class fu : FSharpFunc<Exception, Msg>
    {
        [DebuggerNonUserCode()]
        internal fu()
        {
        }

        public override Msg Invoke(Exception error)
        {
            return Msg.NewErrorOccurred(error);
        }

        internal static readonly fu avi =
            new fu();
    }

    internal sealed partial class fv : FSharpFunc<Annotations.DatasetModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
    {
        public Types.ApplicationContext appCtx;
        public Model model;
        [DebuggerNonUserCode()]
        internal fv(Types.ApplicationContext appCtx, Model model)
        {
            this.appCtx = appCtx;
            this.model = model;
        }

    }
}
