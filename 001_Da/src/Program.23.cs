// Program helpers that callers elsewhere name but no file declared; bodies of later issues throw naming the issue.
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Da.Shared;
using Trees;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da
{
    public static partial class Program
    {
        const string Issue10 = "issue 10: Desktop program: timeline, revision sorting, report, annotation pages";
        const string Issue11 = "issue 11: Desktop program: network and Gantt views, near-critical, target activity, WBS tree, find";

        /// <summary>ifDatasetExists for a C# lambda: the same step, with the lambda made an F# function.</summary>
        public static Tuple<Model, Cmd> ifDatasetExists(Func<Annotations.DatasetModel, Tuple<Model, Cmd>> f, Model model) =>
            ifDatasetExists(FuncConvert.FromFunc(f), model);

        /// <summary>The ender a CancellationSession gets from asi: ends the manager's session (ash).</summary>
        [Serializable]
        internal sealed class bl : FSharpFunc<Unit, Unit>
        {
            public CancellationSessionManager manager;
            internal bl(CancellationSessionManager manager) { this.manager = manager; }
            public override Unit Invoke(Unit unitVar) { ash(manager, null); return null; }
        }

        /// <summary>ApplySelection's step for a given selection: the list box, the selected node pointer and its details.</summary>
        internal static Annotations.DatasetModel asv(Model model, FSharpValueOption<rw<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>> props, Annotations.DatasetModel dataset, Unit unitVar) =>
            throw new NotImplementedException(Issue10 + " (asv: select a timeline node)");

        /// <summary>SetActivityToFind with a handle at a selected timeline node: highlights and focuses the activity.</summary>
        internal static Tuple<Model, Cmd> asw(Model model, bool focusOnActivity, Annotations.DatasetModel dataset, TimelineNodePtr node, ElementHandle handle, Unit unitVar) =>
            throw new NotImplementedException(Issue11 + " (asw: find an activity)");

        /// <summary>SelectNetworkNode at a selected timeline node.</summary>
        internal static Tuple<Model, Cmd> asz(Model model, int nodeId, Annotations.DatasetModel dataset, FSharpValueOption<TimelineNodePtr> nodePtr, Unit unitVar) =>
            throw new NotImplementedException(Issue11 + " (asz: select a network node)");

        /// <summary>GoToGanttActivity's focus step; tells whether the marker must be refreshed.</summary>
        internal static bool atc(ActivityFocusBehavior focusBehavior, FSharpValueOption<int> actId, Annotations.DatasetModel dataset, TimelineNodePtr nodePtr, Unit unitVar) =>
            throw new NotImplementedException(Issue11 + " (atc: go to a Gantt activity)");

        /// <summary>SetShowDelayAnnotations for the screen that SetShowForView does not handle itself.</summary>
        internal static Annotations.DatasetModel apa(Annotations.DatasetModel dataset, bool show) =>
            throw new NotImplementedException(Issue11 + " (apa: show delay annotations)");

        /// <summary>A network node click of the second kind at a selected timeline node.</summary>
        internal static FSharpValueOption<Msg> att(Annotations.DatasetModel dataset, NodeClickParameters click, FSharpValueOption<TimelineNodePtr> nodePtr, Unit unitVar) =>
            throw new NotImplementedException(Issue11 + " (att: network node click)");

        /// <summary>Applies one structure-change batch to the network's vertices, edge styles and geometry.</summary>
        internal static void asm(VertexData[] vertices, EdgeStyle[] edgeStyles, bool[] edgeVisibility, Dictionary<int, ActivityGeometry> actGeoLookup, Dictionary<int, RelationshipGeometry> relGeoLookup, ScheduleStructure.StructureChangeBatch batch) =>
            throw new NotImplementedException(Issue11 + " (asm: apply structure changes)");

        internal sealed partial class SetLabelsMode
        {
            public override Tuple<Model, Cmd> Invoke(Annotations.DatasetModel dataset) =>
                throw new NotImplementedException(Issue11 + " (SetLabelsMode)");
        }

        internal sealed partial class SetColorsMode
        {
            public override Tuple<Model, Cmd> Invoke(Annotations.DatasetModel dataset) =>
                throw new NotImplementedException(Issue11 + " (SetColorsMode)");
        }

        internal sealed partial class SetPartitionScheme
        {
            public override Tuple<Model, Cmd> Invoke(Annotations.DatasetModel dataset) =>
                throw new NotImplementedException(Issue10 + " (SetPartitionScheme)");
        }

        internal sealed partial class SetNodeExpanded
        {
            public override Tuple<Model, Cmd> Invoke(Annotations.DatasetModel dataset) =>
                throw new NotImplementedException(Issue11 + " (SetNodeExpanded: WBS tree)");
        }

        internal sealed partial class TimelineNodeRows
        {
            public override TimelineNode[] Invoke(TimelineNodePtr nodePtr) =>
                throw new NotImplementedException(Issue10 + " (TimelineNodeRows: step back)");
        }

        internal sealed partial class TimelineNodeRows2
        {
            public override TimelineNode[] Invoke(TimelineNodePtr nodePtr) =>
                throw new NotImplementedException(Issue10 + " (TimelineNodeRows2: step forward)");
        }
    }
}
