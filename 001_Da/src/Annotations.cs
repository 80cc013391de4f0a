// Annotations: the loaded dataset's model (DatasetModel, 12 fields id..find) and its parts: simulation settings, timeline, network, Gantt and find states, the schedule element views and their colours.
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
    /// <summary>The delay annotations of the network view: whether they are shown, a flag that is only ever copied,
    /// the annotation pages, the index of the page on show, and the page chosen per timeline node (node id to page
    /// index; edited in place, Program.UpdateSteps). Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class AnnotationState : IEquatable<AnnotationState>, IStructuralEquatable
    {
        /// <summary>
        /// CompilationMapping marks each property as an F# record field, and its number gives the
        /// field's place in constructor order. The numbers here run 0 to 4. A new field needs the
        /// next number and a matching constructor parameter.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public bool showAnnotations { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public bool unusedFlag { get; }
        /// <summary>
        /// Nothing in the record checks that currentPageIndex lies within pages. Both are stored
        /// exactly as given.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public AnnotationPage[] pages { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public int currentPageIndex { get; }
        /// <summary>
        /// Maps a timeline node id to a page index. The record holds this dictionary object itself,
        /// and Equals and the hash pass that same object to Structural.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)] public Dictionary<int, int> pageIndexByNode { get; }

        /// <summary>
        /// Assigns each argument unchanged. The array and the dictionary are kept by reference, so
        /// any later change to their contents shows through this record too.
        /// </summary>
        public AnnotationState(bool showAnnotations, bool unusedFlag, AnnotationPage[] pages, int currentPageIndex, Dictionary<int, int> pageIndexByNode)
        {
            this.showAnnotations = showAnnotations; this.unusedFlag = unusedFlag; this.pages = pages; this.currentPageIndex = currentPageIndex; this.pageIndexByNode = pageIndexByNode;
        }

        /// <summary>
        /// Compares field by field with the given comparer: the bools and the index directly, the
        /// array and the dictionary through Structural.Eq. A null obj, or one that is not an
        /// AnnotationState, gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is AnnotationState o && showAnnotations == o.showAnnotations && unusedFlag == o.unusedFlag && Structural.Eq(comp, pages, o.pages) && currentPageIndex == o.currentPageIndex && Structural.Eq(comp, pageIndexByNode, o.pageIndexByNode);
        /// <summary>
        /// The overloads without a comparer pass F#'s equivalence-relation comparer,
        /// GenericEqualityERComparer. GetHashCode() passes GenericEqualityComparer instead.
        /// </summary>
        public bool Equals(AnnotationState obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        /// <summary>
        /// Folds every field into the hash, starting from 0 and taking them last declared first.
        /// Each bool goes in as 1 or 0. Because every field that Equals compares also feeds the
        /// hash, equal states hash alike.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, pageIndexByNode));
            h = combineHash(h, currentPageIndex);
            h = combineHash(h, Structural.Hash(comp, pages));
            h = combineHash(h, unusedFlag ? 1 : 0);
            return combineHash(h, showAnnotations ? 1 : 0);
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>The network screen's state: whether the legend pane is expanded, the colours mode, the labels
    /// mode, whether near-critical activities are shown, the near-critical threshold (minutes) and its maximum
    /// (minutes), the delay annotations, the drawing control, and the chain labels
    /// already made for labels modes 1 and 2, keyed by first id, chain length and last id (filled
    /// in place, Program.updateVertexLabels).
    /// Record; structural equality (the control and the memos by reference).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class NetworkViewState : IEquatable<NetworkViewState>, IStructuralEquatable
    {
        /// <summary>
        /// Fields 0 to 9 follow constructor order. ColorsMode and LabelsMode compare and hash
        /// structurally. The control and the two label dictionaries compare by reference only.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public bool isLegendPaneExpanded { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public ColorsMode colorsMode { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public LabelsMode labelsMode { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public bool showNearCritical { get; }
        /// <summary>
        /// nearCriticalThreshold and nearCriticalMax are stored unchecked. The record does not
        /// require the threshold to be at most the maximum.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)] public int nearCriticalThreshold { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)] public int nearCriticalMax { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)] public AnnotationState annotations { get; }
        [CompilationMapping(SourceConstructFlags.Field, 7)] public Controls.NetworkControl control { get; }
        /// <summary>
        /// chainIdLabels is keyed by a three-int tuple and chainIdAndNameLabels by a five-int
        /// tuple. ValueTuple keys compare and hash by their components, so equal tuples find the
        /// same label.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 8)] public Dictionary<ValueTuple<int, int, int>, string> chainIdLabels { get; }
        [CompilationMapping(SourceConstructFlags.Field, 9)] public Dictionary<ValueTuple<int, int, int, int, int>, string> chainIdAndNameLabels { get; }

        /// <summary>
        /// Keeps every argument as given, including both dictionaries. States built from one
        /// another with the same dictionaries therefore share them.
        /// </summary>
        public NetworkViewState(bool isLegendPaneExpanded, ColorsMode colorsMode, LabelsMode labelsMode, bool showNearCritical, int nearCriticalThreshold, int nearCriticalMax, AnnotationState annotations,
            Controls.NetworkControl control, Dictionary<ValueTuple<int, int, int>, string> chainIdLabels, Dictionary<ValueTuple<int, int, int, int, int>, string> chainIdAndNameLabels)
        {
            this.isLegendPaneExpanded = isLegendPaneExpanded; this.colorsMode = colorsMode; this.labelsMode = labelsMode; this.showNearCritical = showNearCritical; this.nearCriticalThreshold = nearCriticalThreshold;
            this.nearCriticalMax = nearCriticalMax; this.annotations = annotations; this.control = control; this.chainIdLabels = chainIdLabels; this.chainIdAndNameLabels = chainIdAndNameLabels;
        }

        /// <summary>
        /// The control and both dictionaries are compared by reference. Two states whose labels are
        /// equal but held in different dictionary objects are therefore unequal. The other seven
        /// fields compare by value.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is NetworkViewState o && isLegendPaneExpanded == o.isLegendPaneExpanded && Structural.Eq(comp, colorsMode, o.colorsMode) && Structural.Eq(comp, labelsMode, o.labelsMode)
            && showNearCritical == o.showNearCritical && nearCriticalThreshold == o.nearCriticalThreshold && nearCriticalMax == o.nearCriticalMax && Structural.Eq(comp, annotations, o.annotations)
            && ReferenceEquals(control, o.control) && ReferenceEquals(chainIdLabels, o.chainIdLabels) && ReferenceEquals(chainIdAndNameLabels, o.chainIdAndNameLabels);
        public bool Equals(NetworkViewState obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        /// <summary>
        /// Leaves out the control and both dictionaries, the fields Equals compares by reference.
        /// Equal states still hash alike, because they agree on every folded field.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, annotations));
            h = combineHash(h, nearCriticalMax);
            h = combineHash(h, nearCriticalThreshold);
            h = combineHash(h, showNearCritical ? 1 : 0);
            h = combineHash(h, Structural.Hash(comp, labelsMode));
            h = combineHash(h, Structural.Hash(comp, colorsMode));
            return combineHash(h, isLegendPaneExpanded ? 1 : 0);
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>One entry of a list the find searches: wbsNodeId the WBS node, activityId the activity
    /// (int.MinValue when the entry is a WBS node).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityOrWbsNode : IEquatable<ActivityOrWbsNode>, IStructuralEquatable
    {
        /// <summary>
        /// The summary says activityId is int.MinValue for a WBS entry. This type neither sets nor
        /// tests that value.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int wbsNodeId { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public int activityId { get; }

        public ActivityOrWbsNode(int wbsNodeId, int activityId) { this.wbsNodeId = wbsNodeId; this.activityId = activityId; }

        /// <summary>
        /// Ignores any comparer and compares the two ints directly. Null, or an object of another
        /// type passed to the object overloads, gives false.
        /// </summary>
        public bool Equals(ActivityOrWbsNode obj) => obj != null && wbsNodeId == obj.wbsNodeId && activityId == obj.activityId;
        public override bool Equals(object obj) => Equals(obj as ActivityOrWbsNode);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityOrWbsNode);
        /// <summary>
        /// Built from the same two ints that Equals compares, so equal entries hash alike and can
        /// key a dictionary or set.
        /// </summary>
        public override int GetHashCode() => combineHash(combineHash(0, activityId), wbsNodeId);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>The Gantt screen's state: the drawing control, what it draws, whether bar history is shown, and
    /// whether delay annotations are shown. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GanttViewState : IEquatable<GanttViewState>, IStructuralEquatable
    {
        /// <summary>
        /// control and renderInputs compare by reference only and are left out of the hash. The two
        /// bools are the only hashed fields.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Controls.GanttControl control { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public GanttRenderInputs renderInputs { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public bool showBarHistory { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public bool DisplayAnnotations { get; }

        public GanttViewState(Controls.GanttControl control, GanttRenderInputs renderInputs, bool showBarHistory, bool DisplayAnnotations)
        {
            this.control = control; this.renderInputs = renderInputs; this.showBarHistory = showBarHistory; this.DisplayAnnotations = DisplayAnnotations;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is GanttViewState o && ReferenceEquals(control, o.control) && ReferenceEquals(renderInputs, o.renderInputs) && showBarHistory == o.showBarHistory && DisplayAnnotations == o.DisplayAnnotations;
        public bool Equals(GanttViewState obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        /// <summary>
        /// Folds DisplayAnnotations, then showBarHistory. Two states with the same flags but
        /// different controls share a hash yet compare unequal, which a hash allows.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(0, DisplayAnnotations ? 1 : 0), showBarHistory ? 1 : 0);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>A legend entry of the constraint colours.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityConstraintView : IEquatable<ActivityConstraintView>, IStructuralEquatable
    {
        /// <summary>
        /// name and color may be null. Equals uses the static string.Equals and object.Equals, and
        /// the hash counts a null as 0, so a null neither throws nor matches a non-null value.
        /// </summary>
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
        /// <summary>
        /// start and finish are compared with DateTime ==, which looks at ticks and ignores Kind. A
        /// Utc value and a Local value with the same ticks therefore count as equal.
        /// </summary>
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
        /// <summary>
        /// Folds color, finish, start and then label, so every field Equals compares also feeds the
        /// hash. A null color or label adds 0.
        /// </summary>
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
        /// <summary>
        /// Keeps the given array, not a copy. GetColor reads it on each call, so a later change to
        /// its elements changes the colours returned.
        /// </summary>
        public TimeColorer(TimeRangeView[] yearViews) { this.yearViews = yearViews; }

        public TimeRangeView[] yearViews { get; }

        /// <summary>
        /// Returns the colour of the first span whose finish lies after the date, so the spans must
        /// be in ascending order. Example with A [2020-01-01, 2021-01-01) and B [2021-01-01,
        /// 2022-01-01): 2019-06-01 is before A's start and gets A. 2021-06-01 passes A's finish and
        /// stops at B. 2023-01-01 passes both spans and falls through to B, the last one.
        /// </summary>
        public Color GetColor(DateTime date)
        {
            // An empty array has no span to take a colour from, so gray from Da.Helpers.Colors is
            // returned.
            if (yearViews.Length == 0) return Da.Helpers.Colors.gray;
            // A date before the first start gets the first colour without entering the loop.
            if (date < yearViews[0].start) return yearViews[0].color;
            foreach (TimeRangeView view in yearViews)
            {
                // Only finish is tested, never start. A date in a gap between two spans takes the
                // later span's colour. A date exactly at a finish moves on to the next span, which
                // makes finish exclusive.
                if (date < view.finish) return view.color;
            }
            // Reached only when the date is on or after every finish.
            return yearViews[yearViews.Length - 1].color;
        }
    }

    /// <summary>The colours of the constraint colour mode, one per constraint kind.</summary>
    public static class ActivityConstraintColors
    {
        /// <summary>
        /// Each colour is created once, when the class is first used, so every reader gets the same
        /// Color instance for a kind.
        /// </summary>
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
        /// <summary>
        /// Maps an element handle to its view. GetActivityView indexes the dictionary directly, so
        /// an unknown handle throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ElementHandle, Types.GlobalActivityView> viewsByHandle;
        /// <summary>
        /// Holds one handle per activity, with the activity id used as the position. Example:
        /// ValueSome 4 reads the handle at index 4.
        /// </summary>
        private readonly TypedIndexArray<ElementHandle> activityHandles;
        /// <summary>
        /// The handle returned for ValueNone, which stands for the project finish.
        /// </summary>
        private readonly ElementHandle projectFinishHandle;

        public GlobalActivityViews(Dictionary<ElementHandle, Types.GlobalActivityView> viewsByHandle, TypedIndexArray<ElementHandle> activityHandles, ElementHandle projectFinishHandle)
        {
            this.viewsByHandle = viewsByHandle;
            this.activityHandles = activityHandles;
            this.projectFinishHandle = projectFinishHandle;
        }

        /// <summary>
        /// ValueSome reads rawArrayUnsafe at the id, and any range checking comes only from that
        /// access. ValueNone returns projectFinishHandle without touching the array.
        /// </summary>
        public ElementHandle GetActivityElementHandle(FSharpValueOption<int> activityId) =>
            activityId.IsSome ? activityHandles.rawArrayUnsafe[activityId.Item] : projectFinishHandle;

        public Types.GlobalActivityView GetActivityView(ElementHandle handle) => viewsByHandle[handle];

        /// <summary>
        /// Chains the two lookups: the id becomes a handle, then the handle becomes a view. The
        /// failure cases of both lookups therefore apply.
        /// </summary>
        public Types.GlobalActivityView GetActivityView(FSharpValueOption<int> activityId) => viewsByHandle[GetActivityElementHandle(activityId)];
    }

    /// <summary>The views of the schedule's elements: the activity views, the calendar version views (by version
    /// view id), the same calendar views sorted by calendar name and version, the constraint legend, the WBS node
    /// views (by node id), the WBS tree's root, and the date colourer. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleElementViews : IEquatable<ScheduleElementViews>, IStructuralEquatable
    {
        /// <summary>
        /// Fields 0 to 6. activityViews and timeColorer compare by reference, and the other five
        /// compare structurally through Structural.Eq.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public GlobalActivityViews activityViews { get; }
        /// <summary>
        /// calendarViews is indexed by version view id, while sortedCalendarViews holds the same
        /// views in name and version order. Equals compares both, but only the sorted array is
        /// hashed.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<Types.CalendarView> calendarViews { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public Types.CalendarView[] sortedCalendarViews { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public ActivityConstraintView[] ConstraintViews { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public TypedIndexArray<WbsTrees.WbsNodeView> wbsNodeViews { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)] public WbsTrees.WbsNodeView wbsRoot { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)] public TimeColorer timeColorer { get; }

        public ScheduleElementViews(GlobalActivityViews activityViews, TypedIndexArray<Types.CalendarView> calendarViews, Types.CalendarView[] sortedCalendarViews,
            ActivityConstraintView[] ConstraintViews, TypedIndexArray<WbsTrees.WbsNodeView> wbsNodeViews, WbsTrees.WbsNodeView wbsRoot, TimeColorer timeColorer)
        {
            this.activityViews = activityViews; this.calendarViews = calendarViews; this.sortedCalendarViews = sortedCalendarViews; this.ConstraintViews = ConstraintViews;
            this.wbsNodeViews = wbsNodeViews; this.wbsRoot = wbsRoot; this.timeColorer = timeColorer;
        }

        /// <summary>
        /// An activityViews or timeColorer rebuilt with identical content makes two element views
        /// unequal, because both are compared by reference.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is ScheduleElementViews o && ReferenceEquals(activityViews, o.activityViews) && Structural.Eq(comp, calendarViews, o.calendarViews) && Structural.Eq(comp, sortedCalendarViews, o.sortedCalendarViews)
            && Structural.Eq(comp, ConstraintViews, o.ConstraintViews) && Structural.Eq(comp, wbsNodeViews, o.wbsNodeViews) && Structural.Eq(comp, wbsRoot, o.wbsRoot)
            && ReferenceEquals(timeColorer, o.timeColorer);
        public bool Equals(ScheduleElementViews obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        /// <summary>
        /// Hashes wbsRoot, ConstraintViews and sortedCalendarViews only. Equals compares all of
        /// these, so equal element views still hash alike.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, wbsRoot));
            h = combineHash(h, Structural.Hash(comp, ConstraintViews));
            return combineHash(h, Structural.Hash(comp, sortedCalendarViews));
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>Makes the details of a selected timeline node; noNodeSelected is the details when no node is
    /// selected.</summary>
    public static class TimelineNodeDetailsModule
    {
        /// <summary>
        /// Private, so noNodeSelected is its only instance, and its SelectedState is always
        /// NoEventNode.
        /// </summary>
        [Serializable]
        private sealed class NoNodeDetails : ITimelineNodeDetails
        {
            public SelectedTimelineNodeDetailsState SelectedState => SelectedTimelineNodeDetailsState.NoEventNode;
        }

        /// <summary>
        /// One shared instance, made when the module is first used. NoNodeDetails does not override
        /// Equals, so comparing it by object.Equals uses reference equality.
        /// </summary>
        public static ITimelineNodeDetails noNodeSelected { get; } = new NoNodeDetails();

        /// <summary>A selected node's details: the node, and the dates it spans (from the schedule's base
        /// date). Every node but a period root is an event node.</summary>
        [Serializable]
        public sealed class NodeDetails : ITimelineNodeDetails
        {
            /// <summary>
            /// Kind uses this array for every node type except the two schedule revision cases,
            /// indexed by the union case's Tag. The array order must therefore follow the tag order
            /// of TimelineNodeType's cases.
            /// </summary>
            private static readonly string[] kinds = { "Period", "Instant", "Progress", "Schedule revised", "Schedule event", "Revisions", "Revision" };

            public NodeDetails(TimelineNode node, DateTime start, DateTime finish)
            {
                Node = node; Start = start; Finish = finish;
            }

            /// <summary>
            /// Node, Start and Finish are set once in the constructor and are read-only afterwards.
            /// </summary>
            public TimelineNode Node { get; }
            public DateTime Start { get; }
            public DateTime Finish { get; }
            public int PeriodId => Node.periodId;
            /// <summary>
            /// A revision group shows the group's kind. A single revision shows its kind and its
            /// target separated by a space. Any other node type takes the name at its Tag in kinds.
            /// </summary>
            public string Kind => Node.nodeType is TimelineNodeType.ScheduleRevisionGroup group ? group.item.kind.ToString()
                : Node.nodeType is TimelineNodeType.ScheduleRevision revision ? $"{revision.item.revision.kind} {revision.item.revision.target}" : kinds[Node.nodeType.Tag];

            /// <summary>
            /// A selected period root reports NoEventNode, the same state the no-selection details
            /// report.
            /// </summary>
            public SelectedTimelineNodeDetailsState SelectedState =>
                Node.nodeType.IsPeriodRoot ? SelectedTimelineNodeDetailsState.NoEventNode : SelectedTimelineNodeDetailsState.HasEventNode;

            /// <summary>
            /// PeriodId is zero-based, so the shown number is one higher. Example: a Progress node
            /// with periodId 2 prints "Progress, period 3: " and then both dates. The g format
            /// gives short date and short time in the current culture.
            /// </summary>
            public override string ToString() => $"{Kind}, period {PeriodId + 1}: {Start:g} - {Finish:g}";
        }

        /// <summary>The details of a selected node, its instants read from the base date.</summary>
        public static ITimelineNodeDetails ofNode(TimelineNode node, DateTime baseDate) =>
            new NodeDetails(node, Drarotro.Scheduling.Calendars.minToDateTime(baseDate, node.startInstant),
                Drarotro.Scheduling.Calendars.minToDateTime(baseDate, node.finishInstant));
    }

    /// <summary>The timeline's state: the selected node (pointer), the instant on show and the target finish on show,
    /// the revision sort keys, and the selected node's details.
    /// Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineState : IEquatable<TimelineState>, IStructuralEquatable
    {
        /// <summary>
        /// ValueNone when no node is selected. The record does not check that selectedNodeDetails
        /// describes selectedNode.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public FSharpValueOption<TimelineNodePtr> selectedNode { get; }
        /// <summary>
        /// Both instants compare with DateTime == and hash with DateTime.GetHashCode, so both
        /// equality and hash go by ticks.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public DateTime renderedInstant { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public DateTime renderedTargetFinish { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public TimelineModule.RevisionSortKeys revisionSortKeys { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public ITimelineNodeDetails selectedNodeDetails { get; }

        public TimelineState(FSharpValueOption<TimelineNodePtr> selectedNode, DateTime renderedInstant, DateTime renderedTargetFinish, TimelineModule.RevisionSortKeys revisionSortKeys, ITimelineNodeDetails selectedNodeDetails)
        {
            this.selectedNode = selectedNode; this.renderedInstant = renderedInstant; this.renderedTargetFinish = renderedTargetFinish; this.revisionSortKeys = revisionSortKeys; this.selectedNodeDetails = selectedNodeDetails;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is TimelineState o && Structural.Eq(comp, selectedNode, o.selectedNode) && renderedInstant == o.renderedInstant && renderedTargetFinish == o.renderedTargetFinish
            && Structural.Eq(comp, revisionSortKeys, o.revisionSortKeys) && Structural.Eq(comp, selectedNodeDetails, o.selectedNodeDetails);
        public bool Equals(TimelineState obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        /// <summary>
        /// Folds all five fields, last declared first, so every field Equals compares also changes
        /// the hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, selectedNodeDetails));
            h = combineHash(h, Structural.Hash(comp, revisionSortKeys));
            h = combineHash(h, renderedTargetFinish.GetHashCode());
            h = combineHash(h, renderedInstant.GetHashCode());
            return combineHash(h, Structural.Hash(comp, selectedNode));
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>The activity the find shows: handle its element, vertexId its network vertex, barId its
    /// Gantt bar. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityToFind : IEquatable<ActivityToFind>, IStructuralEquatable
    {
        /// <summary>
        /// handle compares through object.Equals, so a null handle equals only null. The hash
        /// counts a null handle as 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public ElementHandle handle { get; }
        /// <summary>
        /// vertexId and barId compare through ValueOption.Equals, so ValueNone equals only
        /// ValueNone.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public FSharpValueOption<int> vertexId { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public FSharpValueOption<int> barId { get; }

        public ActivityToFind(ElementHandle handle, FSharpValueOption<int> vertexId, FSharpValueOption<int> barId)
        {
            this.handle = handle; this.vertexId = vertexId; this.barId = barId;
        }

        public bool Equals(ActivityToFind obj) => obj != null && object.Equals(handle, obj.handle) && vertexId.Equals(obj.vertexId) && barId.Equals(obj.barId);
        public override bool Equals(object obj) => Equals(obj as ActivityToFind);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityToFind);
        public override int GetHashCode() =>
            combineHash(combineHash(combineHash(0, barId.GetHashCode()), vertexId.GetHashCode()), handle?.GetHashCode() ?? 0);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>The find's state: whether the find is active, whether to open the search box when the find becomes
    /// visible, and the activity found. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityFindState : IEquatable<ActivityFindState>, IStructuralEquatable
    {
        /// <summary>
        /// Two independent flags. The record permits all four combinations.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public bool isActive { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public bool openSearchWhenGainingVisibility { get; }
        /// <summary>
        /// ValueNone when no activity is set. A ValueSome compares and hashes through
        /// ActivityToFind's own Equals and GetHashCode.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public FSharpValueOption<ActivityToFind> activityToFind { get; }

        public ActivityFindState(bool isActive, bool openSearchWhenGainingVisibility, FSharpValueOption<ActivityToFind> activityToFind) { this.isActive = isActive; this.openSearchWhenGainingVisibility = openSearchWhenGainingVisibility; this.activityToFind = activityToFind; }

        public bool Equals(ActivityFindState obj) => obj != null && isActive == obj.isActive && openSearchWhenGainingVisibility == obj.openSearchWhenGainingVisibility && activityToFind.Equals(obj.activityToFind);
        public override bool Equals(object obj) => Equals(obj as ActivityFindState);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityFindState);
        /// <summary>
        /// Folds activityToFind, then the search flag, then isActive, covering every field Equals
        /// compares.
        /// </summary>
        public override int GetHashCode() => combineHash(combineHash(combineHash(0, activityToFind.GetHashCode()), openSearchWhenGainingVisibility ? 1 : 0), isActive ? 1 : 0);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>The settings the dataset was simulated with: the backward-pass target, the element it names,
    /// whether a near-critical edit is in progress, and the near-critical hours being edited. Record; structural
    /// equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SimulationSettings : IEquatable<SimulationSettings>, IStructuralEquatable
    {
        /// <summary>
        /// target goes through Structural.Eq with the given comparer, while targetElement uses
        /// object.Equals, which ignores the comparer.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Drarotro.Scheduling.Engine.BackwardPassTarget target { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public ElementHandle targetElement { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public bool isEditingNearCritical { get; }
        /// <summary>
        /// A double whose equality is left to the comparer passed in. The parameterless Equals
        /// passes the ER comparer, and GetHashCode() passes GenericEqualityComparer.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)] public double nearCriticalHours { get; }

        public SimulationSettings(Drarotro.Scheduling.Engine.BackwardPassTarget target, ElementHandle targetElement, bool isEditingNearCritical, double nearCriticalHours)
        {
            this.target = target; this.targetElement = targetElement; this.isEditingNearCritical = isEditingNearCritical; this.nearCriticalHours = nearCriticalHours;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is SimulationSettings o && Structural.Eq(comp, target, o.target) && object.Equals(targetElement, o.targetElement) && isEditingNearCritical == o.isEditingNearCritical && Structural.Eq(comp, nearCriticalHours, o.nearCriticalHours);
        public bool Equals(SimulationSettings obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, nearCriticalHours));
            h = combineHash(h, isEditingNearCritical ? 1 : 0);
            h = combineHash(h, targetElement?.GetHashCode() ?? 0);
            return combineHash(h, Structural.Hash(comp, target));
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>A loaded and analysed dataset: its id and name, the simulation settings, the unified schedule, the
    /// partitioned dataset, the timeline state, the schedule inputs/outputs cache, the report, the network and Gantt
    /// states, the element views and the find state. Record; structural equality.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class DatasetModel : IEquatable<DatasetModel>, IStructuralEquatable
    {
        /// <summary>
        /// The Guid compares with ==. The name uses the static string.Equals, which is ordinal and
        /// null-safe.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Guid id { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string name { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public SimulationSettings simulationSettings { get; }
        /// <summary>
        /// schedule, partitioned, cache and report are compared in Equals through Structural.Eq but
        /// left out of the hash.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)] public Types.UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> schedule { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public DelayCalculation.PartitionedDataset partitioned { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)] public TimelineState timeline { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)] public DelayCalculation.ScheduleInputsOutputsCache cache { get; }
        [CompilationMapping(SourceConstructFlags.Field, 7)] public Report.ReportData report { get; }
        [CompilationMapping(SourceConstructFlags.Field, 8)] public NetworkViewState network { get; }
        [CompilationMapping(SourceConstructFlags.Field, 9)] public GanttViewState gantt { get; }
        [CompilationMapping(SourceConstructFlags.Field, 10)] public ScheduleElementViews elementViews { get; }
        [CompilationMapping(SourceConstructFlags.Field, 11)] public ActivityFindState find { get; }

        public DatasetModel(Guid id, string name, SimulationSettings simulationSettings, Types.UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> schedule,
            DelayCalculation.PartitionedDataset partitioned, TimelineState timeline, DelayCalculation.ScheduleInputsOutputsCache cache, Report.ReportData report,
            NetworkViewState network, GanttViewState gantt, ScheduleElementViews elementViews, ActivityFindState find)
        {
            // Stores all twelve arguments unchanged. Nested records and collections are shared
            // with the caller, not copied.
            this.id = id; this.name = name; this.simulationSettings = simulationSettings; this.schedule = schedule; this.partitioned = partitioned; this.timeline = timeline;
            this.cache = cache; this.report = report; this.network = network; this.gantt = gantt; this.elementViews = elementViews; this.find = find;
        }

        /// <summary>
        /// Compares in declaration order and stops at the first mismatch. A differing id or name
        /// ends the check before the schedule or any later field is compared.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is DatasetModel o && id == o.id && string.Equals(name, o.name) && Structural.Eq(comp, simulationSettings, o.simulationSettings)
            && Structural.Eq(comp, schedule, o.schedule) && Structural.Eq(comp, partitioned, o.partitioned) && Structural.Eq(comp, timeline, o.timeline)
            && Structural.Eq(comp, cache, o.cache) && Structural.Eq(comp, report, o.report) && Structural.Eq(comp, network, o.network)
            && Structural.Eq(comp, gantt, o.gantt) && Structural.Eq(comp, elementViews, o.elementViews) && Structural.Eq(comp, find, o.find);
        public bool Equals(DatasetModel obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

        /// <summary>Folds the cheap fields only (the schedule, the partitioned dataset, the cache
        /// and the report are left out); equal models still hash alike.</summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, Structural.Hash(comp, find));
            h = combineHash(h, Structural.Hash(comp, gantt));
            h = combineHash(h, Structural.Hash(comp, network));
            h = combineHash(h, Structural.Hash(comp, timeline));
            h = combineHash(h, Structural.Hash(comp, simulationSettings));
            h = combineHash(h, name?.GetHashCode() ?? 0);
            return combineHash(h, id.GetHashCode());
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}
