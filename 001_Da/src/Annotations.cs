// Annotations: the loaded dataset's model (DatasetModel, 12 fields bui..but) and its parts: simulation settings, timeline, network, Gantt and find states, the schedule element views and their colours.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using static Types;
using UtilFs.Collections;
using Da;
using Da.Shared;

namespace Annotations
{
    /// <summary>The delay annotations of the network view: bsd show them, bse (only ever copied),
    /// bsf the pages, bsg the page on show, bsh the page chosen per timeline node (node id to page
    /// index; edited in place, Program.2). Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class AnnotationState : IEquatable<AnnotationState>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public bool bsd { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public bool bse { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public AnnotationPage[] bsf { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public int bsg { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public Dictionary<int, int> bsh { get; }

        public AnnotationState(bool bsd, bool bse, AnnotationPage[] bsf, int bsg, Dictionary<int, int> bsh)
        {
            this.bsd = bsd; this.bse = bse; this.bsf = bsf; this.bsg = bsg; this.bsh = bsh;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is AnnotationState o && bsd == o.bsd && bse == o.bse && Structural.Eq(comp, bsf, o.bsf) && bsg == o.bsg && Structural.Eq(comp, bsh, o.bsh);
        public bool Equals(AnnotationState obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, bsh));
            h = combineHash(h, bsg);
            h = combineHash(h, Structural.Hash(comp, bsf));
            h = combineHash(h, bse ? 1 : 0);
            return combineHash(h, bsd ? 1 : 0);
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>The network screen's state: bsi legend pane expanded, bsj colours mode, bsk labels
    /// mode, bsl show near-critical, bsm near-critical threshold (minutes), bsn its maximum
    /// (minutes), bso the delay annotations, bsp the drawing control, bsq/bsr the chain labels
    /// already made for labels modes 1 and 2, keyed by first id, chain length and last id (filled
    /// in place, Program.updateVertexLabels).
    /// Record; structural equality (the control and the memos by reference).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class NetworkViewState : IEquatable<NetworkViewState>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public bool bsi { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public ColorsMode bsj { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public LabelsMode bsk { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public bool bsl { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public int bsm { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)] public int bsn { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)] public AnnotationState bso { get; }
        [CompilationMapping(SourceConstructFlags.Field, 7)] public Controls.NetworkControl bsp { get; }
        [CompilationMapping(SourceConstructFlags.Field, 8)] public Dictionary<ValueTuple<int, int, int>, string> bsq { get; }
        [CompilationMapping(SourceConstructFlags.Field, 9)] public Dictionary<ValueTuple<int, int, int, int, int>, string> bsr { get; }

        public NetworkViewState(bool bsi, ColorsMode bsj, LabelsMode bsk, bool bsl, int bsm, int bsn, AnnotationState bso,
            Controls.NetworkControl bsp, Dictionary<ValueTuple<int, int, int>, string> bsq, Dictionary<ValueTuple<int, int, int, int, int>, string> bsr)
        {
            this.bsi = bsi; this.bsj = bsj; this.bsk = bsk; this.bsl = bsl; this.bsm = bsm;
            this.bsn = bsn; this.bso = bso; this.bsp = bsp; this.bsq = bsq; this.bsr = bsr;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is NetworkViewState o && bsi == o.bsi && Structural.Eq(comp, bsj, o.bsj) && Structural.Eq(comp, bsk, o.bsk)
            && bsl == o.bsl && bsm == o.bsm && bsn == o.bsn && Structural.Eq(comp, bso, o.bso)
            && ReferenceEquals(bsp, o.bsp) && ReferenceEquals(bsq, o.bsq) && ReferenceEquals(bsr, o.bsr);
        public bool Equals(NetworkViewState obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, bso));
            h = combineHash(h, bsn);
            h = combineHash(h, bsm);
            h = combineHash(h, bsl ? 1 : 0);
            h = combineHash(h, Structural.Hash(comp, bsk));
            h = combineHash(h, Structural.Hash(comp, bsj));
            return combineHash(h, bsi ? 1 : 0);
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>One entry of a list the find searches: bst the WBS node, bsu the activity
    /// (int.MinValue when the entry is a WBS node).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityOrWbsNode : IEquatable<ActivityOrWbsNode>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int bst { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int bsu { get; }

