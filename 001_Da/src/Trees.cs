// Trees, WbsTrees and ScheduleStructure: the condensed network tree (nodes, chains, geometry), the WBS tree's node views, and a revision's schedule structure with its drawable network.
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Types;
using UtilFs.Collections;
using Da.Shared;

namespace Trees
{
    /// <summary>One activity folded into a chain vertex; activityId is the activity.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ChainLink : IEquatable<ChainLink>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int activityId { get; }

        public ChainLink(int activityId) { this.activityId = activityId; }

        public bool Equals(ChainLink obj) => obj != null && activityId == obj.activityId;
        public override bool Equals(object obj) => Equals(obj as ChainLink);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ChainLink);
        public override int GetHashCode() => activityId;
        public int GetHashCode(IEqualityComparer comp) => activityId;
    }

    /// <summary>What a network vertex stands for. Tags as Program.colorVertices and updateVertexLabels read
    /// them: 0 Activity(activity), 1 SimpleChain(links, at least one), 2 ProjectStart, 3 ProjectFinish.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class NodeType : IEquatable<NodeType>, IStructuralEquatable
    {
        public static class Tags { public const int Activity = 0; public const int SimpleChain = 1; public const int ProjectStart = 2; public const int ProjectFinish = 3; }

        internal NodeType() { }
        public abstract int Tag { get; }

        [Serializable]
        public sealed class Activity : NodeType
        {
            internal readonly int item;
            internal Activity(int item) { this.item = item; }
            public int Item => item;
            public override int Tag => 0;
        }

        [Serializable]
        public sealed class SimpleChain : NodeType
        {
            internal readonly ChainLink[] item;
            internal SimpleChain(ChainLink[] item) { this.item = item; }
            public ChainLink[] Item => item;
            public override int Tag => 1;
        }

        [Serializable]
        private sealed class Nullary : NodeType
        {
            private readonly int tag;
            internal Nullary(int tag) { this.tag = tag; }
            public override int Tag => tag;
        }

        public static NodeType NewActivity(int item) => new Activity(item);
        public static NodeType NewSimpleChain(ChainLink[] item) => new SimpleChain(item);
        public static NodeType ProjectStart { get; } = new Nullary(2);
        public static NodeType ProjectFinish { get; } = new Nullary(3);
        public bool IsActivity => Tag == 0;
        public bool IsSimpleChain => Tag == 1;
        public bool IsProjectStart => Tag == 2;
        public bool IsProjectFinish => Tag == 3;

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is NodeType o) || o.Tag != Tag) return false;
            switch (this)
            {
                case Activity a: return a.item == ((Activity)o).item;
                case SimpleChain c: return Structural.Eq(comp, c.item, ((SimpleChain)o).item);
                default: return true;
            }
        }
        public bool Equals(NodeType obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            switch (this)
            {
                case Activity a: return combineHash(0, a.item);
                case SimpleChain c: return combineHash(1, Structural.Hash(comp, c.item));
                default: return Tag;
            }
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>A vertex of the condensed network; type says what it stands for.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TreeNode : IEquatable<TreeNode>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public NodeType type { get; }

        public TreeNode(NodeType type) { this.type = type; }

        public bool Equals(TreeNode obj) => obj != null && object.Equals(type, obj.type);
        public override bool Equals(object obj) => Equals(obj as TreeNode);
        public bool Equals(object obj, IEqualityComparer comp) => obj is TreeNode o && Structural.Eq(comp, type, o.type);
        public override int GetHashCode() => type?.GetHashCode() ?? 0;
        public int GetHashCode(IEqualityComparer comp) => Structural.Hash(comp, type);
    }

    /// <summary>Where an activity is drawn; drawingId is the id the drawing knows it by.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityGeometry : IEquatable<ActivityGeometry>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int drawingId { get; }

        public ActivityGeometry(int drawingId) { this.drawingId = drawingId; }

        public bool Equals(ActivityGeometry obj) => obj != null && drawingId == obj.drawingId;
        public override bool Equals(object obj) => Equals(obj as ActivityGeometry);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityGeometry);
        public override int GetHashCode() => drawingId;
        public int GetHashCode(IEqualityComparer comp) => drawingId;
    }

    /// <summary>Where a relationship (edge) is drawn. Only the drawing reads it; Da keeps it by
    /// reference in the look-ups that structure changes edit (Program.applyStructureChangeBatch), so it holds nothing here.</summary>
    [Serializable]
    public sealed class RelationshipGeometry
    {
    }

    /// <summary>How an edge of the network is drawn.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class EdgeStyle : IEquatable<EdgeStyle>, IStructuralEquatable
    {
        public static class Tags { public const int Normal = 0; public const int NearCritical = 1; public const int Critical = 2; }
        private static readonly string[] names = { "Normal", "NearCritical", "Critical" };
        internal readonly int _tag;
        internal EdgeStyle(int tag) { _tag = tag; }
        public int Tag => _tag;

        public static EdgeStyle Normal { get; } = new EdgeStyle(0);
        public static EdgeStyle NearCritical { get; } = new EdgeStyle(1);
        public static EdgeStyle Critical { get; } = new EdgeStyle(2);
        public bool IsNormal => _tag == 0;
        public bool IsNearCritical => _tag == 1;
        public bool IsCritical => _tag == 2;

        public override string ToString() => names[_tag];
        public bool Equals(EdgeStyle obj) => obj != null && _tag == obj._tag;
        public override bool Equals(object obj) => Equals(obj as EdgeStyle);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as EdgeStyle);
        public override int GetHashCode() => _tag;
        public int GetHashCode(IEqualityComparer comp) => _tag;
    }

    /// <summary>The condensed network as a tree; nodes holds its nodes, in vertex order (vertex i of
    /// the drawing is node i).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Tree : IEquatable<Tree>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public TypedIndexArray<TreeNode> nodes { get; }

        public Tree(TypedIndexArray<TreeNode> nodes) { this.nodes = nodes; }

        public bool Equals(object obj, IEqualityComparer comp) => obj is Tree o && Structural.Eq(comp, nodes, o.nodes);
        public bool Equals(Tree obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp) => Structural.Hash(comp, nodes);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}

