/*
 * Connects timeline list selection to the Elmish message loop. SubscribeTimelineSelection is
 * invoked with dispatch and attaches a TimelineSelectionChangedHandler to the controller's
 * SelectionChanged event. That handler turns data-entry selections into SelectTimelineNode
 * messages.
 */
using System;
using Microsoft.FSharp.Core;
using Controls;

namespace Da
{
    public static partial class Program
    {
        internal sealed class TimelineSelectionChangedHandler
        {
            public SuperListBoxController timelineController;
            public FSharpFunc<Msg, Unit> dispatch;

            public TimelineSelectionChangedHandler(SuperListBoxController timelineController, FSharpFunc<Msg, Unit> dispatch)
            {
                this.timelineController = timelineController;
                this.dispatch = dispatch;
            }

            internal void Invoke(SuperListBoxInteractionSource source)
            {
                // Selections from any other interaction source produce no message.
                if (source == SuperListBoxInteractionSource.DataEntry)
                {
                    // SelectedId is read when the event fires, not when the handler is created, so
                    // it reflects the controller's current selection.
                    var selectedId = timelineController.SelectedId;
                    // When nothing is selected no message is sent. Otherwise the id is wrapped
                    // with ValueNone, false and offset mode None.
                    if (selectedId != null) dispatch.Invoke(Msg.NewSelectTimelineNode(FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(new TimelineNodeSelection<FSharpValueOption<int>, bool, int, SuperListBoxSelectionOffsetMode>(
                        FSharpValueOption<int>.ValueNone,
                        false,
                        selectedId.Value,
                        SuperListBoxSelectionOffsetMode.None
                    ))));
                }
            }
        }

        internal sealed class SubscribeTimelineSelection : FSharpFunc<FSharpFunc<Msg, Unit>, Unit>
        {
            public SuperListBoxController timelineController;

            internal SubscribeTimelineSelection(SuperListBoxController timelineController)
            {
                this.timelineController = timelineController;
            }

            public override Unit Invoke(FSharpFunc<Msg, Unit> dispatch)
            {
                // Every call adds a new handler and none is ever removed, so subscribing twice
                // dispatches each change twice.
                timelineController.SelectionChanged += new Action<SuperListBoxInteractionSource>(new TimelineSelectionChangedHandler(timelineController, dispatch).Invoke);
                // Null stands for the F# unit value.
                return null;
            }
        }
    }
}
