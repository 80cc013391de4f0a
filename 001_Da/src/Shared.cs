// Da.Shared: the small values the screens, messages and drawing controls share (colours, element handles, screens, display modes, sort keys, command parameters, render inputs).
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using static Types;

namespace Da.Shared
{
    /// <summary>The F# record/union equality helpers the declarations share: comparer-aware field
    /// equality, hashing and comparison (the hash fold is Types.combineHash).</summary>
    internal static class Structural
    {
        /// <summary>
        /// Compares two field values through the given comparer with FSharp.Core's generic
        /// equality, so the comparer's own rules for doubles, strings and nested values decide;
        /// ScreenPaneState and GanttColumn use it only for their double fields, leaving the other
        /// fields to plain comparisons.
        /// </summary>
        internal static bool Eq<T>(IEqualityComparer comp, T a, T b) => LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, a, b);
        /// <summary>
        /// Hashes one field through the same comparer, so a record's comparer-aware hash treats
        /// that field the same way its comparer-aware equality does and two records equal under the
        /// comparer hash alike.
        /// </summary>
        internal static int Hash<T>(IEqualityComparer comp, T x) => LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x);
        /// <summary>
        /// Three-way generic comparison through the given comparer: negative when a sorts before b,
        /// zero when they tie, positive when a sorts after b.
        /// </summary>
        internal static int Cmp<T>(IComparer comp, T a, T b) => LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, a, b);
    }

    /// <summary>An RGB colour (record; structural equality, used as a colour-set key).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Color : IEquatable<Color>, IStructuralEquatable, IComparable<Color>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Each channel is a byte, so it lies in 0..255 and the three together fit in the 24 bits
        /// that CompareTo packs them into.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public byte r { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public byte g { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public byte b { get; }

        /// <summary>
        /// Every byte triple is a valid colour, so the constructor checks nothing.
        /// </summary>
        public Color(byte r, byte g, byte b) { this.r = r; this.g = g; this.b = b; }

        /// <summary>
        /// Two upper-case hex digits per channel, red first, after a hash sign: Color(255, 128, 0)
        /// prints #FF8000 and Color(0, 0, 10) prints #00000A.
        /// </summary>
        public override string ToString() => $"#{r:X2}{g:X2}{b:X2}";
        /// <summary>
        /// Equal only when all three channels match. A null argument is never equal, and the object
        /// overloads pass null for any argument that is not a Color, since as yields null.
        /// </summary>
        public bool Equals(Color obj) => obj != null && r == obj.r && g == obj.g && b == obj.b;
        public override bool Equals(object obj) => Equals(obj as Color);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as Color);
        /// <summary>
        /// Folds the channels into the hash blue first, then green, then red, so colours that
        /// Equals calls equal always hash alike, as a dictionary key needs.
        /// </summary>
        public override int GetHashCode() => combineHash(combineHash(combineHash(0, b), g), r);
        /// <summary>
        /// The comparer is ignored; this gives the same value as the plain GetHashCode.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        /// <summary>
        /// Packs each colour into one integer, red in bits 16 to 23, green in 8 to 15, blue in 0 to
        /// 7, and compares those, so red decides first: #010000 packs to 65536 and sorts after
        /// #00FFFF at 65535. A null colour sorts before every colour.
        /// </summary>
        public int CompareTo(Color obj) => obj == null ? 1 : ((r << 16) | (g << 8) | b).CompareTo((obj.r << 16) | (obj.g << 8) | obj.b);
        /// <summary>
        /// The cast throws InvalidCastException for an object of another type; a null object casts
        /// to null and the typed overload then returns 1.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((Color)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((Color)obj);
    }

    /// <summary>Names a schedule element (an activity view or the project finish) across revisions:
    /// the element's id and its code, which may be null. Record; structural equality and order.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ElementHandle : IEquatable<ElementHandle>, IStructuralEquatable, IComparable<ElementHandle>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Compared first by CompareTo; two handles with the same id but different codes are still
        /// different handles for Equals and for ordering.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Guid id { get; }
        /// <summary>
        /// May be null; Equals, GetHashCode and CompareTo below each handle a null code without
        /// throwing.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string code { get; }

        public ElementHandle(Guid id, string code) { this.id = id; this.code = code; }

        /// <summary>
        /// The doubled braces print as literal braces, giving text such as { id = &lt;the Guid&gt;;
        /// code = A100 }; a null code prints as nothing after the equals sign.
        /// </summary>
        public override string ToString() => $"{{ id = {id}; code = {code} }}";
        /// <summary>
        /// string.Equals is ordinal and accepts nulls, so two handles with the same id and null
        /// codes are equal, while a null code and an empty code are not.
        /// </summary>
        public bool Equals(ElementHandle obj) => obj != null && id.Equals(obj.id) && string.Equals(code, obj.code);
        public override bool Equals(object obj) => Equals(obj as ElementHandle);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ElementHandle);
        /// <summary>
        /// Folds the code (0 when it is null) and then the id into the hash, so handles that Equals
        /// calls equal always hash alike.
        /// </summary>
        public override int GetHashCode() => combineHash(combineHash(0, code?.GetHashCode() ?? 0), id.GetHashCode());
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        /// <summary>
        /// Orders by id first and only then by code, ordinally; string.CompareOrdinal puts a null
        /// code before any non-null code, and two null codes tie.
        /// </summary>
        public int CompareTo(ElementHandle obj)
        {
            if (obj == null) return 1;
            int c = id.CompareTo(obj.id);
            return c != 0 ? c : string.CompareOrdinal(code, obj.code);
        }
        /// <summary>
        /// Throws InvalidCastException for an object that is not a handle; a null object casts to
        /// null, so this handle sorts after it.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((ElementHandle)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((ElementHandle)obj);
    }

    /// <summary>The main window's screens. The tags are the ones the update closures switch on:
    /// 2 Network (Program.FindAndReanalysisClosures FocusActivityToFind focuses a vertex, Program.CommandMessages activateActivityMsg finds the activity in place),
    /// 3 Gantt (FocusActivityToFind focuses a bar, activateActivityMsg jumps to the bar).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Screen : IEquatable<Screen>, IStructuralEquatable, IComparable<Screen>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The constants equal the values _tag holds, so code can switch on Tag by name; their
        /// order is also the order CompareTo gives.
        /// </summary>
        public static class Tags { public const int AnnotateReport = 0; public const int Help = 1; public const int Network = 2; public const int Gantt = 3; }
        /// <summary>
        /// Indexed by _tag in ToString, so the names must stay in tag order.
        /// </summary>
        private static readonly string[] names = { "AnnotateReport", "Help", "Network", "Gantt" };
        internal readonly int _tag;
        /// <summary>
        /// The constructor is internal, so code outside the assembly only ever sees the four shared
        /// instances below, whose tags lie in 0..3.
        /// </summary>
        internal Screen(int tag) { _tag = tag; }
        public int Tag => _tag;

        /// <summary>
        /// Each case is one shared instance, but Equals compares tags rather than references, so a
        /// Screen built elsewhere in the assembly with the same tag still equals it.
        /// </summary>
        public static Screen AnnotateReport { get; } = new Screen(0);
        public static Screen Help { get; } = new Screen(1);
        public static Screen Network { get; } = new Screen(2);
        public static Screen Gantt { get; } = new Screen(3);
        public bool IsAnnotateReport => _tag == 0;
        public bool IsHelp => _tag == 1;
        public bool IsNetwork => _tag == 2;
        public bool IsGantt => _tag == 3;

        /// <summary>
        /// Yields the case name: Screen.Gantt prints Gantt, Screen.Help prints Help.
        /// </summary>
        public override string ToString() => names[_tag];
        public bool Equals(Screen obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as Screen);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as Screen);
        /// <summary>
        /// The tag itself is the hash, distinct for each of the four cases.
        /// </summary>
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
        /// <summary>
        /// Orders by tag, AnnotateReport before Help before Network before Gantt; a null screen
        /// sorts before all of them.
        /// </summary>
        public int CompareTo(Screen obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
        public int CompareTo(object obj) => CompareTo((Screen)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((Screen)obj);
    }

    /// <summary>How one of the resizable panes (timeline, timeline details, Gantt, Gantt details)
    /// is laid out; kept as a global setting through Serialization.ScreenPaneState.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScreenPaneState : IEquatable<ScreenPaneState>, IStructuralEquatable, IComparable<ScreenPaneState>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Compared before size in CompareTo, and false sorts before true.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public bool isExpanded { get; }
        /// <summary>
        /// Compared only when both states agree on isExpanded.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public double size { get; }

        public ScreenPaneState(bool isExpanded, double size) { this.isExpanded = isExpanded; this.size = size; }

        public override string ToString() => $"{{ isExpanded = {isExpanded}; size = {size} }}";
        /// <summary>
        /// Uses double.Equals, under which NaN equals NaN and 0.0 equals -0.0, so a state read back
        /// with a NaN size still equals itself.
        /// </summary>
        public bool Equals(ScreenPaneState obj) => obj != null && isExpanded == obj.isExpanded && size.Equals(obj.size);
        public override bool Equals(object obj) => Equals(obj as ScreenPaneState);
        /// <summary>
        /// The comparer-aware overload sends size through Structural.Eq, so the comparer's rules
        /// for doubles decide here rather than those of double.Equals above.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => obj is ScreenPaneState o && isExpanded == o.isExpanded && Structural.Eq(comp, size, o.size);
        /// <summary>
        /// Goes through the generic equality comparer so the plain hash and the comparer-aware hash
        /// are the same number.
        /// </summary>
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        /// <summary>
        /// Folds size and then isExpanded (as 1 or 0) into the hash, the fields last to first.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(0, Structural.Hash(comp, size)), isExpanded ? 1 : 0);
        /// <summary>
        /// Orders collapsed states before expanded ones and then by size: a collapsed pane of size
        /// 500 sorts before an expanded pane of size 100.
        /// </summary>
        public int CompareTo(ScreenPaneState obj)
        {
            if (obj == null) return 1;
            int c = isExpanded.CompareTo(obj.isExpanded);
            return c != 0 ? c : size.CompareTo(obj.size);
        }
        /// <summary>
        /// Throws InvalidCastException for an object of another type; null sorts before this state.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((ScreenPaneState)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((ScreenPaneState)obj);
    }

    /// <summary>One column of the Gantt table (its name, width and whether it shows); the column
    /// array is kept as a global setting through Serialization.GanttColumns.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GanttColumn : IEquatable<GanttColumn>, IStructuralEquatable, IComparable<GanttColumn>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Compared first, ordinally, so an array of columns sorted with CompareTo comes out in
        /// name order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public string name { get; }
        /// <summary>
        /// Compared by double.Equals in the plain Equals and through the comparer in the
        /// comparer-aware one.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public double width { get; }
        /// <summary>
        /// The last tie-breaker in CompareTo; hidden columns sort before visible ones.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)] public bool isVisible { get; }

        public GanttColumn(string name, double width, bool isVisible) { this.name = name; this.width = width; this.isVisible = isVisible; }

        /// <summary>
        /// Prints the three fields in declaration order; the width and the flag use the current
        /// culture's default formatting, so a visible column prints isVisible = True.
        /// </summary>
        public override string ToString() => $"{{ name = {name}; width = {width}; isVisible = {isVisible} }}";
        /// <summary>
        /// Equal when the names match ordinally (two null names match), the widths match by
        /// double.Equals and the visibility flags match.
        /// </summary>
        public bool Equals(GanttColumn obj) => obj != null && string.Equals(name, obj.name) && width.Equals(obj.width) && isVisible == obj.isVisible;
        public override bool Equals(object obj) => Equals(obj as GanttColumn);
        /// <summary>
        /// Only the width goes through the comparer; the name and the flag are still compared
        /// directly.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => obj is GanttColumn o && string.Equals(name, o.name) && Structural.Eq(comp, width, o.width) && isVisible == o.isVisible;
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        /// <summary>
        /// Folds isVisible, then width, then name into the hash, the fields last to first; a null
        /// name contributes 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) =>
            combineHash(combineHash(combineHash(0, isVisible ? 1 : 0), Structural.Hash(comp, width)), name?.GetHashCode() ?? 0);
        /// <summary>
        /// Orders by name, ordinally with null first, then by width, then hidden before visible: a
        /// column named Finish sorts before one named Start whatever their widths, since F comes
        /// before S.
        /// </summary>
        public int CompareTo(GanttColumn obj)
        {
            if (obj == null) return 1;
            int c = string.CompareOrdinal(name, obj.name);
            if (c != 0) return c;
            c = width.CompareTo(obj.width);
            return c != 0 ? c : isVisible.CompareTo(obj.isVisible);
        }
        /// <summary>
        /// Throws InvalidCastException for an object that is not a column; null sorts before this
        /// column.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((GanttColumn)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((GanttColumn)obj);
    }

    /// <summary>One page of delay annotations shown beside the network or Gantt drawing.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class AnnotationPage : IEquatable<AnnotationPage>, IStructuralEquatable, IComparable<AnnotationPage>, IComparable, IStructuralComparable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public string title { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string text { get; }

        public AnnotationPage(string title, string text) { this.title = title; this.text = text; }

        /// <summary>The page shown when there is none to show.</summary>
        public static AnnotationPage empty { get; } = new AnnotationPage("", "");

        /// <summary>
        /// Prints both fields as they are, so a page with long text yields a long string.
        /// </summary>
        public override string ToString() => $"{{ title = {title}; text = {text} }}";
        /// <summary>
        /// Equal when title and text both match ordinally, so any page with two empty strings
        /// equals AnnotationPage.empty.
        /// </summary>
        public bool Equals(AnnotationPage obj) => obj != null && string.Equals(title, obj.title) && string.Equals(text, obj.text);
        public override bool Equals(object obj) => Equals(obj as AnnotationPage);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as AnnotationPage);
        /// <summary>
        /// Folds the text and then the title into the hash, with 0 for a null field.
        /// </summary>
        public override int GetHashCode() => combineHash(combineHash(0, text?.GetHashCode() ?? 0), title?.GetHashCode() ?? 0);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        /// <summary>
        /// Orders by title, then by text, both ordinally, so pages with equal titles are ordered by
        /// their text.
        /// </summary>
        public int CompareTo(AnnotationPage obj)
        {
            if (obj == null) return 1;
            int c = string.CompareOrdinal(title, obj.title);
            return c != 0 ? c : string.CompareOrdinal(text, obj.text);
        }
        public int CompareTo(object obj) => CompareTo((AnnotationPage)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((AnnotationPage)obj);
    }

    /// <summary>Network vertex labels. Tags as Program.updateVertexLabels reads them: 1 activity ids,
    /// 2 "id: name", 0 none. rank() is the rank the option list (Program.labelModes) sorts by.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LabelsMode : IEquatable<LabelsMode>, IStructuralEquatable, IComparable<LabelsMode>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The tag values are the ones Program.updateVertexLabels switches on, and also the sort
        /// rank.
        /// </summary>
        public static class Tags { public const int NoLabels = 0; public const int ActivityIds = 1; public const int ActivityIdsAndNames = 2; }
        /// <summary>
        /// Indexed by _tag in ToString, so the names must stay in tag order.
        /// </summary>
        private static readonly string[] names = { "NoLabels", "ActivityIds", "ActivityIdsAndNames" };
        internal readonly int _tag;
        /// <summary>
        /// Internal, so outside code only sees the three shared instances and tags 0 to 2.
        /// </summary>
        internal LabelsMode(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static LabelsMode NoLabels { get; } = new LabelsMode(0);
        public static LabelsMode ActivityIds { get; } = new LabelsMode(1);
        public static LabelsMode ActivityIdsAndNames { get; } = new LabelsMode(2);
        public bool IsNoLabels => _tag == 0;
        public bool IsActivityIds => _tag == 1;
        public bool IsActivityIdsAndNames => _tag == 2;

        /// <summary>
        /// The rank is the tag, so the option list reads NoLabels, ActivityIds,
        /// ActivityIdsAndNames, the same order CompareTo gives.
        /// </summary>
        public int rank() => _tag;

        public override string ToString() => names[_tag];
        public bool Equals(LabelsMode obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as LabelsMode);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as LabelsMode);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
        /// <summary>
        /// Orders by tag; a null mode sorts before every mode.
        /// </summary>
        public int CompareTo(LabelsMode obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
        public int CompareTo(object obj) => CompareTo((LabelsMode)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((LabelsMode)obj);
    }

    /// <summary>Network vertex colours. Tags as Program.updateVertexColors reads them: 0 all gray,
    /// 1 WBS node, 2 calendar, 3 constraint, 4 start date, 5 finish date. rank() is the rank the
    /// option list (Program.colorModes) sorts by.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ColorsMode : IEquatable<ColorsMode>, IStructuralEquatable, IComparable<ColorsMode>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Six cases, tags 0 to 5; the same numbers serve as the sort rank.
        /// </summary>
        public static class Tags
        {
            public const int NoColors = 0; public const int WbsColors = 1; public const int CalendarColors = 2;
            public const int ConstraintColors = 3; public const int StartDateColors = 4; public const int FinishDateColors = 5;
        }
        /// <summary>
        /// Must list the six names in tag order, since ToString indexes it by _tag.
        /// </summary>
        private static readonly string[] names = { "NoColors", "WbsColors", "CalendarColors", "ConstraintColors", "StartDateColors", "FinishDateColors" };
        internal readonly int _tag;
        internal ColorsMode(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static ColorsMode NoColors { get; } = new ColorsMode(0);
        public static ColorsMode WbsColors { get; } = new ColorsMode(1);
        public static ColorsMode CalendarColors { get; } = new ColorsMode(2);
        public static ColorsMode ConstraintColors { get; } = new ColorsMode(3);
        public static ColorsMode StartDateColors { get; } = new ColorsMode(4);
        public static ColorsMode FinishDateColors { get; } = new ColorsMode(5);
        public bool IsNoColors => _tag == 0;
        public bool IsWbsColors => _tag == 1;
        public bool IsCalendarColors => _tag == 2;
        public bool IsConstraintColors => _tag == 3;
        public bool IsStartDateColors => _tag == 4;
        public bool IsFinishDateColors => _tag == 5;

        /// <summary>
        /// The rank is the tag, so NoColors comes first and FinishDateColors last in the option
        /// list: FinishDateColors has rank 5 and StartDateColors rank 4.
        /// </summary>
        public int rank() => _tag;

        public override string ToString() => names[_tag];
        public bool Equals(ColorsMode obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as ColorsMode);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ColorsMode);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
        /// <summary>
        /// Orders by tag like rank() does; a null mode sorts first.
        /// </summary>
        public int CompareTo(ColorsMode obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
        public int CompareTo(object obj) => CompareTo((ColorsMode)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((ColorsMode)obj);
    }

    /// <summary>How many rows the timeline's events are partitioned into. rank() is the rank the
    /// option list (Program.partitionSchemes) sorts by.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class TimelinePartitionScheme : IEquatable<TimelinePartitionScheme>, IStructuralEquatable, IComparable<TimelinePartitionScheme>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The tag is one less than the row count the case names: OneRow 0, TwoRow 1, ThreeRow 2.
        /// </summary>
        public static class Tags { public const int OneRow = 0; public const int TwoRow = 1; public const int ThreeRow = 2; }
        private static readonly string[] names = { "OneRow", "TwoRow", "ThreeRow" };
        internal readonly int _tag;
        internal TimelinePartitionScheme(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static TimelinePartitionScheme OneRow { get; } = new TimelinePartitionScheme(0);
        public static TimelinePartitionScheme TwoRow { get; } = new TimelinePartitionScheme(1);
        public static TimelinePartitionScheme ThreeRow { get; } = new TimelinePartitionScheme(2);
        public bool IsOneRow => _tag == 0;
        public bool IsTwoRow => _tag == 1;
        public bool IsThreeRow => _tag == 2;

        /// <summary>
        /// The rank is the tag, so the option list runs from one row to three.
        /// </summary>
        public int rank() => _tag;

        public override string ToString() => names[_tag];
        public bool Equals(TimelinePartitionScheme obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as TimelinePartitionScheme);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as TimelinePartitionScheme);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
        /// <summary>
        /// Orders by tag, fewer rows first; null sorts first.
        /// </summary>
        public int CompareTo(TimelinePartitionScheme obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
        public int CompareTo(object obj) => CompareTo((TimelinePartitionScheme)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((TimelinePartitionScheme)obj);
    }

    /// <summary>A key the revisions of one kind can be sorted by (the key arrays of Program.Options list
    /// which keys each kind offers).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class RevisionKey : IEquatable<RevisionKey>, IStructuralEquatable, IComparable<RevisionKey>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Fourteen keys, tags 0 to 13, in the order CompareTo sorts them.
        /// </summary>
        public static class Tags
        {
            public const int Principle = 0; public const int ScheduleDataType = 1; public const int PhantomActivities = 2;
            public const int DisplaySettings = 3; public const int Calendars = 4; public const int ManualDuration = 5;
            public const int RemainingDuration = 6; public const int ActualDuration = 7; public const int AllDurations = 8;
            public const int ForecastCurveChanged = 9; public const int EarlyStart = 10; public const int LateFinish = 11;
            public const int TotalFloat = 12; public const int Query = 13;
        }
        /// <summary>
        /// Fourteen names in tag order; ToString indexes the array by _tag, so adding a key means
        /// adding its name at the matching position.
        /// </summary>
        private static readonly string[] names =
        {
            "Principle", "ScheduleDataType", "PhantomActivities", "DisplaySettings", "Calendars", "ManualDuration", "RemainingDuration",
            "ActualDuration", "AllDurations", "ForecastCurveChanged", "EarlyStart", "LateFinish", "TotalFloat", "Query"
        };
        internal readonly int _tag;
        /// <summary>
        /// Internal, so outside code only gets the fourteen shared instances below and tags stay
        /// within 0..13.
        /// </summary>
        internal RevisionKey(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static RevisionKey Principle { get; } = new RevisionKey(0);
        public static RevisionKey ScheduleDataType { get; } = new RevisionKey(1);
        public static RevisionKey PhantomActivities { get; } = new RevisionKey(2);
        public static RevisionKey DisplaySettings { get; } = new RevisionKey(3);
        public static RevisionKey Calendars { get; } = new RevisionKey(4);
        public static RevisionKey ManualDuration { get; } = new RevisionKey(5);
        public static RevisionKey RemainingDuration { get; } = new RevisionKey(6);
        public static RevisionKey ActualDuration { get; } = new RevisionKey(7);
        public static RevisionKey AllDurations { get; } = new RevisionKey(8);
        public static RevisionKey ForecastCurveChanged { get; } = new RevisionKey(9);
        public static RevisionKey EarlyStart { get; } = new RevisionKey(10);
        public static RevisionKey LateFinish { get; } = new RevisionKey(11);
        public static RevisionKey TotalFloat { get; } = new RevisionKey(12);
        public static RevisionKey Query { get; } = new RevisionKey(13);
        public bool IsPrinciple => _tag == 0;
        public bool IsScheduleDataType => _tag == 1;
        public bool IsPhantomActivities => _tag == 2;
        public bool IsDisplaySettings => _tag == 3;
        public bool IsCalendars => _tag == 4;
        public bool IsManualDuration => _tag == 5;
        public bool IsRemainingDuration => _tag == 6;
        public bool IsActualDuration => _tag == 7;
        public bool IsAllDurations => _tag == 8;
        public bool IsForecastCurveChanged => _tag == 9;
        public bool IsEarlyStart => _tag == 10;
        public bool IsLateFinish => _tag == 11;
        public bool IsTotalFloat => _tag == 12;
        public bool IsQuery => _tag == 13;

        /// <summary>
        /// Yields the case name, for example Query for tag 13.
        /// </summary>
        public override string ToString() => names[_tag];
        public bool Equals(RevisionKey obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as RevisionKey);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as RevisionKey);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
        /// <summary>
        /// Orders keys by tag, Principle first and Query last; null sorts first.
        /// </summary>
        public int CompareTo(RevisionKey obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
        public int CompareTo(object obj) => CompareTo((RevisionKey)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((RevisionKey)obj);
    }

    /// <summary>
    /// The direction a revision key is sorted in, two cases: tag 0 ascending, tag 1 descending.
    /// Equality, hashing and order go by the tag.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class RevisionKeyDirection : IEquatable<RevisionKeyDirection>, IStructuralEquatable, IComparable<RevisionKeyDirection>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Two cases only, so ToString chooses a name with one comparison instead of a name array.
        /// </summary>
        public static class Tags { public const int Ascending = 0; public const int Descending = 1; }
        internal readonly int _tag;
        internal RevisionKeyDirection(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static RevisionKeyDirection Ascending { get; } = new RevisionKeyDirection(0);
        public static RevisionKeyDirection Descending { get; } = new RevisionKeyDirection(1);
        public bool IsAscending => _tag == 0;
        public bool IsDescending => _tag == 1;

        /// <summary>
        /// Any tag other than 0 prints Descending.
        /// </summary>
        public override string ToString() => _tag == 0 ? "Ascending" : "Descending";
        public bool Equals(RevisionKeyDirection obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as RevisionKeyDirection);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as RevisionKeyDirection);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
        /// <summary>
        /// Ascending sorts before Descending; null sorts first.
        /// </summary>
        public int CompareTo(RevisionKeyDirection obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
        public int CompareTo(object obj) => CompareTo((RevisionKeyDirection)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((RevisionKeyDirection)obj);
    }

    /// <summary>The option values Program.Options names unqualified (`using static Da.Shared.Label`).</summary>
    public static class Label
    {
        /// <summary>
        /// Each property returns the shared instance of its case, so a value obtained here equals,
        /// and is the same object as, the one the union's static property returns.
        /// </summary>
        public static LabelsMode noLabels => LabelsMode.NoLabels;
        public static LabelsMode activityIds => LabelsMode.ActivityIds;
        public static LabelsMode activityIdsAndNames => LabelsMode.ActivityIdsAndNames;

        /// <summary>
        /// The six colour modes in tag order, 0 to 5.
        /// </summary>
        public static ColorsMode noColors => ColorsMode.NoColors;
        public static ColorsMode wbsColors => ColorsMode.WbsColors;
        public static ColorsMode calendarColors => ColorsMode.CalendarColors;
        public static ColorsMode constraintColors => ColorsMode.ConstraintColors;
        public static ColorsMode startDateColors => ColorsMode.StartDateColors;
        public static ColorsMode finishDateColors => ColorsMode.FinishDateColors;

        /// <summary>
        /// The partition schemes, one to three rows.
        /// </summary>
        public static TimelinePartitionScheme oneRow => TimelinePartitionScheme.OneRow;
        public static TimelinePartitionScheme twoRow => TimelinePartitionScheme.TwoRow;
        public static TimelinePartitionScheme threeRow => TimelinePartitionScheme.ThreeRow;

        /// <summary>
        /// The fourteen revision keys in tag order, 0 to 13.
        /// </summary>
        public static RevisionKey principle => RevisionKey.Principle;
        public static RevisionKey scheduleDataType => RevisionKey.ScheduleDataType;
        public static RevisionKey phantomActivities => RevisionKey.PhantomActivities;
        public static RevisionKey displaySettings => RevisionKey.DisplaySettings;
        public static RevisionKey calendars => RevisionKey.Calendars;
        public static RevisionKey manualDuration => RevisionKey.ManualDuration;
        public static RevisionKey remainingDuration => RevisionKey.RemainingDuration;
        public static RevisionKey actualDuration => RevisionKey.ActualDuration;
        public static RevisionKey allDurations => RevisionKey.AllDurations;
        public static RevisionKey forecastCurveChanged => RevisionKey.ForecastCurveChanged;
        public static RevisionKey earlyStart => RevisionKey.EarlyStart;
        public static RevisionKey lateFinish => RevisionKey.LateFinish;
        public static RevisionKey totalFloat => RevisionKey.TotalFloat;
        public static RevisionKey query => RevisionKey.Query;
    }

    /// <summary>How GoToGanttActivity brings the activity into view: 0 not at all, 1 focus on its
    /// bar, 2 zoom to its bar (tags 1 and 2 go through Program.focusActivityBarAt, Program.DatasetUpdateSteps GoToGanttActivity).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ActivityFocusBehavior : IEquatable<ActivityFocusBehavior>, IStructuralEquatable, IComparable<ActivityFocusBehavior>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Note the numbering: FocusOnBar is 1 and ZoomToBar is 2 here, one more than in
        /// BarFocusBehavior, so a case cannot be carried across by its tag.
        /// </summary>
        public static class Tags { public const int NoFocus = 0; public const int FocusOnBar = 1; public const int ZoomToBar = 2; }
        private static readonly string[] names = { "NoFocus", "FocusOnBar", "ZoomToBar" };
        internal readonly int _tag;
        internal ActivityFocusBehavior(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static ActivityFocusBehavior NoFocus { get; } = new ActivityFocusBehavior(0);
        public static ActivityFocusBehavior FocusOnBar { get; } = new ActivityFocusBehavior(1);
        public static ActivityFocusBehavior ZoomToBar { get; } = new ActivityFocusBehavior(2);
        public bool IsNoFocus => _tag == 0;
        public bool IsFocusOnBar => _tag == 1;
        public bool IsZoomToBar => _tag == 2;

        /// <summary>
        /// Yields the case name, for example ZoomToBar for tag 2.
        /// </summary>
        public override string ToString() => names[_tag];
        public bool Equals(ActivityFocusBehavior obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as ActivityFocusBehavior);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityFocusBehavior);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
        /// <summary>
        /// Orders by tag, NoFocus first; null sorts first.
        /// </summary>
        public int CompareTo(ActivityFocusBehavior obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
        public int CompareTo(object obj) => CompareTo((ActivityFocusBehavior)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((ActivityFocusBehavior)obj);
    }

    /// <summary>What the Gantt control does when told to focus on a bar.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class BarFocusBehavior : IEquatable<BarFocusBehavior>, IStructuralEquatable, IComparable<BarFocusBehavior>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// FocusOnBar is 0 and ZoomToBar is 1 here, while ActivityFocusBehavior has 1 and 2 for the
        /// same names and 0 for NoFocus.
        /// </summary>
        public static class Tags { public const int FocusOnBar = 0; public const int ZoomToBar = 1; }
        internal readonly int _tag;
        internal BarFocusBehavior(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static BarFocusBehavior FocusOnBar { get; } = new BarFocusBehavior(0);
        public static BarFocusBehavior ZoomToBar { get; } = new BarFocusBehavior(1);
        public bool IsFocusOnBar => _tag == 0;
        public bool IsZoomToBar => _tag == 1;

        /// <summary>
        /// Any tag other than 0 prints ZoomToBar.
        /// </summary>
        public override string ToString() => _tag == 0 ? "FocusOnBar" : "ZoomToBar";
        public bool Equals(BarFocusBehavior obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as BarFocusBehavior);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as BarFocusBehavior);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
        /// <summary>
        /// FocusOnBar sorts before ZoomToBar; null sorts first.
        /// </summary>
        public int CompareTo(BarFocusBehavior obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
        public int CompareTo(object obj) => CompareTo((BarFocusBehavior)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((BarFocusBehavior)obj);
    }

    /// <summary>What the network control draws for one vertex. Program.colorVertices and updateVertexLabels
    /// write colorSetId and label in place, so this is a class.</summary>
    [Serializable]
    public sealed class VertexData
    {
        /// <summary>
        /// An id returned by NetworkRenderInputs registration; it is only meaningful for the colour
        /// sets registered since the last ClearRegisteredColors.
        /// </summary>
        public int colorSetId;
        /// <summary>
        /// Written in place when the labels mode changes; the control reads whatever text is here
        /// when it draws.
        /// </summary>
        public string label;

        public VertexData(int colorSetId, string label) { this.colorSetId = colorSetId; this.label = label; }
    }

    /// <summary>The network control's input: the vertices, and the colour sets the vertices'
    /// colorSetId values index (registered again on every recolouring).</summary>
    [Serializable]
    public sealed class NetworkRenderInputs
    {
        /// <summary>
        /// The registered colour sets; a set's id is its index in this list, so ids run 0, 1, 2 in
        /// registration order.
        /// </summary>
        private readonly List<Color[]> colorSets = new List<Color[]>();

        /// <summary>
        /// Keeps the array it is given rather than a copy, so writes to its elements through either
        /// reference are seen by the control.
        /// </summary>
        public NetworkRenderInputs(VertexData[] vertexData) { VertexData = vertexData; }

        public VertexData[] VertexData { get; }

        /// <summary>
        /// Empties the list, so the next registration gets id 0 again and ids already stored in
        /// vertices no longer name the sets they were given for until they are registered again.
        /// </summary>
        public void ClearRegisteredColors() => colorSets.Clear();

        /// <summary>Registers a one-colour set and returns its id (the id of an equal set registered before).</summary>
        public int RegisterColor(Color color) => Register(new[] { color });

        /// <summary>
        /// A two-colour set; the order of first and last counts, so (red, blue) and (blue, red) are
        /// different sets with different ids.
        /// </summary>
        public int RegisterColorSet(Color first, Color last) => Register(new[] { first, last });

        /// <summary>
        /// A three-colour set, matched against registered sets colour by colour in the same order.
        /// </summary>
        public int RegisterColorSet(Color first, Color middle, Color last) => Register(new[] { first, middle, last });

        /// <summary>
        /// Linear search for an equal set, then append: registering red gives 0, registering (red,
        /// blue) gives 1, and registering red again gives 0 with nothing added. Each call scans
        /// every set registered so far.
        /// </summary>
        private int Register(Color[] set)
        {
            for (int i = 0; i < colorSets.Count; i++)
            {
                Color[] known = colorSets[i];
                // Sets of different lengths are never equal, so a one-colour red set and a
                // two-colour (red, red) set get different ids.
                if (known.Length != set.Length) continue;
                bool same = true;
                // Compares colour by colour with Color.Equals and stops at the first difference.
                for (int j = 0; j < set.Length && same; j++) same = known[j].Equals(set[j]);
                if (same) return i;
            }
            // No equal set was found, so the new set takes the next index as its id.
            colorSets.Add(set);
            return colorSets.Count - 1;
        }
    }

    /// <summary>The Gantt control's input: its rows, in the order drawn, each a WBS node or an activity
    /// under a WBS node (an activity that moved between WBS nodes across the revisions has a row under
    /// each; Program.FindAndReanalysisClosures IsActivityToFindRowInWbsNode/IsActivityToFindRow and Program.DatasetUpdateSteps FocusBarRowInWbsNode/FocusBarRowOfActivity find its row). A bar's id is its row's index. The
    /// bars' start and finish (minutes from the base date; int.MaxValue for a WBS row) are written in
    /// place for the selected timeline point (Program.updateGanttBars).</summary>
    [Serializable]
    public sealed class GanttRenderInputs
    {
        /// <summary>
        /// Keeps the given array as Rows, so a bar's id stays the index of its row.
        /// </summary>
        public GanttRenderInputs(Annotations.ActivityOrWbsNode[] rows)
        {
            Rows = rows;
            // One start and one finish per row, all 0 until they are written in place.
            BarStarts = new int[rows.Length];
            BarFinishes = new int[rows.Length];
        }

        /// <summary>
        /// The order here is the order drawn, and ofWbsTree builds it depth first.
        /// </summary>
        public Annotations.ActivityOrWbsNode[] Rows { get; }
        /// <summary>
        /// Indexed like Rows; the arrays keep their length but their values are rewritten in place.
        /// </summary>
        public int[] BarStarts { get; }
        public int[] BarFinishes { get; }

        /// <summary>The rows of a WBS tree, depth first: each WBS node, then the activities that stand under
        /// it in any revision (activityWbsNodes, one array per revision).</summary>
        public static GanttRenderInputs ofWbsTree(WbsTrees.WbsNodeView root, IEnumerable<UtilFs.Collections.TypedIndexArray<int>> activityWbsNodes)
        {
            // Maps a WBS node id to the activities found under it in any revision; SortedSet both
            // drops an activity that sits under the same node in several revisions and keeps the
            // activities in ascending index order.
            var activitiesOfNode = new Dictionary<int, SortedSet<int>>();
            // Each array is one revision's activity-to-WBS-node map: the index is the activity,
            // the value is the node id.
            foreach (var wbsNodes in activityWbsNodes)
            {
                // The revisions' arrays may differ in length; every index of each one is read.
                for (int a = 0; a < wbsNodes.rawArrayUnsafe.Length; a++)
                {
                    // Example: revision arrays [7, 7, 9] and [7, 9, 9] give node 7 the activities
                    // {0, 1} and node 9 the activities {1, 2}, so activity 1, which moved, gets a
                    // row under each node.
                    int w = wbsNodes.rawArrayUnsafe[a];
                    // Creates the set the first time a node id appears, then adds to it.
                    if (!activitiesOfNode.TryGetValue(w, out var acts)) activitiesOfNode[w] = acts = new SortedSet<int>();
                    acts.Add(a);
                }
            }
            // Filled by the local recursive add below, so its order is the visiting order.
            var rows = new List<Annotations.ActivityOrWbsNode>();
            // Visits one node: its own row, then its activities, then each child's whole subtree,
            // one level of recursion per level of the tree.
            void add(WbsTrees.WbsNodeView node)
            {
                // The node's own row, built with the node id and int.MinValue as the second
                // argument.
                rows.Add(new Annotations.ActivityOrWbsNode(node.id, int.MinValue));
                // A node with no activities in any revision gets only its own row; activities
                // whose node id is not reached from root get no row.
                if (activitiesOfNode.TryGetValue(node.id, out var acts))
                    foreach (int a in acts) rows.Add(new Annotations.ActivityOrWbsNode(node.id, a));
                // Children are visited in the order node.children lists them, and a node's
                // activities come before the rows of its children.
                foreach (var child in node.children) add(child);
            }
            // Starts at the root, so the root's row is always row 0.
            add(root);
            return new GanttRenderInputs(rows.ToArray());
        }
    }

    /// <summary>The text of the callout shown over the hovered element of a drawing.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GeometryCalloutData : IEquatable<GeometryCalloutData>, IStructuralEquatable
    {
        /// <summary>
        /// Can be null; Equals and GetHashCode accept a null text.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public string text { get; }

        public GeometryCalloutData(string text) { this.text = text; }

        /// <summary>
        /// Equal when the texts match ordinally; two callouts with null text are equal.
        /// </summary>
        public bool Equals(GeometryCalloutData obj) => obj != null && string.Equals(text, obj.text);
        public override bool Equals(object obj) => Equals(obj as GeometryCalloutData);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as GeometryCalloutData);
        /// <summary>
        /// The hash of the text, or 0 for a null text.
        /// </summary>
        public override int GetHashCode() => text?.GetHashCode() ?? 0;
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>Whether the selected timeline node is an event node (the details panel and the
    /// annotation commands depend on it).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SelectedTimelineNodeDetailsState : IEquatable<SelectedTimelineNodeDetailsState>, IStructuralEquatable
    {
        /// <summary>
        /// Two states, tag 0 with no event node and tag 1 with one; equality and hashing go by the
        /// tag.
        /// </summary>
        public static class Tags { public const int NoEventNode = 0; public const int HasEventNode = 1; }
        internal readonly int _tag;
        internal SelectedTimelineNodeDetailsState(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static SelectedTimelineNodeDetailsState NoEventNode { get; } = new SelectedTimelineNodeDetailsState(0);
        public static SelectedTimelineNodeDetailsState HasEventNode { get; } = new SelectedTimelineNodeDetailsState(1);
        public bool IsNoEventNode => _tag == 0;
        public bool IsHasEventNode => _tag == 1;

        /// <summary>
        /// Any tag other than 0 prints HasEventNode.
        /// </summary>
        public override string ToString() => _tag == 0 ? "NoEventNode" : "HasEventNode";
        public bool Equals(SelectedTimelineNodeDetailsState obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as SelectedTimelineNodeDetailsState);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as SelectedTimelineNodeDetailsState);
        /// <summary>
        /// The tag itself is the hash.
        /// </summary>
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
    }

    /// <summary>The details of the selected timeline node that the details panel shows.</summary>
    public interface ITimelineNodeDetails
    {
        /// <summary>
        /// The state that tells whether the selected timeline node is an event node.
        /// </summary>
        SelectedTimelineNodeDetailsState SelectedState { get; }
    }

    /// <summary>The kind of the report section on show.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ReportSectionType : IEquatable<ReportSectionType>, IStructuralEquatable
    {
        /// <summary>
        /// Tag 0 is the dataset-wide summary, tag 1 the section of one period.
        /// </summary>
        public static class Tags { public const int Summary = 0; public const int Period = 1; }
        internal readonly int _tag;
        internal ReportSectionType(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static ReportSectionType Summary { get; } = new ReportSectionType(0);
        public static ReportSectionType Period { get; } = new ReportSectionType(1);
        public bool IsSummary => _tag == 0;
        public bool IsPeriod => _tag == 1;

        /// <summary>
        /// Any tag other than 0 prints Period.
        /// </summary>
        public override string ToString() => _tag == 0 ? "Summary" : "Period";
        public bool Equals(ReportSectionType obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as ReportSectionType);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ReportSectionType);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
    }

    /// <summary>Parameter of the SetCurrentInstant command (Program.CommandMessages setCurrentInstantMsg): the instant in minutes,
    /// and whether it stays inside the selected node's interval.</summary>
    [Serializable]
    public sealed class SetCurrentInstantParameter
    {
        /// <summary>
        /// A count of minutes, passed on as given.
        /// </summary>
        public int instant { get; }
        /// <summary>
        /// When true, the instant is kept within the selected node's interval.
        /// </summary>
        public bool restrictedToCurrentInterval { get; }

        public SetCurrentInstantParameter(int instant, bool restrictedToCurrentInterval)
        {
            this.instant = instant;
            this.restrictedToCurrentInterval = restrictedToCurrentInterval;
        }
    }

    /// <summary>Parameter of the MoveCurrentInstant command (Program.CommandMessages moveCurrentInstantMsg): step back or forward by
    /// a day (primary unit) or an hour, optionally inside the selected node's interval.</summary>
    [Serializable]
    public sealed class MoveCurrentInstantParameter
    {
        /// <summary>
        /// True steps back in time, false steps forward.
        /// </summary>
        public bool goBackward { get; }
        /// <summary>
        /// True steps by the primary unit, a day; false steps by an hour.
        /// </summary>
        public bool usePrimaryUnit { get; }
        /// <summary>
        /// When true, the step stays inside the selected node's interval.
        /// </summary>
        public bool restrictedToCurrentInterval { get; }

        public MoveCurrentInstantParameter(bool goBackward, bool usePrimaryUnit, bool restrictedToCurrentInterval)
        {
            this.goBackward = goBackward;
            this.usePrimaryUnit = usePrimaryUnit;
            this.restrictedToCurrentInterval = restrictedToCurrentInterval;
        }
    }

    /// <summary>The kind of click on a network node: 0 selects the node, 1 asks for the assumptions
    /// behind it (Program.DatasetBindingClosures NetworkNodeClickMsg).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class NodeClickType : IEquatable<NodeClickType>, IStructuralEquatable
    {
        /// <summary>
        /// Tag 0 selects the node, tag 1 asks for its assumptions.
        /// </summary>
        public static class Tags { public const int LeftClick = 0; public const int RightClick = 1; }
        internal readonly int _tag;
        internal NodeClickType(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static NodeClickType LeftClick { get; } = new NodeClickType(0);
        public static NodeClickType RightClick { get; } = new NodeClickType(1);
        public bool IsLeftClick => _tag == 0;
        public bool IsRightClick => _tag == 1;

        /// <summary>
        /// Any tag other than 0 prints RightClick.
        /// </summary>
        public override string ToString() => _tag == 0 ? "LeftClick" : "RightClick";
        public bool Equals(NodeClickType obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as NodeClickType);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as NodeClickType);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
    }

    /// <summary>Parameter of the network's node-click command.</summary>
    [Serializable]
    public sealed class NodeClickParameters
    {
        /// <summary>
        /// The id of the clicked node as the network control reports it.
        /// </summary>
        public int nodeId { get; }
        public NodeClickType clickType { get; }

        public NodeClickParameters(int nodeId, NodeClickType clickType) { this.nodeId = nodeId; this.clickType = clickType; }
    }

    /// <summary>Parameter of the ActivateActivity command (Program.CommandMessages activateActivityMsg).</summary>
    [Serializable]
    public sealed class ActivateActivityCommandOptions
    {
        /// <summary>
        /// Decides whether and how the activity's Gantt bar is brought into view.
        /// </summary>
        public ActivityFocusBehavior focusBehavior { get; }

        public ActivateActivityCommandOptions(ActivityFocusBehavior focusBehavior) { this.focusBehavior = focusBehavior; }
    }

    /// <summary>A row of the open-dataset dialog's tree (DatasetManagement.OpenedXerFile is one).</summary>
    public interface IOpenedDatasetNode
    {
        /// <summary>
        /// The id the open-dataset tree uses for this row.
        /// </summary>
        int nodeId { get; }
    }

    /// <summary>A span of time on a timescale, start to finish.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimescaleRange : IEquatable<TimescaleRange>, IStructuralEquatable, IComparable<TimescaleRange>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Compared first in CompareTo.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)] public DateTime start { get; }
        /// <summary>
        /// Compared only when two ranges start at the same moment.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)] public DateTime finish { get; }

        public TimescaleRange(DateTime start, DateTime finish) { this.start = start; this.finish = finish; }

        /// <summary>
        /// Both ends print in the round-trip ISO 8601 format, including their DateTimeKind.
        /// </summary>
        public override string ToString() => $"{{ start = {start:o}; finish = {finish:o} }}";
        /// <summary>
        /// DateTime.Equals compares ticks only, so two ranges whose ends differ only in
        /// DateTimeKind are equal.
        /// </summary>
        public bool Equals(TimescaleRange obj) => obj != null && start.Equals(obj.start) && finish.Equals(obj.finish);
        public override bool Equals(object obj) => Equals(obj as TimescaleRange);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as TimescaleRange);
        /// <summary>
        /// Folds the finish and then the start into the hash, the fields last to first.
        /// </summary>
        public override int GetHashCode() => combineHash(combineHash(0, finish.GetHashCode()), start.GetHashCode());
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        /// <summary>
        /// Orders by start, then by finish, so of two ranges that start together the shorter one
        /// sorts first; null sorts first.
        /// </summary>
        public int CompareTo(TimescaleRange obj)
        {
            if (obj == null) return 1;
            int c = start.CompareTo(obj.start);
            return c != 0 ? c : finish.CompareTo(obj.finish);
        }
        /// <summary>
        /// Throws InvalidCastException for an object that is not a range; null sorts before this
        /// range.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((TimescaleRange)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((TimescaleRange)obj);
    }
}