namespace WbsTrees
{
    /// <summary>What a WBS row shows beside its code: the node's colour (WBS colour mode).</summary>
    [Serializable]
    public sealed class WbsNodeViewModel
    {
        public WbsNodeViewModel(Color color) { this.color = color; }

        public Color color { get; set; }
    }

    /// <summary>A node of the WBS tree view: the node's id and code, whether it is expanded, its view model, its
    /// depth and its child nodes. Record; structural equality (the view model by reference).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class WbsNodeView : IEquatable<WbsNodeView>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int id { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string code { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public bool isExpanded { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public WbsNodeViewModel viewModel { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public int depth { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)] public FSharpList<WbsNodeView> children { get; }

        public WbsNodeView(int id, string code, bool isExpanded, WbsNodeViewModel viewModel, int depth, FSharpList<WbsNodeView> children)
        {
            this.id = id; this.code = code; this.isExpanded = isExpanded; this.viewModel = viewModel; this.depth = depth; this.children = children;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is WbsNodeView o && id == o.id && string.Equals(code, o.code) && isExpanded == o.isExpanded && ReferenceEquals(viewModel, o.viewModel)
            && depth == o.depth && Structural.Eq(comp, children, o.children);
        public bool Equals(WbsNodeView obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, depth);
            h = combineHash(h, isExpanded ? 1 : 0);
            h = combineHash(h, code?.GetHashCode() ?? 0);
            return combineHash(h, id);
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}

namespace ScheduleStructure
{
    /// <summary>A revision's network as drawn: tree the condensed tree, renderInputs the drawing's inputs.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class VisualStructure : IEquatable<VisualStructure>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Trees.Tree tree { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public NetworkRenderInputs renderInputs { get; }

        public VisualStructure(Trees.Tree tree, NetworkRenderInputs renderInputs) { this.tree = tree; this.renderInputs = renderInputs; }

        public bool Equals(object obj, IEqualityComparer comp) => obj is VisualStructure o && Structural.Eq(comp, tree, o.tree) && ReferenceEquals(renderInputs, o.renderInputs);
        public bool Equals(VisualStructure obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp) => Structural.Hash(comp, tree);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>A revision's schedule structure: visualStructure its drawable network (ValueNone when the
    /// network is not drawn; Program.FindAndReanalysisClosures FocusActivityToFind and Program.ViewSettingClosures IsNetworksStructure test Tag 1), topologicalPositions a
    /// per-id map (DelayCalculation.InputsCache TopologicalPositionA/TopologicalPositionB read topologicalPositions[id]): each unified activity's position in
    /// the revision's topological order, the activities it lacks first (ScheduleInputs.
    /// topoSortedActivityIds sorts by it; DelayCalculation.analyzeRevisionStructure).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class RevisionStructure : IEquatable<RevisionStructure>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public FSharpValueOption<VisualStructure> visualStructure { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<int> topologicalPositions { get; }

        public RevisionStructure(FSharpValueOption<VisualStructure> visualStructure, TypedIndexArray<int> topologicalPositions) { this.visualStructure = visualStructure; this.topologicalPositions = topologicalPositions; }

        public bool Equals(object obj, IEqualityComparer comp) => obj is RevisionStructure o && Structural.Eq(comp, visualStructure, o.visualStructure) && Structural.Eq(comp, topologicalPositions, o.topologicalPositions);
        public bool Equals(RevisionStructure obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(0, Structural.Hash(comp, topologicalPositions)), Structural.Hash(comp, visualStructure));
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>One batch of changes to the drawn network (vertices, edge styles and visibility,
    /// geometry) that Program.Closures ApplyStructureChanges hands to Program.applyStructureChangeBatch: the vertices drawn anew
    /// (by vertex index), the edges whose style or visibility changes (by edge index), and the
    /// activity and relationship geometries that change (by activity / relationship id; ValueNone
    /// removes one).</summary>
    [Serializable]
    public sealed class StructureChangeBatch
    {
        public StructureChangeBatch((int, VertexData)[] vertices, (int, Trees.EdgeStyle)[] edgeStyles, (int, bool)[] edgeVisibility,
            (int, FSharpValueOption<Trees.ActivityGeometry>)[] activityGeometries, (int, FSharpValueOption<Trees.RelationshipGeometry>)[] relationshipGeometries)
        {
            this.vertices = vertices; this.edgeStyles = edgeStyles; this.edgeVisibility = edgeVisibility;
            this.activityGeometries = activityGeometries; this.relationshipGeometries = relationshipGeometries;
        }

        public (int, VertexData)[] vertices { get; }
        public (int, Trees.EdgeStyle)[] edgeStyles { get; }
        public (int, bool)[] edgeVisibility { get; }
        public (int, FSharpValueOption<Trees.ActivityGeometry>)[] activityGeometries { get; }
        public (int, FSharpValueOption<Trees.RelationshipGeometry>)[] relationshipGeometries { get; }
    }
}
