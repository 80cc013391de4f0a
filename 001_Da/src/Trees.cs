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
    /// <summary>One activity folded into a chain vertex; cvk is the activity.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ChainLink : IEquatable<ChainLink>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int cvk { get; }

        public ChainLink(int cvk) { this.cvk = cvk; }

        public bool Equals(ChainLink obj) => obj != null && cvk == obj.cvk;
        public override bool Equals(object obj) => Equals(obj as ChainLink);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ChainLink);
        public override int GetHashCode() => cvk;
        public int GetHashCode(IEqualityComparer comp) => cvk;
    }

    /// <summary>What a network vertex stands for. Tags as Program.asl and updateVertexLabels read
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

    /// <summary>A vertex of the condensed network; cvr says what it stands for.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TreeNode : IEquatable<TreeNode>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public NodeType cvr { get; }

        public TreeNode(NodeType cvr) { this.cvr = cvr; }

        public bool Equals(TreeNode obj) => obj != null && object.Equals(cvr, obj.cvr);
        public override bool Equals(object obj) => Equals(obj as TreeNode);
        public bool Equals(object obj, IEqualityComparer comp) => obj is TreeNode o && Structural.Eq(comp, cvr, o.cvr);
        public override int GetHashCode() => cvr?.GetHashCode() ?? 0;
        public int GetHashCode(IEqualityComparer comp) => Structural.Hash(comp, cvr);
    }

    /// <summary>Where an activity is drawn; cwf is the id the drawing knows it by.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityGeometry : IEquatable<ActivityGeometry>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int cwf { get; }

        public ActivityGeometry(int cwf) { this.cwf = cwf; }

        public bool Equals(ActivityGeometry obj) => obj != null && cwf == obj.cwf;
        public override bool Equals(object obj) => Equals(obj as ActivityGeometry);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityGeometry);
        public override int GetHashCode() => cwf;
        public int GetHashCode(IEqualityComparer comp) => cwf;
    }

    /// <summary>Where a relationship (edge) is drawn. Only the drawing reads it; Da keeps it by
    /// reference in the look-ups that structure changes edit (Program.asm), so it holds nothing here.</summary>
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

    /// <summary>The condensed network as a tree; cwj holds its nodes, in vertex order (vertex i of
    /// the drawing is node i).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Tree : IEquatable<Tree>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public TypedIndexArray<TreeNode> cwj { get; }

        public Tree(TypedIndexArray<TreeNode> cwj) { this.cwj = cwj; }

        public bool Equals(object obj, IEqualityComparer comp) => obj is Tree o && Structural.Eq(comp, cwj, o.cwj);
        public bool Equals(Tree obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp) => Structural.Hash(comp, cwj);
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

    /// <summary>A node of the WBS tree view: cxb id, cxc code, cxd expanded, cxf view model, cxg
    /// depth, cxh children. Record; structural equality (the view model by reference).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class WbsNodeView : IEquatable<WbsNodeView>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public int cxb { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public string cxc { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)] public bool cxd { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)] public WbsNodeViewModel cxf { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)] public int cxg { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)] public FSharpList<WbsNodeView> cxh { get; }

        public WbsNodeView(int cxb, string cxc, bool cxd, WbsNodeViewModel cxf, int cxg, FSharpList<WbsNodeView> cxh)
        {
            this.cxb = cxb; this.cxc = cxc; this.cxd = cxd; this.cxf = cxf; this.cxg = cxg; this.cxh = cxh;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is WbsNodeView o && cxb == o.cxb && string.Equals(cxc, o.cxc) && cxd == o.cxd && ReferenceEquals(cxf, o.cxf)
            && cxg == o.cxg && Structural.Eq(comp, cxh, o.cxh);
        public bool Equals(WbsNodeView obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = combineHash(0, cxg);
            h = combineHash(h, cxd ? 1 : 0);
            h = combineHash(h, cxc?.GetHashCode() ?? 0);
            return combineHash(h, cxb);
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}

namespace ScheduleStructure
{
    /// <summary>A revision's network as drawn: cui the condensed tree, cuj the drawing's inputs.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class VisualStructure : IEquatable<VisualStructure>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public Trees.Tree cui { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public NetworkRenderInputs cuj { get; }

        public VisualStructure(Trees.Tree cui, NetworkRenderInputs cuj) { this.cui = cui; this.cuj = cuj; }

        public bool Equals(object obj, IEqualityComparer comp) => obj is VisualStructure o && Structural.Eq(comp, cui, o.cui) && ReferenceEquals(cuj, o.cuj);
        public bool Equals(VisualStructure obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp) => Structural.Hash(comp, cui);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>A revision's schedule structure: cum its drawable network (ValueNone when the
    /// network is not drawn; Program.15 ff and Program.14 IsNetworksStructure test Tag 1), cuo a
    /// per-id map (Delaycalculation.2 afv/afw read cuo[id]): each unified activity's position in
    /// the revision's topological order, the activities it lacks first (ScheduleInputs.
    /// topoSortedActivityIds sorts by it; DelayCalculation.analyzeRevisionStructure).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class alc : IEquatable<alc>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)] public FSharpValueOption<VisualStructure> cum { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<int> cuo { get; }

        public alc(FSharpValueOption<VisualStructure> cum, TypedIndexArray<int> cuo) { this.cum = cum; this.cuo = cuo; }

        public bool Equals(object obj, IEqualityComparer comp) => obj is alc o && Structural.Eq(comp, cum, o.cum) && Structural.Eq(comp, cuo, o.cuo);
        public bool Equals(alc obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp) => combineHash(combineHash(0, Structural.Hash(comp, cuo)), Structural.Hash(comp, cum));
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>One batch of changes to the drawn network (vertices, edge styles and visibility,
    /// geometry) that Program_init ApplyStructureChanges hands to Program.asm: the vertices drawn anew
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
