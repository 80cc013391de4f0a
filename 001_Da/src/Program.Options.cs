/*
 * Holds the application's static option tables and two timeline helpers. The label, colour and
 * partition-mode arrays are sorted by descending `rank()`, so their stored order can differ from
 * the order written in each initializer. `getTwoPrevNodes` and `getTwoNextNodes` turn the
 * dataset's current timeline pointer into an ordered pair of adjacent nodes. `wbsNodeBindings`
 * builds one recursive set of Elmish.WPF bindings that is reused at every level of the
 * work-breakdown tree. Each revision key array has a label array that matches it position by
 * position, and each internal alias returns the same array instance as the public property it
 * copies.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Elmish.WPF;
using Shared = Da.Shared;
using Da.Cs;
using static Da.Shared.Label;

namespace Da {

  public static partial class Program {

    /// <summary>
    /// Placeholder that is substituted with an actual value late in validation.
    /// </summary>
    public static Shared.ElementHandle emptyHandle { get; } = new Shared.ElementHandle(Guid.Empty, null);

    /// <summary>
    /// Ranking is by order of the list, lowest to highest.
    /// </summary>
    public static Shared.LabelsMode[] labelModes { get; } =
      new Shared.LabelsMode[] { noLabels, activityIds, activityIdsAndNames }
        .OrderByDescending(it => it.rank())
        .ToArray();

    /// <summary>
    /// Ranking is by order of the list, lowest to highest.
    /// </summary>
    public static Shared.ColorsMode[] colorModes { get; } =
      new Shared.ColorsMode[] { noColors, wbsColors, calendarColors, constraintColors, startDateColors, finishDateColors }
        .OrderByDescending(it => it.rank())
        .ToArray();

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    public static Shared.TimelinePartitionScheme[] partitionSchemes { get; } =
      new Shared.TimelinePartitionScheme[] { threeRow, twoRow, oneRow }
        .OrderByDescending(it => it.rank())
        .ToArray();

    /// <summary>
    /// Returns two successive nodes in the list, or indicates that there are not two
    /// successive nodes.
    /// </summary>
    public static FSharpValueOption<TimelineNode[]> getTwoPrevNodes(Controls.SuperListBoxController listBox,
                                                                    Annotations.DatasetModel datasetModel)
    {
      // `ValueOption.Map` runs the closure only when a node is selected; it gives the row before the
      // selected node's row and that row, or nothing when the selected row is the first.
      var rows = ValueOption.Map(new PreviousTimelineNodeRows(listBox, datasetModel), datasetModel.timeline.selectedNode);
      return rows.IsSome && rows.Item.Length == 2 ? rows : FSharpValueOption<TimelineNode[]>.ValueNone;
    }

    /// <summary>
    /// Returns two successive nodes in the list, or indicates that there are not two
    /// successive nodes.  Beware: rows folded under a collapsed row are skipped.
    /// </summary>
    public static FSharpValueOption<TimelineNode[]> getTwoNextNodes(Controls.SuperListBoxController listBox,
                                                                    Annotations.DatasetModel datasetModel)
    {
      // Mirrors `getTwoPrevNodes`: the selected node's row and the row after it.
      var rows = ValueOption.Map(new NextTimelineNodeRows(listBox, datasetModel), datasetModel.timeline.selectedNode);
      return rows.IsSome && rows.Item.Length == 2 ? rows : FSharpValueOption<TimelineNode[]>.ValueNone;
    }

    /// <summary>
    /// Generates the bindings for a wbs node view record structure.
    /// </summary>
    public static FSharpList<Binding<Tuple<TChildVm, WbsTrees.WbsNodeView>, Msg>> wbsNodeBindings<TChildVm>()
    {
      // Each model is a tuple of a `TChildVm` value, passed along unchanged, and a node view.
      // `Code`, `VM` and `Depth` only read the view. Any write to `IsExpanded` from the UI, true
      // or false, becomes `SetNodeExpansion` for the node's id; the command sends the flipped flag.
      // `Children` pairs every child view with its parent's `TChildVm`, so that value reaches every
      // depth. Children are keyed by `id`, and each child's message passes through unchanged (as
      // IndexedMsgUnwrap does). The child bindings come from calling this
      // method again, one level at a time.
      return ListModule.OfArray(new[]
      {
        Binding.oneWay<Tuple<TChildVm, WbsTrees.WbsNodeView>, string, Msg>(
            FuncConvert.FromFunc<Tuple<TChildVm, WbsTrees.WbsNodeView>, string>(m => m.Item2.code))
          .Invoke("Code"),

        Binding.twoWay<Tuple<TChildVm, WbsTrees.WbsNodeView>, bool, Msg>(
            FuncConvert.FromFunc<Tuple<TChildVm, WbsTrees.WbsNodeView>, bool>(m => m.Item2.isExpanded),
            FuncConvert.FromFunc<bool, Tuple<TChildVm, WbsTrees.WbsNodeView>, Msg>((isExpanded, m) => Msg.NewSetNodeExpansion(m.Item2.id, isExpanded)),
            null)
          .Invoke("IsExpanded"),

        Binding.cmd<Tuple<TChildVm, WbsTrees.WbsNodeView>, Msg>(
            FuncConvert.FromFunc<Tuple<TChildVm, WbsTrees.WbsNodeView>, Msg>(m => Msg.NewSetNodeExpansion(m.Item2.id, !m.Item2.isExpanded)),
            null)
          .Invoke("ToggleExpansionCommand"),

        // We don't need to bind the entire view anywhere.

        Binding.oneWay<Tuple<TChildVm, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeViewModel, Msg>(
            FuncConvert.FromFunc<Tuple<TChildVm, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeViewModel>(m => m.Item2.viewModel))
          .Invoke("VM"),

        Binding.subModelSeq<Tuple<TChildVm, WbsTrees.WbsNodeView>, FSharpList<WbsTrees.WbsNodeView>, WbsTrees.WbsNodeView,
                            Tuple<TChildVm, WbsTrees.WbsNodeView>, int, Msg, Msg>(
            FuncConvert.FromFunc<Tuple<TChildVm, WbsTrees.WbsNodeView>, FSharpList<WbsTrees.WbsNodeView>>(m => m.Item2.children),
            FuncConvert.FromFunc<Tuple<Tuple<TChildVm, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeView>, Tuple<TChildVm, WbsTrees.WbsNodeView>>(
              parentAndChild => Tuple.Create(parentAndChild.Item1.Item1, parentAndChild.Item2)),
            FuncConvert.FromFunc<Tuple<TChildVm, WbsTrees.WbsNodeView>, int>(m => m.Item2.id),
            FuncConvert.FromFunc<Tuple<int, Msg>, Msg>(idAndMsg => idAndMsg.Item2),
            FuncConvert.FromFunc<Unit, FSharpList<Binding<Tuple<TChildVm, WbsTrees.WbsNodeView>, Msg>>>(_ => wbsNodeBindings<TChildVm>()))
          .Invoke("Children"),

        Binding.oneWay<Tuple<TChildVm, WbsTrees.WbsNodeView>, int, Msg>(
            FuncConvert.FromFunc<Tuple<TChildVm, WbsTrees.WbsNodeView>, int>(m => m.Item2.depth))
          .Invoke("Depth")
      });
    }

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    public static Shared.RevisionKey[] networkRevisedKeys { get; } =
      new Shared.RevisionKey[] { principle, scheduleDataType, phantomActivities, displaySettings };

    /// <summary>
    /// Each label belongs to the key at the same index, so four keys need four labels here. Adding
    /// or reordering a key means changing this array in step.
    /// </summary>
    public static string[] networkRevisedKeyLabels { get; } =
      new[] { "Network", "Schedule Data Type", "Phantom Activities", "Diagram Options" };

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    internal static Shared.RevisionKey[] networkKeys { get; } = networkRevisedKeys;

    /// <summary>
    /// Both this alias and the property above return one array object, so an element assigned
    /// through either name is seen through both.
    /// </summary>
    internal static string[] networkKeyLabels { get; } = networkRevisedKeyLabels;

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    public static Shared.RevisionKey[] calendarDefinitionRevisedKeys { get; } =
      new Shared.RevisionKey[] { calendars, displaySettings };

    /// <summary>
    /// `calendars` pairs with "Calendars" and `displaySettings` with "Diagram Options", the label
    /// that key gets in every list.
    /// </summary>
    public static string[] calendarDefinitionRevisedKeyLabels { get; } = new[] { "Calendars", "Diagram Options" };

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    internal static Shared.RevisionKey[] calendarKeys { get; } = calendarDefinitionRevisedKeys;

    /// <summary>
    /// Same array instance as `calendarDefinitionRevisedKeyLabels`.
    /// </summary>
    internal static string[] calendarKeyLabels { get; } = calendarDefinitionRevisedKeyLabels;

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    public static Shared.RevisionKey[] forecastDurationChangedKeys { get; } =
      new Shared.RevisionKey[] {
         manualDuration,
         remainingDuration,
         actualDuration,
         allDurations,
         forecastCurveChanged,
         displaySettings
      };

    /// <summary>
    /// Matches the six forecast keys by position. For example, `allDurations` at index 3 is shown
    /// as "Not Started", and `forecastCurveChanged` at index 4 as "Forecast Regression".
    /// </summary>
    public static string[] forecastDurationChangedKeyLabels { get; } =
      new[] { "Manual",
         "Remaining",
         "Actual",
         "Not Started",
         "Forecast Regression",
         "Diagram Options"
      };

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    internal static Shared.RevisionKey[] forecastDurationKeys { get; } = forecastDurationChangedKeys;

    /// <summary>
    /// Same array instance as `forecastDurationChangedKeyLabels`.
    /// </summary>
    internal static string[] forecastDurationKeyLabels { get; } = forecastDurationChangedKeyLabels;

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    public static Shared.RevisionKey[] activityBeforeAfterFloatKeys { get; } =
      new Shared.RevisionKey[] { earlyStart,
         lateFinish,
         totalFloat,
         principle,
         phantomActivities,
         displaySettings
      };

    /// <summary>
    /// `principle` is shown as "Reference Point" here but as "Network" in the network list. A key's
    /// label therefore depends on which list it appears in and cannot be found from the key alone.
    /// </summary>
    public static string[] activityBeforeAfterFloatLabels { get; } =
      new[] { "Early Start",
         "Late Finish",
         "Total Float",
         "Reference Point",
         "Phantom Activities in Timeline",
         "Diagram Options" };

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    internal static Shared.RevisionKey[] activityFloatKeys { get; } = activityBeforeAfterFloatKeys;

    /// <summary>
    /// Same array instance as `activityBeforeAfterFloatLabels`.
    /// </summary>
    internal static string[] activityFloatKeyLabels { get; } = activityBeforeAfterFloatLabels;

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    public static Shared.RevisionKey[] lagChangedKeys { get; } = new Shared.RevisionKey[] { query, displaySettings };

    /// <summary>
    /// Two labels for the two lag keys: `query` is "Query" and `displaySettings` is "Diagram
    /// Options".
    /// </summary>
    public static string[] lagChangedKeyLabels { get; } = new[] { "Query", "Diagram Options" };

    /// <summary>Ranking is by order of the list, lowest to highest.</summary>
    internal static Shared.RevisionKey[] lagKeys { get; } = lagChangedKeys;

    /// <summary>
    /// Same array instance as `lagChangedKeyLabels`, like the other internal label aliases.
    /// </summary>
    internal static string[] lagKeyLabels { get; } = lagChangedKeyLabels;
  }
}
