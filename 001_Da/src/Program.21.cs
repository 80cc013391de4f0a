using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Elmish.WPF;
using Da.Shared;
using Annotations;
using WbsTrees;

namespace Da;

public static partial class Program
{
    internal sealed partial class oj : OptimizedClosures.FSharpFunc<int, Tuple<Model, DatasetModel>, Msg>
    {
        public override Msg Invoke(int idx, Tuple<Model, DatasetModel> _arg9)
        {
            if (idx == -1)
            {
                return Msg.NoOp;
            }

            return Msg.NewSetColorsMode(colorModes[idx]);
        }

        internal static readonly oj bbu = new oj();
    }

    [Serializable]
    internal sealed class ok : FSharpFunc<Tuple<Model, DatasetModel>, DatasetModel>
    {
        [DebuggerNonUserCode]
        internal ok()
        {
        }

        public override DatasetModel Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2;
        }

        internal static readonly ok bbv = new ok();
    }

    [Serializable]
    internal sealed class ol : OptimizedClosures.FSharpFunc<object, Tuple<Model, DatasetModel>, FSharpValueOption<Msg>>
    {
        [DebuggerNonUserCode]
        internal ol()
        {
        }

        public override FSharpValueOption<Msg> Invoke(object param, Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            NodeClickParameters nodeClickParameters;
            if ((nodeClickParameters = param as NodeClickParameters) != null)
            {
                ProcessingDisplay processingDisplay = item.processingDisplay;
                ProcessingDisplay noProcessing = ProcessingDisplay.NoProcessing;
                if (processingDisplay.Equals(noProcessing, LanguagePrimitives.GenericEqualityComparer))
                {
                    NodeClickParameters nodeClickParameters2 = nodeClickParameters;
                    int tag = nodeClickParameters2.clickType.Tag;
                    if (tag != 1)
                    {
                        return FSharpValueOption<Msg>.NewValueSome(Msg.NewSelectNetworkNode(nodeClickParameters2.nodeId));
                    }

                    FSharpValueOption<TimelineNodePtr> sourceForAssumptions = item2.timeline.selectedNode;
                    int tag2 = sourceForAssumptions.Tag;
                    if (tag2 != 0)
                    {
                        return att(item2, nodeClickParameters2, sourceForAssumptions, null);
                    }
                }
            }

            return FSharpValueOption<Msg>.ValueNone;
        }

        internal static readonly ol bbw = new ol();
    }

    [Serializable]
    internal sealed class om : FSharpFunc<int, int>
    {
        [DebuggerNonUserCode]
        internal om()
        {
        }

        public override int Invoke(int id)
        {
            return id * 1;
        }

        internal static readonly om bbx = new om();
    }

    [Serializable]
    internal sealed class oo : OptimizedClosures.FSharpFunc<object, Tuple<Model, DatasetModel>, FSharpOption<Msg>>
    {
        [DebuggerNonUserCode]
        internal oo()
        {
        }

        public override FSharpOption<Msg> Invoke(object param, Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            if (param is FSharpValueOption<int>)
            {
                FSharpValueOption<int> fSharpValueOption = (FSharpValueOption<int>)param;
                ProcessingDisplay processingDisplay = item.processingDisplay;
                ProcessingDisplay noProcessing = ProcessingDisplay.NoProcessing;
                if (processingDisplay.Equals(noProcessing, LanguagePrimitives.GenericEqualityComparer))
                {
                    fSharpValueOption = (FSharpValueOption<int>)param;
                    return FSharpOption<Msg>.Some(Msg.NewGoToGanttActivity(Microsoft.FSharp.Core.ValueOption.Map(om.bbx, fSharpValueOption), ActivityFocusBehavior.ZoomToBar));
                }
            }

            return null;
        }

        internal static readonly oo bby = new oo();
    }

    [Serializable]
    internal sealed class op : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal op()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.network.showNearCritical;
        }

        internal static readonly op bbz = new op();
    }

    [Serializable]
    internal sealed class oq : OptimizedClosures.FSharpFunc<bool, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal oq()
        {
        }

        public override Msg Invoke(bool show, Tuple<Model, DatasetModel> _arg10)
        {
            return Msg.NewSetShowNearCritical(show);
        }

        internal static readonly oq bca = new oq();
    }

    [Serializable]
    internal sealed class os : FSharpFunc<Tuple<Model, DatasetModel>, double>
    {
        [DebuggerNonUserCode]
        internal os()
        {
        }

        public override double Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            if (item2.network.showNearCritical)
            {
                return (double)item2.network.nearCriticalThreshold / 1440.0;
            }

            return 0.0;
        }

        internal static readonly os bcb = new os();
    }

    [Serializable]
    internal sealed class ot : OptimizedClosures.FSharpFunc<double, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal ot()
        {
        }

        public override Msg Invoke(double thresh, Tuple<Model, DatasetModel> _arg11)
        {
            return Msg.NewSetNearCriticalThreshold((int)(thresh * 1440.0));
        }

        internal static readonly ot bcc = new ot();
    }

    [Serializable]
    internal sealed class ou : FSharpFunc<Tuple<Model, DatasetModel>, double>
    {
        [DebuggerNonUserCode]
        internal ou()
        {
        }

        public override double Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return Math.Ceiling((double)item2.network.nearCriticalMax / 1440.0);
        }

        internal static readonly ou bcd = new ou();
    }

    [Serializable]
    internal sealed class ov : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal ov()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            ColorsMode colorsMode = item2.network.colorsMode;
            ColorsMode wbsColors = ColorsMode.WbsColors;
            return colorsMode.Equals(wbsColors, LanguagePrimitives.GenericEqualityComparer);
        }

        internal static readonly ov bce = new ov();
    }

    [Serializable]
    internal sealed class ow : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal ow()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            ColorsMode colorsMode = item2.network.colorsMode;
            ColorsMode calendarColors = ColorsMode.CalendarColors;
            return colorsMode.Equals(calendarColors, LanguagePrimitives.GenericEqualityComparer);
        }

        internal static readonly ow bcf = new ow();
    }

    [Serializable]
    internal sealed class ox : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal ox()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            ColorsMode colorsMode = item2.network.colorsMode;
            ColorsMode constraintColors = ColorsMode.ConstraintColors;
            return colorsMode.Equals(constraintColors, LanguagePrimitives.GenericEqualityComparer);
        }

        internal static readonly ox bcg = new ox();
    }

    [Serializable]
    internal sealed class oy : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal oy()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            ColorsMode colorsMode = item2.network.colorsMode;
            ColorsMode startDateColors = ColorsMode.StartDateColors;
            if (colorsMode.Equals(startDateColors, LanguagePrimitives.GenericEqualityComparer))
            {
                return true;
            }

            colorsMode = item2.network.colorsMode;
            ColorsMode finishDateColors = ColorsMode.FinishDateColors;
            return colorsMode.Equals(finishDateColors, LanguagePrimitives.GenericEqualityComparer);
        }

        internal static readonly oy bch = new oy();
    }

    [Serializable]
    internal sealed class oz : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal oz()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            Screen currentScreen = item.screen;
            Screen network = Screen.Network;
            if (currentScreen.Equals(network, LanguagePrimitives.GenericEqualityComparer))
            {
                return item2.network.annotations.showAnnotations;
            }

            currentScreen = item.screen;
            Screen gantt = Screen.Gantt;
            if (currentScreen.Equals(gantt, LanguagePrimitives.GenericEqualityComparer))
            {
                return item2.gantt.DisplayAnnotations;
            }

            return false;
        }

        internal static readonly oz bci = new oz();
    }

    [Serializable]
    internal sealed class pa : OptimizedClosures.FSharpFunc<bool, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pa()
        {
        }

        public override Msg Invoke(bool show, Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            Screen currentScreen = item.screen;
            Screen network = Screen.Network;
            if (currentScreen.Equals(network, LanguagePrimitives.GenericEqualityComparer))
            {
                return Msg.NewSetShowDelayAnnotations(show);
            }

            currentScreen = item.screen;
            Screen gantt = Screen.Gantt;
            if (currentScreen.Equals(gantt, LanguagePrimitives.GenericEqualityComparer))
            {
                return Msg.NewSetShowDelayAnnotations(show);
            }

            return Msg.NoOp;
        }

        internal static readonly pa bcj = new pa();
    }

    [Serializable]
    internal sealed class pb : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pb()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            Screen currentScreen = item.screen;
            Screen network = Screen.Network;
            if (currentScreen.Equals(network, LanguagePrimitives.GenericEqualityComparer))
            {
                return Msg.NewSetShowDelayAnnotations(!item2.network.annotations.showAnnotations);
            }

            currentScreen = item.screen;
            Screen gantt = Screen.Gantt;
            if (currentScreen.Equals(gantt, LanguagePrimitives.GenericEqualityComparer))
            {
                return Msg.NewSetShowDelayAnnotations(!item2.gantt.DisplayAnnotations);
            }

            return Msg.NoOp;
        }

        internal static readonly pb bck = new pb();
    }

    [Serializable]
    internal sealed class pd : FSharpFunc<Tuple<Model, DatasetModel>, FSharpValueOption<AnnotationPage[]>>
    {
        [DebuggerNonUserCode]
        internal pd()
        {
        }

        public override FSharpValueOption<AnnotationPage[]> Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return FSharpValueOption<AnnotationPage[]>.NewValueSome(item2.network.annotations.pages);
        }

        internal static readonly pd bcl = new pd();
    }

    [Serializable]
    internal sealed class pe : OptimizedClosures.FSharpFunc<FSharpValueOption<AnnotationPage[]>, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pe()
        {
        }

        public override Msg Invoke(FSharpValueOption<AnnotationPage[]> pages, Tuple<Model, DatasetModel> _arg13)
        {
            FSharpValueOption<AnnotationPage[]> fSharpValueOption = pages;
            int tag = fSharpValueOption.Tag;
            if (tag != 0)
            {
                return Msg.NewSetAnnotationPages(fSharpValueOption.Item);
            }

            return Msg.NoOp;
        }

        internal static readonly pe bcm = new pe();
    }

    [Serializable]
    internal sealed class pf : FSharpFunc<Tuple<Model, DatasetModel>, int>
    {
        [DebuggerNonUserCode]
        internal pf()
        {
        }

        public override int Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.network.annotations.currentPageIndex;
        }

        internal static readonly pf bcn = new pf();
    }

    [Serializable]
    internal sealed class pg : FSharpFunc<Tuple<Model, DatasetModel>, int>
    {
        [DebuggerNonUserCode]
        internal pg()
        {
        }

        public override int Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.network.annotations.currentPageIndex + 1;
        }

        internal static readonly pg bco = new pg();
    }

    [Serializable]
    internal sealed class ph : FSharpFunc<Tuple<Model, DatasetModel>, AnnotationPage>
    {
        [DebuggerNonUserCode]
        internal ph()
        {
        }

        public override AnnotationPage Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            AnnotationState annotations = item2.network.annotations;

            if (0 <= annotations.currentPageIndex && annotations.currentPageIndex < annotations.pages.Length)
            {
                return annotations.pages[annotations.currentPageIndex];
            }
            else
            {
                return emptyAnnotationPage;
            }
        }

        internal static readonly ph bcp = new ph();
    }

    [Serializable]
    internal sealed class pi : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pi()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> _arg14)
        {
            return Msg.PrevAnnotationPage;
        }

        internal static readonly pi bcq = new pi();
    }

    [Serializable]
    internal sealed class pj : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pj()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> _arg15)
        {
            return Msg.NextAnnotationPage;
        }

        internal static readonly pj bcr = new pj();
    }

    [Serializable]
    internal sealed class pk : FSharpFunc<Tuple<Model, DatasetModel>, ElementHandle>
    {
        [DebuggerNonUserCode]
        internal pk()
        {
        }

        public override ElementHandle Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.simulationSettings.targetElement;
        }

        internal static readonly pk bcs = new pk();
    }

    [Serializable]
    internal sealed class pl : OptimizedClosures.FSharpFunc<ElementHandle, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pl()
        {
        }

        public override Msg Invoke(ElementHandle handle, Tuple<Model, DatasetModel> _arg16)
        {
            return Msg.NewSetTargetActivityView(handle);
        }

        internal static readonly pl bct = new pl();
    }

    [Serializable]
    internal sealed class pm : FSharpFunc<Tuple<Model, DatasetModel>, bool>
    {
        [DebuggerNonUserCode]
        internal pm()
        {
        }

        public override bool Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.simulationSettings.isEditingNearCritical;
        }

        internal static readonly pm bcu = new pm();
    }

    [Serializable]
    internal sealed class pn : FSharpFunc<Tuple<Model, DatasetModel>, double>
    {
        [DebuggerNonUserCode]
        internal pn()
        {
        }

        public override double Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.simulationSettings.nearCriticalHours;
        }

        internal static readonly pn bcv = new pn();
    }

    [Serializable]
    internal sealed class po : OptimizedClosures.FSharpFunc<double, Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal po()
        {
        }

        public override Msg Invoke(double num, Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return Msg.NewEditNearCritical(num);
        }

        internal static readonly po bcw = new po();
    }

    [Serializable]
    internal sealed class pp : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pp()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> _arg18)
        {
            return Msg.StartNearCriticalEdit;
        }

        internal static readonly pp bcx = new pp();
    }

    [Serializable]
    internal sealed class pq : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pq()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> _arg19)
        {
            return Msg.CancelNearCriticalEdit;
        }

        internal static readonly pq bcy = new pq();
    }

    [Serializable]
    internal sealed class pr : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal pr()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> _arg20)
        {
            return Msg.SubmitNearCriticalEdit;
        }

        internal static readonly pr bcz = new pr();
    }

    [Serializable]
    internal sealed class ps : FSharpFunc<Tuple<Model, DatasetModel>, Msg>
    {
        [DebuggerNonUserCode]
        internal ps()
        {
        }

        public override Msg Invoke(Tuple<Model, DatasetModel> _arg21)
        {
            return Msg.ClearNearCritical;
        }

        internal static readonly ps bda = new ps();
    }

    [Serializable]
    internal sealed class pt : FSharpFunc<Tuple<Model, DatasetModel>, WbsNodeView[]>
    {
        [DebuggerNonUserCode]
        internal pt()
        {
        }

        public override WbsNodeView[] Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return new WbsNodeView[1]
            {
                item2.elementViews.wbsRoot
            };
        }

        internal static readonly pt bdb = new pt();
    }

    [Serializable]
    internal sealed class pu : FSharpFunc<WbsNodeView, int>
    {
        [DebuggerNonUserCode]
        internal pu()
        {
        }

        public override int Invoke(WbsNodeView node)
        {
            return node.id;
        }

        internal static readonly pu bdc = new pu();
    }

    [Serializable]
    internal sealed class pv : FSharpFunc<Unit, FSharpList<Binding<Tuple<Tuple<Model, DatasetModel>, WbsNodeView>, Msg>>>
    {
        [DebuggerNonUserCode]
        internal pv()
        {
        }

        public override FSharpList<Binding<Tuple<Tuple<Model, DatasetModel>, WbsNodeView>, Msg>> Invoke(Unit a)
        {
            return wbsNodeBindings<Tuple<Model, DatasetModel>>();
        }

        internal static readonly pv bdd = new pv();
    }

    [Serializable]
    internal sealed class pw : FSharpFunc<Tuple<Model, DatasetModel>, ActivityConstraintView[]>
    {
        [DebuggerNonUserCode]
        internal pw()
        {
        }

        public override ActivityConstraintView[] Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.elementViews.ConstraintViews;
        }

        internal static readonly pw bde = new pw();
    }

    [Serializable]
    internal sealed class px : FSharpFunc<Tuple<Model, DatasetModel>, Types.CalendarView[]>
    {
        [DebuggerNonUserCode]
        internal px()
        {
        }

        public override Types.CalendarView[] Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.elementViews.sortedCalendarViews;
        }

        internal static readonly px bdf = new px();
    }

    [Serializable]
    internal sealed class py : FSharpFunc<Tuple<Model, DatasetModel>, TimeRangeView[]>
    {
        [DebuggerNonUserCode]
        internal py()
        {
        }

        public override TimeRangeView[] Invoke(Tuple<Model, DatasetModel> tupledArg)
        {
            Model item = tupledArg.Item1;
            DatasetModel item2 = tupledArg.Item2;
            return item2.elementViews.timeColorer.yearViews;
        }

        internal static readonly py bdg = new py();
    }
}
