/*
 * Builds the list of named Elmish.WPF bindings that a sort-settings view reads from and writes to.
 * The model is a nested tuple, and every getter reads only its second item, the RevisionSortKeys
 * record, so the outer pair's generic types a and b are never inspected. Each change category
 * contributes a one-way string[] of selectable keys, followed by index and ascending pairs for
 * each sort level. Edits from the view never change the model directly. They become a Msg built by
 * the matching RevisionSortKeyModule setter, which the Elmish update step then applies.
 */
using System;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Returns a new, immutable F# list on every call, with 64 bindings in all. Each binding is
        /// identified only by its string name, so a view path such as NetworkRevised1Index resolves
        /// only if the name here matches it character for character, including names like
        /// SuspedResumeRevisedKeys as spelled. Categories have different depths: Network,
        /// ForecastDurationChanged and LagChanged have three levels, CalendarDefinition has one,
        /// and the others have two. The generic parameters let the same list serve any outer pair
        /// whose second item is a RevisionSortKeys.
        /// </summary>
        public static FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>> revisionSortKeyBindings<a, b>()
        {
            // Local helper for read-only bindings, fixed to string[] because it is only used for
            // the key arrays offered to the view. FuncConvert.FromFunc turns the C# delegate into
            // the F# function that Binding.oneWay expects. Binding.oneWay returns a function still
            // awaiting the binding name, and Invoke(name) supplies it. There is no setter, so the
            // key arrays can change only when the model itself changes.
            Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg> oneWay(
                Func<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, string[]> get,
                string name) =>
                Binding.oneWay<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, string[], Msg>(FuncConvert.FromFunc(get)).Invoke(name);

            // Local helper for editable bindings. T is inferred from the getter's return type and
            // must match the first parameter of the setter, so an index getter cannot be paired
            // with an ascending setter of another type. FuncConvert.FromFunc on the two-argument
            // setter yields a curried F# function that takes the new value, then the current
            // model, and returns a Msg. The binding name is applied last through Invoke, as in
            // oneWay.
            Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg> twoWay<T>(
                Func<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, T> get,
                Func<T, Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg> set,
                string name) =>
                Binding.twoWay<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, T, Msg>(FuncConvert.FromFunc(get), FuncConvert.FromFunc(set), null).Invoke(name);

            // The list is built by nesting Cons(head, tail) and ends with Empty. The first binding
            // written is therefore the head, and the written order is the list order. Within each
            // category the keys array comes first, then the Index and IsAscending pair for level
            // 1, level 2 and so on. For example, Network gives 1 + 3×2 = 7 bindings and
            // CalendarDefinition gives 1 + 1×2 = 3. Adding a binding means inserting one more Cons
            // and one more closing parenthesis at the final line; otherwise the nesting no longer
            // compiles.
            return
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.NetworkRevisedKeys,
                        "NetworkRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.NetworkRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetNetworkRevised1Index(v, m),
                        "NetworkRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.NetworkRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetNetworkRevised1IsAscending(v, m),
                        "NetworkRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.NetworkRevised2Index,
                        (v, m) => RevisionSortKeyModule.SetNetworkRevised2Index(v, m),
                        "NetworkRevised2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.NetworkRevised2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetNetworkRevised2IsAscending(v, m),
                        "NetworkRevised2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.NetworkRevised3Index,
                        (v, m) => RevisionSortKeyModule.SetNetworkRevised3Index(v, m),
                        "NetworkRevised3Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.NetworkRevised3IsAscending,
                        (v, m) => RevisionSortKeyModule.SetNetworkRevised3IsAscending(v, m),
                        "NetworkRevised3IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.CalendarDefinitionRevisedKeys,
                        "CalendarDefinitionRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.CalendarDefinitionRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetCalendarDefinitionRevised1Index(v, m),
                        "CalendarDefinitionRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.CalendarDefinitionRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetCalendarDefinitionRevised1IsAscending(v, m),
                        "CalendarDefinitionRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.CalendarAssignmentRevisedKeys,
                        "CalendarAssignmentRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.CalendarAssignmentRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetCalendarAssignmentRevised1Index(v, m),
                        "CalendarAssignmentRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.CalendarAssignmentRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetCalendarAssignmentRevised1IsAscending(v, m),
                        "CalendarAssignmentRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.CalendarAssignmentRevised2Index,
                        (v, m) => RevisionSortKeyModule.SetCalendarAssignmentRevised2Index(v, m),
                        "CalendarAssignmentRevised2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.CalendarAssignmentRevised2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetCalendarAssignmentRevised2IsAscending(v, m),
                        "CalendarAssignmentRevised2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.ActivityTypeRevisedKeys,
                        "ActivityTypeRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActivityTypeRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetActivityTypeRevised1Index(v, m),
                        "ActivityTypeRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActivityTypeRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetActivityTypeRevised1IsAscending(v, m),
                        "ActivityTypeRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActivityTypeRevised2Index,
                        (v, m) => RevisionSortKeyModule.SetActivityTypeRevised2Index(v, m),
                        "ActivityTypeRevised2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActivityTypeRevised2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetActivityTypeRevised2IsAscending(v, m),
                        "ActivityTypeRevised2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.ConstraintRevisedKeys,
                        "ConstraintRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ConstraintRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetConstraintRevised1Index(v, m),
                        "ConstraintRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ConstraintRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetConstraintRevised1IsAscending(v, m),
                        "ConstraintRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ConstraintRevised2Index,
                        (v, m) => RevisionSortKeyModule.SetConstraintRevised2Index(v, m),
                        "ConstraintRevised2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ConstraintRevised2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetConstraintRevised2IsAscending(v, m),
                        "ConstraintRevised2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.ActualStartRevisedKeys,
                        "ActualStartRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActualStartRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetActualStartRevised1Index(v, m),
                        "ActualStartRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActualStartRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetActualStartRevised1IsAscending(v, m),
                        "ActualStartRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActualStartRevised2Index,
                        (v, m) => RevisionSortKeyModule.SetActualStartRevised2Index(v, m),
                        "ActualStartRevised2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActualStartRevised2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetActualStartRevised2IsAscending(v, m),
                        "ActualStartRevised2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.ActualFinishRevisedKeys,
                        "ActualFinishRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActualFinishRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetActualFinishRevised1Index(v, m),
                        "ActualFinishRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActualFinishRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetActualFinishRevised1IsAscending(v, m),
                        "ActualFinishRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActualFinishRevised2Index,
                        (v, m) => RevisionSortKeyModule.SetActualFinishRevised2Index(v, m),
                        "ActualFinishRevised2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActualFinishRevised2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetActualFinishRevised2IsAscending(v, m),
                        "ActualFinishRevised2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.ForecastDurationChangedKeys,
                        "ForecastDurationChangedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ForecastDurationChanged1Index,
                        (v, m) => RevisionSortKeyModule.SetForecastDurationChanged1Index(v, m),
                        "ForecastDurationChanged1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ForecastDurationChanged1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetForecastDurationChanged1IsAscending(v, m),
                        "ForecastDurationChanged1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ForecastDurationChanged2Index,
                        (v, m) => RevisionSortKeyModule.SetForecastDurationChanged2Index(v, m),
                        "ForecastDurationChanged2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ForecastDurationChanged2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetForecastDurationChanged2IsAscending(v, m),
                        "ForecastDurationChanged2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ForecastDurationChanged3Index,
                        (v, m) => RevisionSortKeyModule.SetForecastDurationChanged3Index(v, m),
                        "ForecastDurationChanged3Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ForecastDurationChanged3IsAscending,
                        (v, m) => RevisionSortKeyModule.SetForecastDurationChanged3IsAscending(v, m),
                        "ForecastDurationChanged3IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.SuspedResumeRevisedKeys,
                        "SuspedResumeRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.SuspedResumeRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetSuspedResumeRevised1Index(v, m),
                        "SuspedResumeRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.SuspedResumeRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetSuspedResumeRevised1IsAscending(v, m),
                        "SuspedResumeRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.SuspedResumeRevised2Index,
                        (v, m) => RevisionSortKeyModule.SetSuspedResumeRevised2Index(v, m),
                        "SuspedResumeRevised2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.SuspedResumeRevised2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetSuspedResumeRevised2IsAscending(v, m),
                        "SuspedResumeRevised2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.WbsAssignmentRevisedKeys,
                        "WbsAssignmentRevisedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.WbsAssignmentRevised1Index,
                        (v, m) => RevisionSortKeyModule.SetWbsAssignmentRevised1Index(v, m),
                        "WbsAssignmentRevised1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.WbsAssignmentRevised1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetWbsAssignmentRevised1IsAscending(v, m),
                        "WbsAssignmentRevised1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.WbsAssignmentRevised2Index,
                        (v, m) => RevisionSortKeyModule.SetWbsAssignmentRevised2Index(v, m),
                        "WbsAssignmentRevised2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.WbsAssignmentRevised2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetWbsAssignmentRevised2IsAscending(v, m),
                        "WbsAssignmentRevised2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.ActivityNameChangedKeys,
                        "ActivityNameChangedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActivityNameChanged1Index,
                        (v, m) => RevisionSortKeyModule.SetActivityNameChanged1Index(v, m),
                        "ActivityNameChanged1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActivityNameChanged1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetActivityNameChanged1IsAscending(v, m),
                        "ActivityNameChanged1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActivityNameChanged2Index,
                        (v, m) => RevisionSortKeyModule.SetActivityNameChanged2Index(v, m),
                        "ActivityNameChanged2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.ActivityNameChanged2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetActivityNameChanged2IsAscending(v, m),
                        "ActivityNameChanged2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(oneWay(
                        (z) => z.Item2.LagChangedKeys,
                        "LagChangedKeys"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.LagChanged1Index,
                        (v, m) => RevisionSortKeyModule.SetLagChanged1Index(v, m),
                        "LagChanged1Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.LagChanged1IsAscending,
                        (v, m) => RevisionSortKeyModule.SetLagChanged1IsAscending(v, m),
                        "LagChanged1IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.LagChanged2Index,
                        (v, m) => RevisionSortKeyModule.SetLagChanged2Index(v, m),
                        "LagChanged2Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.LagChanged2IsAscending,
                        (v, m) => RevisionSortKeyModule.SetLagChanged2IsAscending(v, m),
                        "LagChanged2IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.LagChanged3Index,
                        (v, m) => RevisionSortKeyModule.SetLagChanged3Index(v, m),
                        "LagChanged3Index"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Cons(twoWay(
                        (z) => z.Item2.LagChanged3IsAscending,
                        (v, m) => RevisionSortKeyModule.SetLagChanged3IsAscending(v, m),
                        "LagChanged3IsAscending"),
                    FSharpList<Binding<Tuple<Tuple<a, b>, TimelineModule.RevisionSortKeys>, Msg>>.Empty))))))))))))))))))))))))))))))))))))))))))))))))))))))))))))))));
        }
    }
}
