// Stand-in for the maker's Controls library: the list-box controller and the network and Gantt
// renderers, with only the members 001_Da/src calls. The renderers keep what they are told and draw nothing;
// they are plain classes, not WPF controls, so that Da's models that hold them (Annotations.NetworkViewState,
// GanttViewState) can be built where WPF does not run (the tests).
using System;
using Microsoft.FSharp.Core;

namespace Controls;

public enum SuperListBoxSelectionOffsetMode { None, Top, FromTop, FromBottom, KeepSelectionInView, EnforceTimeWindowLimits, UseExplicitSelection }

/// <summary>DataEntry: the user chose the row; Code: the program selected it.</summary>
public enum SuperListBoxInteractionSource { DataEntry, Code }

public sealed class SuperListBoxController
{
    public int? SelectedId { get; private set; }
    public SuperListBoxSelectionOffsetMode OffsetMode { get; private set; }

    public event Action<SuperListBoxInteractionSource> SelectionChanged;

    /// <summary>Raised by Refresh: the program reordered rows (Da's TimelineNode children), so the list shows them again.</summary>
    public event Action RowsChanged;

    public void Refresh() => RowsChanged?.Invoke();

    /// <summary>Selects the row with this id (none for null) and raises SelectionChanged with the source.</summary>
    public void Select(int? id, SuperListBoxSelectionOffsetMode mode, SuperListBoxInteractionSource source = SuperListBoxInteractionSource.Code)
    {
        SelectedId = id;
        OffsetMode = mode;
        SelectionChanged?.Invoke(source);
    }
}

public class NetworkControl
{
    public FSharpValueOption<int> HighlightedVertex { get; private set; }
    public int? FocusedVertex { get; private set; }

    public void SetHighlightedVertex(FSharpValueOption<int> vertexId, bool refresh) => HighlightedVertex = vertexId;

    public void FocusOnVertex(int vertexId) => FocusedVertex = vertexId;
}

public readonly record struct InstantBounds(double Start, double Finish);

public class GanttControl
{
    public FSharpValueOption<int> HighlightedBar { get; private set; }
    public int? FocusedBar { get; private set; }

    /// <summary>Da's BarFocusBehavior; this library cannot name Da's types, hence object.</summary>
    public object FocusBehavior { get; private set; }

    /// <summary>The instants the chart spans.</summary>
    public InstantBounds CurrentInstantBounds { get; set; }

    public void SetHighlightedBar(FSharpValueOption<int> barId, bool refresh) => HighlightedBar = barId;

    public void FocusOnBar(int barId, object behavior)
    {
        FocusedBar = barId;
        FocusBehavior = behavior;
    }
}
