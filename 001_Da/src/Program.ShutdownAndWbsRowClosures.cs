/*
 * Supplies the function objects behind an Elmish.WPF program: one update step that changes a
 * revision sort key direction, the shutdown commands that flush and close the logger, the
 * accessors behind each WBS tree row, and the bindings for the three revision sort key pickers.
 * View bindings receive a tuple whose last item is the state they show (a WbsNodeView or the
 * RevisionSortKeys) and answer either with a value read from it or with a Program.Msg. Messages go
 * to the update loop, which never edits Model or DatasetModel in place: it builds copies that
 * change one field. The shutdown pieces are meant to be chained: the flush is awaited and then
 * turned into FlushLogsCompleted, and closing the logger goes through a TaskBuilder step that may
 * suspend. Most classes hold no state, so each keeps one shared Instance.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Da.Shared;
using Elmish.WPF;
using FSharp.Control.Tasks;
using TaskBuilder = FSharp.Control.Tasks.TaskBuilder;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;


namespace Da
{
    public static partial class Program
    {
        internal sealed partial class ChangeRevisionSortKeyDirection
            : FSharpFunc<Annotations.DatasetModel, Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>>>
        {
            /// <summary>
            /// Runs once the current dataset is known. It reads the current sort keys, asks
            /// TimelineModule for keys with the captured kind, keyNum and keyDir applied, and
            /// rebuilds the dataset around them. It then re-sorts and returns the new Model with an
            /// empty command list, so the update sends no further message.
            /// </summary>
            public override Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>> Invoke(Annotations.DatasetModel dataset)
            {
                var currentSortKeys = dataset.timeline.revisionSortKeys;
                // keyNum chooses which sort key changes. The bindings below send 1, 2 and 3, which
                // match the RevisionSortKeys items structureChangedLevel1, structureChangedLevel2 and structureChangedLevel3 that they read back.
                var updatedSortKeys = TimelineModule.updateRevisionKeyDirection(kind, keyNum, keyDir, currentSortKeys);

                // Every field is copied in constructor order, and the new keys replace only the
                // fourth argument of TimelineState. Moving or dropping an argument would shift
                // values into the wrong fields.
                var updatedDataset = new Annotations.DatasetModel(
                    dataset.id
                    , dataset.name
                    , dataset.simulationSettings
                    ,dataset.schedule
                    ,dataset.partitioned
                    , new Annotations.TimelineState
                    (dataset.timeline.selectedNode
                    , dataset.timeline.renderedInstant
                    , dataset.timeline.renderedTargetFinish
                    , updatedSortKeys
                    , dataset.timeline.selectedNodeDetails)
                    , dataset.cache
                    , dataset.report
                    , dataset.network
                    , dataset.gantt
                    , dataset.elementViews
                    , dataset.find);


                // Its return value is not used. It gets the new keys and this.model.timelineListBox, and that
                // same list box goes unchanged into the returned Model.
                TimelineModule.sortRevisionKind(this.model.timelineListBox, this.kind, updatedSortKeys, dataset.partitioned.timeline);
                // Copies all thirteen Model fields in order and replaces only the fifth with
                // ValueSome(updatedDataset). Even a dataset that was present before ends up wrapped in a new
                // ValueSome.
                return new Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>>(
                    new Program.Model(model.title
                    , model.paneStates
                    , model.ganttColumns
                    , model.processingDisplay
                    , FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updatedDataset)
                    , model.timelineListBox
                    , model.reportTableOfContentsListBox
                    , model.screen
                    , model.isNetworkScreenEnabled
                    , model.openProjectModel
                    , model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>.Empty);

            }
        }

        #region [rgba(200, 26, 0, 0.03)] [WBS] Msg Processing
        /// <summary>
        /// Flushes the application logger held in appCtx.licensing synchronously. The 0 it returns is a
        /// constant and carries no information; it only gives the work an int result.
        /// </summary>
        [Serializable]
        internal sealed class FlushLogsWork
        {
            public Types.ApplicationContext appCtx;

            public FlushLogsWork(Types.ApplicationContext appCtx)
            {
                this.appCtx = appCtx;
            }

            internal int Invoke()
            {
                appCtx.licensing.FlushLogs();
                return 0;
            }
        }

        /// <summary>
        /// Turns the Task&lt;int&gt; from Program.RunBackgroundJob into an F# async. RunBackgroundJob is called as soon as
        /// Invoke runs. AwaitTask only wraps the waiting, and an exception from the task shows up
        /// when the async is awaited.
        /// </summary>
        [Serializable]
        internal sealed class FlushLogsAsync : FSharpFunc<Unit, FSharpAsync<int>>
        {
            public Types.ApplicationContext appCtx;

            internal FlushLogsAsync(Types.ApplicationContext appCtx)
            {
                this.appCtx = appCtx;
            }

            public override FSharpAsync<int> Invoke(Unit unitVar)
            {
                return FSharpAsync.AwaitTask<int>(Program.RunBackgroundJob(appCtx, unitVar));
            }
        }

        /// <summary>
        /// Ignores the int it receives and always yields FlushLogsCompleted, so any result of the
        /// flush, such as 0, leads to the same message.
        /// </summary>
        [Serializable]
        internal sealed class FlushLogsCompleted : FSharpFunc<int, Program.Msg>
        {
            internal FlushLogsCompleted()
            {
            }

            public override Program.Msg Invoke(int result)
            {
                return Program.Msg.FlushLogsCompleted;
            }

            internal static readonly FlushLogsCompleted Instance = new FlushLogsCompleted();
        }

        /// <summary>
        /// Resumes the close step after its awaiter has finished. GetResult rethrows any exception
        /// from the close task before the step ends, and Return(null) stands for F#'s unit value.
        /// </summary>
        [Serializable]
        internal sealed class CloseLoggerContinuation : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            public TaskAwaiter awaiter;

            internal CloseLoggerContinuation(TaskAwaiter awaiter)
            {
                this.awaiter = awaiter;
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unitVar)
            {
                awaiter.GetResult();
                return TaskBuilder.Step<Unit>.NewReturn(null);
            }
        }

        /// <summary>
        /// The body of the task that closes the logger. It calls Close(5000) once and then takes
        /// either a synchronous path or a suspending one.
        /// </summary>
        [Serializable]
        internal sealed class CloseLoggerStep : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            public Types.ApplicationContext appCtx;

            internal CloseLoggerStep(Types.ApplicationContext appCtx)
            {
                this.appCtx = appCtx;
            }

            public override TaskBuilder.Step<Unit> Invoke(Unit unitVar)
            {
                var closing = appCtx.licensing.Close(5000);
                var awaiter = closing.GetAwaiter();
                // If the close task has already completed, its result is read at once and the step
                // ends without scheduling a continuation.
                if (awaiter.IsCompleted)
                {
                    awaiter.GetResult();
                    return TaskBuilder.Step<Unit>.NewReturn(null);
                }
                // Otherwise the builder gets the awaiter together with a continuation that holds a
                // copy of it, so completion is observed through CloseLoggerContinuation.
                return TaskBuilder.Step<Unit>.NewAwait(awaiter, new CloseLoggerContinuation(awaiter));
            }
        }

        /// <summary>
        /// Works like FlushLogsAsync, using the Task&lt;Unit&gt; from Program.RunBackgroundTask. RunBackgroundTask runs when
        /// Invoke is called, and the returned async only waits for it.
        /// </summary>
        [Serializable]
        internal sealed class CloseLoggerAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Types.ApplicationContext appCtx;

            internal CloseLoggerAsync(Types.ApplicationContext appCtx)
            {
                this.appCtx = appCtx;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return FSharpAsync.AwaitTask<Unit>(Program.RunBackgroundTask(appCtx, unitVar));
            }
        }

        /// <summary>
        /// Maps the unit value to the ShutDown message. It has no state and is shared through
        /// Instance.
        /// </summary>
        [Serializable]
        internal sealed class ShutDownMsg : FSharpFunc<Unit, Program.Msg>
        {
            internal ShutDownMsg()
            {
            }

            public override Program.Msg Invoke(Unit unitVar)
            {
                return Program.Msg.ShutDown;
            }

            internal static readonly ShutDownMsg Instance = new ShutDownMsg();
        }

        /// <summary>
        /// Wraps a message in a command that dispatches it right away, so an update can queue
        /// another message, for example after a command's result has been mapped.
        /// </summary>
        [Serializable]
        internal sealed class MsgToCmd : FSharpFunc<Program.Msg, FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>>
        {
            internal MsgToCmd()
            {
            }

            public override FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>> Invoke(Program.Msg msg)
            {
                return Elmish.Cmd.OfFunc.result<Program.Msg>(msg);
            }

            internal static readonly MsgToCmd Instance = new MsgToCmd();
        }
        #endregion

        #region Timeline List Box
        [Serializable]
        internal sealed partial class PreviousTimelineNodeRows : FSharpFunc<TimelineNodePtr, TimelineNode[]>
        {
            /// <summary>
            /// The list box controller captured when the closure was created.
            /// </summary>
            public Controls.SuperListBoxController listBox;
            /// <summary>
            /// A snapshot of the dataset model taken when the closure was created. Later dataset
            /// updates do not change this field.
            /// </summary>
            public Annotations.DatasetModel dataset;

            /// <summary>
            /// Only stores the two captured values, with no checks.
            /// </summary>
            internal PreviousTimelineNodeRows(Controls.SuperListBoxController listBox, Annotations.DatasetModel dataset)
            {
                // Both fields are public and can be set again after construction.
                this.listBox = listBox;
                this.dataset = dataset;
            }
        }

        [Serializable]
        internal sealed partial class NextTimelineNodeRows : FSharpFunc<TimelineNodePtr, TimelineNode[]>
        {
            public Controls.SuperListBoxController listBox;
            public Annotations.DatasetModel dataset;

            internal NextTimelineNodeRows(Controls.SuperListBoxController listBox, Annotations.DatasetModel dataset)
            {
                // Stores the same pair of values that PreviousTimelineNodeRows does.
                this.listBox = listBox;
                this.dataset = dataset;
            }
        }
        #endregion

        #region [rgba(0, 26, 200, 0.03)] [WBS] View Definitions
        /// <summary>
        /// WBS node bindings get a (T, WbsNodeView) pair. This one ignores T and returns the view's
        /// code string.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeDisplayName<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, string>
        {
            internal WbsNodeDisplayName()
            {
            }

            public override string Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg)
            {
                var view = tupledArg.Item2;
                return view.code;
            }

            internal static readonly WbsNodeDisplayName<T> Instance = new WbsNodeDisplayName<T>();
        }

        /// <summary>
        /// Returns the node's isExpanded flag. ToggleWbsNodeExpansion reads and inverts this same flag, so
        /// the displayed state and the toggle always agree.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeIsExpanded<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, bool>
        {
            internal WbsNodeIsExpanded()
            {
            }

            public override bool Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg)
            {
                var view = tupledArg.Item2;
                return view.isExpanded;
            }

            internal static readonly WbsNodeIsExpanded<T> Instance = new WbsNodeIsExpanded<T>();
        }

        /// <summary>
        /// The setter half of a two-way binding. It sends SetNodeExpansion with the node's id
        /// and the value the control supplies. The current isExpanded is not compared, so a value equal to
        /// isExpanded still produces a message.
        /// </summary>
        [Serializable]
        internal sealed class SetWbsNodeExpansion<T> : OptimizedClosures.FSharpFunc<bool, Tuple<T, WbsTrees.WbsNodeView>, Program.Msg>
        {
            internal SetWbsNodeExpansion()
            {
            }

            public override Program.Msg Invoke(bool isExpanded, Tuple<T, WbsTrees.WbsNodeView> tupledArg)
            {
                var view = tupledArg.Item2;
                // With a debugger attached, every call pauses here. Without one the check is false
                // and the message is built straight away.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return Program.Msg.NewSetNodeExpansion(view.id, isExpanded);
            }

            internal static readonly SetWbsNodeExpansion<T> Instance = new SetWbsNodeExpansion<T>();
        }

        /// <summary>
        /// Builds the same message as SetWbsNodeExpansion, but from the node's own state: if isExpanded is
        /// true the message carries false, and if isExpanded is false it carries true.
        /// </summary>
        [Serializable]
        internal sealed class ToggleWbsNodeExpansion<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, Program.Msg>
        {
            internal ToggleWbsNodeExpansion()
            {
            }

            public override Program.Msg Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg)
            {
                var view = tupledArg.Item2;
                return Program.Msg.NewSetNodeExpansion(view.id, !view.isExpanded);
            }

            internal static readonly ToggleWbsNodeExpansion<T> Instance = new ToggleWbsNodeExpansion<T>();
        }

        /// <summary>
        /// Returns the WbsNodeViewModel stored in the node view's viewModel field. The rest of the tuple
        /// is not used.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeViewModelSelector<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeViewModel>
        {
            internal WbsNodeViewModelSelector()
            {
            }

            public override WbsTrees.WbsNodeViewModel Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg)
            {
                var view = tupledArg.Item2;
                return view.viewModel;
            }

            internal static readonly WbsNodeViewModelSelector<T> Instance = new WbsNodeViewModelSelector<T>();
        }

        /// <summary>
        /// Returns the children list of child views. An empty list gives a node with no child rows.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeChildren<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, FSharpList<WbsTrees.WbsNodeView>>
        {
            internal WbsNodeChildren()
            {
            }

            public override FSharpList<WbsTrees.WbsNodeView> Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg)
            {
                var view = tupledArg.Item2;
                return view.children;
            }

            internal static readonly WbsNodeChildren<T> Instance = new WbsNodeChildren<T>();
        }

        /// <summary>
        /// Pairs each child with its parent's T item. For a parent (k, p) and a child c the result
        /// is (k, c), so every node below a root carries that root's T.
        /// </summary>
        [Serializable]
        internal sealed class WbsChildWithParentKey<T> : FSharpFunc<Tuple<Tuple<T, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeView>, Tuple<T, WbsTrees.WbsNodeView>>
        {
            internal WbsChildWithParentKey()
            {
            }

            public override Tuple<T, WbsTrees.WbsNodeView> Invoke(Tuple<Tuple<T, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeView> tupledArg)
            {
                var parent = tupledArg.Item1;
                var child = tupledArg.Item2;
                return new Tuple<T, WbsTrees.WbsNodeView>(parent.Item1, child);
            }

            internal static readonly WbsChildWithParentKey<T> Instance = new WbsChildWithParentKey<T>();
        }

        /// <summary>
        /// Returns id, the same int that the expansion messages use to name the node.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeId<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, int>
        {
            internal WbsNodeId()
            {
            }

            public override int Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg)
            {
                var view = tupledArg.Item2;
                return view.id;
            }

            internal static readonly WbsNodeId<T> Instance = new WbsNodeId<T>();
        }

        /// <summary>
        /// Drops the int from an (int, Msg) pair, so that (3, m) yields m. Messages from indexed
        /// sub-bindings then reach the update unchanged, without their position.
        /// </summary>
        [Serializable]
        internal sealed class IndexedMsgUnwrap : FSharpFunc<Tuple<int, Program.Msg>, Program.Msg>
        {
            internal IndexedMsgUnwrap()
            {
            }

            public override Program.Msg Invoke(Tuple<int, Program.Msg> tupledArg)
            {
                return tupledArg.Item2;
            }

            internal static readonly IndexedMsgUnwrap Instance = new IndexedMsgUnwrap();
        }

        /// <summary>
        /// Delays building the row bindings until one is requested. Each Invoke calls
        /// wbsNodeBindings&lt;T&gt;() again.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeBindingsFactory<T> : FSharpFunc<Unit, FSharpList<Binding<Tuple<T, WbsTrees.WbsNodeView>, Program.Msg>>>
        {
            internal WbsNodeBindingsFactory()
            {
            }

            public override FSharpList<Binding<Tuple<T, WbsTrees.WbsNodeView>, Program.Msg>> Invoke(Unit unitVar)
            {
                return Program.wbsNodeBindings<T>();
            }

            internal static readonly WbsNodeBindingsFactory<T> Instance = new WbsNodeBindingsFactory<T>();
        }

        /// <summary>
        /// Returns depth, a separate field from the id used by WbsNodeId and by the
        /// expansion messages.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeDepth<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, int>
        {
            internal WbsNodeDepth()
            {
            }

            public override int Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg)
            {
                var view = tupledArg.Item2;
                return view.depth;
            }

            internal static readonly WbsNodeDepth<T> Instance = new WbsNodeDepth<T>();
        }
        #endregion

        #region [rgba(200, 0, 0, 0.3)] [WBS] Network Options View
        /// <summary>
        /// Ignores its input and always returns the same shared networkRevisedKeyLabels array.
        /// </summary>
        [Serializable]
        internal sealed class NetworkRevisedKeyLabels<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, string[]>
        {
            internal NetworkRevisedKeyLabels()
            {
            }

            public override string[] Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                return Program.networkRevisedKeyLabels;
            }

            internal static readonly NetworkRevisedKeyLabels<T1, T2> Instance = new NetworkRevisedKeyLabels<T1, T2>();
        }

        /// <summary>
        /// A predicate that is true when a key equals the first item of structureChangedLevel1. It compares with F#
        /// generic equality.
        /// </summary>
        [Serializable]
        internal sealed class FirstSortKeyMatch : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal FirstSortKeyMatch(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                var selected = sortKeys.structureChangedLevel1.Item1;
                return key.Equals(selected, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Finds the position of the current first sort key in networkRevisedKeys.
        /// ArrayModule.FindIndex throws KeyNotFoundException when no element matches, and if
        /// several match it returns the lowest index.
        /// </summary>
        [Serializable]
        internal sealed class FirstSortKeyIndex<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            internal FirstSortKeyIndex()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                var sortKeys = tupledArg.Item2;
                return ArrayModule.FindIndex<RevisionKey>(new FirstSortKeyMatch(sortKeys), Program.networkRevisedKeys);
            }

            internal static readonly FirstSortKeyIndex<T1, T2> Instance = new FirstSortKeyIndex<T1, T2>();
        }

        /// <summary>
        /// Turns a selected index into a key change for key 1, always with StructureChangedKind.
        /// For example, idx 2 picks networkRevisedKeys[2]. An index outside the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        [Serializable]
        internal sealed class FirstSortKeySelection<T1, T2> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Program.Msg>
        {
            internal FirstSortKeySelection()
            {
            }

            public override Program.Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.StructureChangedKind, 1, Program.networkRevisedKeys[idx]);
            }

            internal static readonly FirstSortKeySelection<T1, T2> Instance = new FirstSortKeySelection<T1, T2>();
        }

        /// <summary>
        /// True only when structureChangedLevel1's direction equals Ascending. Every other value reads as false.
        /// </summary>
        [Serializable]
        internal sealed class FirstSortKeyIsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            internal FirstSortKeyIsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                var sortKeys = tupledArg.Item2;
                var direction = sortKeys.structureChangedLevel1.Item2;
                return direction.Equals(RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly FirstSortKeyIsAscending<T1, T2> Instance = new FirstSortKeyIsAscending<T1, T2>();
        }

        /// <summary>
        /// Maps the checkbox value to a direction: true gives Ascending and false gives Descending.
        /// It then sends a direction change for key 1, with the same kind, key number and direction
        /// triple that ChangeRevisionSortKeyDirection passes to updateRevisionKeyDirection.
        /// </summary>
        [Serializable]
        internal sealed class FirstSortKeyDirectionSelection<T1, T2> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Program.Msg>
        {
            internal FirstSortKeyDirectionSelection()
            {
            }

            public override Program.Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                var direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.StructureChangedKind, 1, direction);
            }

            internal static readonly FirstSortKeyDirectionSelection<T1, T2> Instance = new FirstSortKeyDirectionSelection<T1, T2>();
        }

        /// <summary>
        /// The match predicate for key 2: it compares against structureChangedLevel2's key instead of structureChangedLevel1's.
        /// </summary>
        [Serializable]
        internal sealed class SecondSortKeyMatch : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal SecondSortKeyMatch(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                var selected = sortKeys.structureChangedLevel2.Item1;
                return key.Equals(selected, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Locates structureChangedLevel2's key in networkRevisedKeys, with the same KeyNotFoundException case as
        /// FirstSortKeyIndex.
        /// </summary>
        [Serializable]
        internal sealed class SecondSortKeyIndex<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            internal SecondSortKeyIndex()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                var sortKeys = tupledArg.Item2;
                return ArrayModule.FindIndex<RevisionKey>(new SecondSortKeyMatch(sortKeys), Program.networkRevisedKeys);
            }

            internal static readonly SecondSortKeyIndex<T1, T2> Instance = new SecondSortKeyIndex<T1, T2>();
        }

        /// <summary>
        /// Sends key number 2, so picking index idx replaces the second key with
        /// networkRevisedKeys[idx].
        /// </summary>
        [Serializable]
        internal sealed class SecondSortKeySelection<T1, T2> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Program.Msg>
        {
            internal SecondSortKeySelection()
            {
            }

            public override Program.Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                return Program.Msg.NewChangeRevisionSortKey(SyntheticEventKind.StructureChangedKind, 2, Program.networkRevisedKeys[idx]);
            }

            internal static readonly SecondSortKeySelection<T1, T2> Instance = new SecondSortKeySelection<T1, T2>();
        }

        /// <summary>
        /// Reads structureChangedLevel2's direction and reports true only for Ascending.
        /// </summary>
        [Serializable]
        internal sealed class SecondSortKeyIsAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool>
        {
            internal SecondSortKeyIsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                var sortKeys = tupledArg.Item2;
                var direction = sortKeys.structureChangedLevel2.Item2;
                return direction.Equals(RevisionKeyDirection.Ascending, LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly SecondSortKeyIsAscending<T1, T2> Instance = new SecondSortKeyIsAscending<T1, T2>();
        }

        /// <summary>
        /// Same mapping as the first key (true gives Ascending, false gives Descending), addressed
        /// to key number 2.
        /// </summary>
        [Serializable]
        internal sealed class SecondSortKeyDirectionSelection<T1, T2> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Program.Msg>
        {
            internal SecondSortKeyDirectionSelection()
            {
            }

            public override Program.Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                var direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
                return Program.Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.StructureChangedKind, 2, direction);
            }

            internal static readonly SecondSortKeyDirectionSelection<T1, T2> Instance = new SecondSortKeyDirectionSelection<T1, T2>();
        }

        /// <summary>
        /// The match predicate for key 3, comparing against structureChangedLevel3's key.
        /// </summary>
        [Serializable]
        internal sealed class ThirdSortKeyMatch : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal ThirdSortKeyMatch(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                var selected = sortKeys.structureChangedLevel3.Item1;
                return key.Equals(selected, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Locates structureChangedLevel3's key in networkRevisedKeys, and throws KeyNotFoundException when it is
        /// absent.
        /// </summary>
        [Serializable]
        internal sealed class ThirdSortKeyIndex<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int>
        {
            internal ThirdSortKeyIndex()
            {
            }

            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                var sortKeys = tupledArg.Item2;
                return ArrayModule.FindIndex<RevisionKey>(new ThirdSortKeyMatch(sortKeys), Program.networkRevisedKeys);
            }

            internal static readonly ThirdSortKeyIndex<T1, T2> Instance = new ThirdSortKeyIndex<T1, T2>();
        }

        [Serializable]
        internal sealed partial class NetworkKeySelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Program.Msg>
        {
            /// <summary>
            /// Holds no state, like the other selection closures. The index-to-message mapping for
            /// key 3 lives in its Invoke.
            /// </summary>
            internal NetworkKeySelected()
            {
            }
        }
        #endregion
    }
}