        public ActivityOrWbsNode(int bst, int bsu) { this.bst = bst; this.bsu = bsu; }

        public bool Equals(ActivityOrWbsNode obj) => obj != null && bst == obj.bst && bsu == obj.bsu;
        public override bool Equals(object obj) => Equals(obj as ActivityOrWbsNode);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityOrWbsNode);
        public override int GetHashCode() => combineHash(combineHash(0, bsu), bst);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>The Gantt screen's state: bsx the drawing control, bsy what it draws, bsz show bar
    /// history, DisplayAnnotations show delay annotations. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GanttViewState : IEquatable<GanttViewState>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Controls.GanttControl bsx { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public GanttRenderInputs bsy { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public bool bsz { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public bool DisplayAnnotations { get; }

        public GanttViewState(Controls.GanttControl bsx, GanttRenderInputs bsy, bool bsz, bool DisplayAnnotations)
        {
            this.bsx = bsx; this.bsy = bsy; this.bsz = bsz; this.DisplayAnnotations = DisplayAnnotations;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is GanttViewState o && ReferenceEquals(bsx, o.bsx) && ReferenceEquals(bsy, o.bsy) && bsz == o.bsz && DisplayAnnotations == o.DisplayAnnotations;
        public bool Equals(GanttViewState obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(0, DisplayAnnotations ? 1 : 0), bsz ? 1 : 0);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>A legend entry of the constraint colours.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityConstraintView : IEquatable<ActivityConstraintView>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public string name { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public Color color { get; }

        public ActivityConstraintView(string name, Color color) { this.name = name; this.color = color; }

        public bool Equals(ActivityConstraintView obj) => obj != null && string.Equals(name, obj.name) && object.Equals(color, obj.color);
        public override bool Equals(object obj) => Equals(obj as ActivityConstraintView);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityConstraintView);
        public override int GetHashCode() => combineHash(combineHash(0, color?.GetHashCode() ?? 0), name?.GetHashCode() ?? 0);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>A legend entry of the date colours: the span [start, finish) and its colour.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimeRangeView : IEquatable<TimeRangeView>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public string label { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public DateTime start { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public DateTime finish { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public Color color { get; }

        public TimeRangeView(string label, DateTime start, DateTime finish, Color color)
        {
            this.label = label; this.start = start; this.finish = finish; this.color = color;
        }

        public bool Equals(TimeRangeView obj) =>
            obj != null && string.Equals(label, obj.label) && start == obj.start && finish == obj.finish && object.Equals(color, obj.color);
        public override bool Equals(object obj) => Equals(obj as TimeRangeView);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as TimeRangeView);
        public override int GetHashCode()
        {
            int h = combineHash(0, color?.GetHashCode() ?? 0);
            h = combineHash(h, finish.GetHashCode());
            h = combineHash(h, start.GetHashCode());
            return combineHash(h, label?.GetHashCode() ?? 0);
        }
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>Colours a date by the span of yearViews it falls in (start and finish date colour
    /// modes); a date before the first span takes the first colour, after the last the last.</summary>
    [Serializable]
    public sealed class TimeColorer
    {
        public TimeColorer(TimeRangeView[] yearViews) { this.yearViews = yearViews; }

        public TimeRangeView[] yearViews { get; }

        public Color GetColor(DateTime date)
        {
            if (yearViews.Length == 0) return Da.Helpers.Colors.gray;
            if (date < yearViews[0].start) return yearViews[0].color;
            foreach (TimeRangeView view in yearViews)
            {
                if (date < view.finish) return view.color;
            }
            return yearViews[yearViews.Length - 1].color;
        }
    }

    /// <summary>The colours of the constraint colour mode, one per constraint kind.</summary>
    public static class ActivityConstraintColors
    {
        public static Color asap { get; } = new Color(0xB0, 0xB0, 0xB0);
        public static Color alap { get; } = new Color(0x80, 0x80, 0x80);
        public static Color startOn { get; } = new Color(0x1F, 0x77, 0xB4);
        public static Color finishOn { get; } = new Color(0xD6, 0x27, 0x28);
        public static Color mandatoryStartOn { get; } = new Color(0x17, 0x3F, 0x5F);
        public static Color mandatoryFinishOn { get; } = new Color(0x8C, 0x16, 0x16);
        public static Color startOnOrAfter { get; } = new Color(0x2C, 0xA0, 0x2C);
        public static Color finishOnOrAfter { get; } = new Color(0xFF, 0x7F, 0x0E);
        public static Color startOnOrBefore { get; } = new Color(0x94, 0x67, 0xBD);
        public static Color finishOnOrBefore { get; } = new Color(0xE3, 0x77, 0xC2);
    }

    /// <summary>The activity views of the whole dataset (one per activity and one for the project
    /// finish), found by element handle or by activity id (ValueNone is the project finish).</summary>
    [Serializable]
    public sealed class GlobalActivityViews
    {
        private readonly Dictionary<ElementHandle, Types.GlobalActivityView> viewsByHandle;
        private readonly TypedIndexArray<ElementHandle> activityHandles;
        private readonly ElementHandle projectFinishHandle;

        public GlobalActivityViews(Dictionary<ElementHandle, Types.GlobalActivityView> viewsByHandle, TypedIndexArray<ElementHandle> activityHandles, ElementHandle projectFinishHandle)
        {
            this.viewsByHandle = viewsByHandle;
            this.activityHandles = activityHandles;
            this.projectFinishHandle = projectFinishHandle;
        }

        public ElementHandle GetActivityElementHandle(FSharpValueOption<int> activityId) =>
            activityId.IsSome ? activityHandles.rawArrayUnsafe[activityId.Item] : projectFinishHandle;

        public Types.GlobalActivityView GetActivityView(ElementHandle handle) => viewsByHandle[handle];

        public Types.GlobalActivityView GetActivityView(FSharpValueOption<int> activityId) => viewsByHandle[GetActivityElementHandle(activityId)];
    }

    /// <summary>The views of the schedule's elements: btj the activity views, btk the calendar
    /// version views (by version view id), cvs the calendar views listed, ConstraintViews the
    /// constraint legend, btn the WBS node views (by node id), body the WBS tree's root, btp the
    /// date colourer. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleElementViews : IEquatable<ScheduleElementViews>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public GlobalActivityViews btj { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<Types.CalendarView> btk { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public Types.CalendarView[] cvs { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public ActivityConstraintView[] ConstraintViews { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public TypedIndexArray<WbsTrees.WbsNodeView> btn { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)] public WbsTrees.WbsNodeView body { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)] public TimeColorer btp { get; }

        public ScheduleElementViews(GlobalActivityViews btj, TypedIndexArray<Types.CalendarView> btk, Types.CalendarView[] cvs,
            ActivityConstraintView[] ConstraintViews, TypedIndexArray<WbsTrees.WbsNodeView> btn, WbsTrees.WbsNodeView body, TimeColorer btp)
        {
            this.btj = btj; this.btk = btk; this.cvs = cvs; this.ConstraintViews = ConstraintViews;
            this.btn = btn; this.body = body; this.btp = btp;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is ScheduleElementViews o && ReferenceEquals(btj, o.btj) && Structural.Eq(comp, btk, o.btk) && Structural.Eq(comp, cvs, o.cvs)
            && Structural.Eq(comp, ConstraintViews, o.ConstraintViews) && Structural.Eq(comp, btn, o.btn) && Structural.Eq(comp, body, o.body)
            && ReferenceEquals(btp, o.btp);
        public bool Equals(ScheduleElementViews obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, body));
            h = combineHash(h, Structural.Hash(comp, ConstraintViews));
            return combineHash(h, Structural.Hash(comp, cvs));
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>Makes the details of a selected timeline node; dcd is the details when no node is
    /// selected.</summary>
    public static class TimelineNodeDetailsModule
    {
        [Serializable]
        private sealed class NoNodeDetails : ITimelineNodeDetails
        {
            public SelectedTimelineNodeDetailsState SelectedState => SelectedTimelineNodeDetailsState.NoEventNode;
        }

        public static ITimelineNodeDetails dcd { get; } = new NoNodeDetails();

        /// <summary>A selected node's details: the node, and the dates it spans (from the schedule's base
        /// date). Every node but a period root is an event node.</summary>
        [Serializable]
        public sealed class NodeDetails : ITimelineNodeDetails
        {
            private static readonly string[] kinds = { "Period", "Instant", "Progress", "Schedule revised", "Schedule event", "Revisions", "Revision" };

            public NodeDetails(TimelineNode node, DateTime start, DateTime finish)
            {
                Node = node; Start = start; Finish = finish;
            }

            public TimelineNode Node { get; }
            public DateTime Start { get; }
            public DateTime Finish { get; }
            public int PeriodId => Node.periodId;
            public string Kind => Node.arg is TimelineNodeType.ScheduleRevisionGroup group ? group.item.ara.ToString()
                : Node.arg is TimelineNodeType.ScheduleRevision revision ? $"{revision.item.ard.kind} {revision.item.ard.target}" : kinds[Node.arg.Tag];

            public SelectedTimelineNodeDetailsState SelectedState =>
                Node.arg.IsPeriodRoot ? SelectedTimelineNodeDetailsState.NoEventNode : SelectedTimelineNodeDetailsState.HasEventNode;

            public override string ToString() => $"{Kind}, period {PeriodId + 1}: {Start:g} - {Finish:g}";
        }

        /// <summary>The details of a selected node, its instants read from the base date.</summary>
        public static ITimelineNodeDetails ofNode(TimelineNode node, DateTime baseDate) =>
            new NodeDetails(node, Drarotro.Scheduling.Calendars.minToDateTime(baseDate, node.startInstant),
                Drarotro.Scheduling.Calendars.minToDateTime(baseDate, node.finishInstant));
    }

    /// <summary>The timeline's state: btq the selected node (pointer), btr/bts the instant on show
    /// and the target finish on show, btt the revision sort keys, btu the selected node's details.
    /// Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineState : IEquatable<TimelineState>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public FSharpValueOption<TimelineNodePtr> btq { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public DateTime btr { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public DateTime bts { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public TimelineModule.RevisionSortKeys btt { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public ITimelineNodeDetails btu { get; }

        public TimelineState(FSharpValueOption<TimelineNodePtr> btq, DateTime btr, DateTime bts, TimelineModule.RevisionSortKeys btt, ITimelineNodeDetails btu)
        {
            this.btq = btq; this.btr = btr; this.bts = bts; this.btt = btt; this.btu = btu;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is TimelineState o && Structural.Eq(comp, btq, o.btq) && btr == o.btr && bts == o.bts
            && Structural.Eq(comp, btt, o.btt) && Structural.Eq(comp, btu, o.btu);
        public bool Equals(TimelineState obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, btu));
            h = combineHash(h, Structural.Hash(comp, btt));
            h = combineHash(h, bts.GetHashCode());
            h = combineHash(h, btr.GetHashCode());
            return combineHash(h, Structural.Hash(comp, btq));
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>The activity the find shows: handle its element, bty its network vertex, btz its
    /// Gantt bar. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityToFind : IEquatable<ActivityToFind>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public ElementHandle handle { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public FSharpValueOption<int> bty { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public FSharpValueOption<int> btz { get; }

        public ActivityToFind(ElementHandle handle, FSharpValueOption<int> bty, FSharpValueOption<int> btz)
        {
            this.handle = handle; this.bty = bty; this.btz = btz;
        }

        public bool Equals(ActivityToFind obj) => obj != null && object.Equals(handle, obj.handle) && bty.Equals(obj.bty) && btz.Equals(obj.btz);
        public override bool Equals(object obj) => Equals(obj as ActivityToFind);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityToFind);
        public override int GetHashCode() =>
            combineHash(combineHash(combineHash(0, btz.GetHashCode()), bty.GetHashCode()), handle?.GetHashCode() ?? 0);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>The find's state: bua active, bub open the search box when the find becomes
    /// visible, buc the activity found. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityFindState : IEquatable<ActivityFindState>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public bool bua { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public bool bub { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public FSharpValueOption<ActivityToFind> buc { get; }

        public ActivityFindState(bool bua, bool bub, FSharpValueOption<ActivityToFind> buc) { this.bua = bua; this.bub = bub; this.buc = buc; }

        public bool Equals(ActivityFindState obj) => obj != null && bua == obj.bua && bub == obj.bub && buc.Equals(obj.buc);
        public override bool Equals(object obj) => Equals(obj as ActivityFindState);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityFindState);
        public override int GetHashCode() => combineHash(combineHash(combineHash(0, buc.GetHashCode()), bub ? 1 : 0), bua ? 1 : 0);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>The settings the dataset was simulated with: bud the backward-pass target, bue the
    /// element it names, bug near-critical edit in progress, buh the near-critical hours being
    /// edited. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SimulationSettings : IEquatable<SimulationSettings>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Drarotro.Scheduling.Engine.BackwardPassTarget bud { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public ElementHandle bue { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public bool bug { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public double buh { get; }

        public SimulationSettings(Drarotro.Scheduling.Engine.BackwardPassTarget bud, ElementHandle bue, bool bug, double buh)
        {
            this.bud = bud; this.bue = bue; this.bug = bug; this.buh = buh;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is SimulationSettings o && Structural.Eq(comp, bud, o.bud) && object.Equals(bue, o.bue) && bug == o.bug && Structural.Eq(comp, buh, o.buh);
        public bool Equals(SimulationSettings obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, buh));
            h = combineHash(h, bug ? 1 : 0);
            h = combineHash(h, bue?.GetHashCode() ?? 0);
            return combineHash(h, Structural.Hash(comp, bud));
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>A loaded and analysed dataset: bui id, buj name, buk simulation settings, bul the
    /// unified schedule, bum the partitioned dataset, bun the timeline state, buo the schedule
    /// inputs/outputs cache, bup the report, buq the network state, bur the Gantt state, bus the
    /// element views, but the find state. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class DatasetModel : IEquatable<DatasetModel>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Guid bui { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string buj { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public SimulationSettings buk { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public Types.UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> bul { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public DelayCalculation.PartitionedDataset bum { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)] public TimelineState bun { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)] public DelayCalculation.ScheduleInputsOutputsCache buo { get; }
        [CompilationMapping(SourceConstructFlags.Field, 7)] public Report.ReportData bup { get; }
        [CompilationMapping(SourceConstructFlags.Field, 8)] public NetworkViewState buq { get; }
        [CompilationMapping(SourceConstructFlags.Field, 9)] public GanttViewState bur { get; }
        [CompilationMapping(SourceConstructFlags.Field, 10)] public ScheduleElementViews bus { get; }
        [CompilationMapping(SourceConstructFlags.Field, 11)] public ActivityFindState but { get; }

        public DatasetModel(Guid bui, string buj, SimulationSettings buk, Types.UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> bul,
            DelayCalculation.PartitionedDataset bum, TimelineState bun, DelayCalculation.ScheduleInputsOutputsCache buo, Report.ReportData bup,
            NetworkViewState buq, GanttViewState bur, ScheduleElementViews bus, ActivityFindState but)
        {
            this.bui = bui; this.buj = buj; this.buk = buk; this.bul = bul; this.bum = bum; this.bun = bun;
            this.buo = buo; this.bup = bup; this.buq = buq; this.bur = bur; this.bus = bus; this.but = but;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is DatasetModel o && bui == o.bui && string.Equals(buj, o.buj) && Structural.Eq(comp, buk, o.buk)
            && Structural.Eq(comp, bul, o.bul) && Structural.Eq(comp, bum, o.bum) && Structural.Eq(comp, bun, o.bun)
            && Structural.Eq(comp, buo, o.buo) && Structural.Eq(comp, bup, o.bup) && Structural.Eq(comp, buq, o.buq)
            && Structural.Eq(comp, bur, o.bur) && Structural.Eq(comp, bus, o.bus) && Structural.Eq(comp, but, o.but);
        public bool Equals(DatasetModel obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        /// <summary>Folds the cheap fields only (the schedule, the partitioned dataset, the cache
        /// and the report are left out); equal models still hash alike.</summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, but));
            h = combineHash(h, Structural.Hash(comp, bur));
            h = combineHash(h, Structural.Hash(comp, buq));
            h = combineHash(h, Structural.Hash(comp, bun));
            h = combineHash(h, Structural.Hash(comp, buk));
            h = combineHash(h, buj?.GetHashCode() ?? 0);
            return combineHash(h, bui.GetHashCode());
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}
