/*
 * Builds, identifies, prints and hashes the update-loop messages for revision sorting, log
 * flushing, shutdown, errors, compound batches and no-ops. Each message carries an integer Tag
 * that names its case. The Is properties compare against that Tag, and the hash switch uses the
 * same numbers as starting seeds. Cases with data are created fresh by the New factories, while
 * field-less cases come from shared stored instances. Printing goes through FSharp.Core's
 * structured %A formatting. Both GetHashCode overloads end in one switch that folds each field
 * into a seeded running hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Da.Shared;

namespace Da
{
   public static partial class Program
   {
      /// Messages of the update loop: the revision sorting, log flushing,
      /// shutdown, error, compound and no-op cases.
      public partial class Msg
      {
         public static Msg ManageLicense { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get => _unique_ManageLicense; }
         public static Msg ChangeReportingSetting { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get => _unique_ChangeReportingSetting; }
         public static Msg OpenDataset { [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get => _unique_OpenDataset; }
         public static Msg StartNearCriticalEdit { [CompilationMapping(SourceConstructFlags.UnionCase, 21)] get => _unique_StartNearCriticalEdit; }
         public static Msg CancelNearCriticalEdit { [CompilationMapping(SourceConstructFlags.UnionCase, 23)] get => _unique_CancelNearCriticalEdit; }
         public static Msg SubmitNearCriticalEdit { [CompilationMapping(SourceConstructFlags.UnionCase, 24)] get => _unique_SubmitNearCriticalEdit; }
         public static Msg ClearNearCritical { [CompilationMapping(SourceConstructFlags.UnionCase, 25)] get => _unique_ClearNearCritical; }
         public static Msg PrevAnnotationPage { [CompilationMapping(SourceConstructFlags.UnionCase, 32)] get => _unique_PrevAnnotationPage; }
         public static Msg NextAnnotationPage { [CompilationMapping(SourceConstructFlags.UnionCase, 33)] get => _unique_NextAnnotationPage; }

         [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
         public static Msg NewDatasetManagement(Da.DatasetManagement.Msg item) => new DatasetManagement(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
         public static Msg NewDatasetInitialized(TimeSpan item1, Guid item2, string item3, DelayCalculation.ScheduleInputsOutputsCache item4, DelayCalculation.PartitionedDataset item5) =>
            new DatasetInitialized(item1, item2, item3, item4, item5);
         [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
         public static Msg NewCancelDatasetProcessing(RestorationStep item) => new CancelDatasetProcessing(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
         public static Msg NewSelectTimelineNode(FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>> item) => new SelectTimelineNode(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
         public static Msg NewSelectScreen(Screen item) => new SelectScreen(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
         public static Msg NewGoToReportSection(int sectionId) => new GoToReportSection(sectionId);
         [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
         public static Msg NewSetLabelsMode(LabelsMode item) => new SetLabelsMode(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
         public static Msg NewSetColorsMode(ColorsMode item) => new SetColorsMode(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
         public static Msg NewSetIsLegendPaneExpanded(bool item) => new SetIsLegendPaneExpanded(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
         public static Msg NewSetPartitionScheme(TimelinePartitionScheme item) => new SetPartitionScheme(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
         public static Msg NewSetShowDelayAnnotations(bool item) => new SetShowDelayAnnotations(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
         public static Msg NewSetShowNearCritical(bool item) => new SetShowNearCritical(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
         public static Msg NewSetNearCriticalThreshold(int item) => new SetNearCriticalThreshold(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
         public static Msg NewSetNodeExpansion(int item1, bool item2) => new SetNodeExpansion(item1, item2);
         [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
         public static Msg NewSetIsFindActive(bool isActive, bool openSearchAutomatically) => new SetIsFindActive(isActive, openSearchAutomatically);
         [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
         public static Msg NewSetActivityToFind(FSharpValueOption<ElementHandle> item1, bool focusOnActivity) => new SetActivityToFind(item1, focusOnActivity);
         [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
         public static Msg NewSetTargetActivityView(ElementHandle item) => new SetTargetActivityView(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 22)]
         public static Msg NewEditNearCritical(double item) => new EditNearCritical(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 26)]
         public static Msg NewUpdatePanes(PaneStates item1, string setting, ScreenPaneState state) => new UpdatePanes(item1, setting, state);
         [CompilationMapping(SourceConstructFlags.UnionCase, 27)]
         public static Msg NewUpdateGanttColumns(GanttColumn[] item) => new UpdateGanttColumns(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 28)]
         public static Msg NewReanalysisCompletedAfterTargetChanged(DelayCalculation.PartitionedDataset item) => new ReanalysisCompletedAfterTargetChanged(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 29)]
         public static Msg NewReanalysisCompletedAfterNearCriticalEdit(DelayCalculation.PartitionedDataset item) => new ReanalysisCompletedAfterNearCriticalEdit(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 30)]
         public static Msg NewSelectNetworkNode(int item) => new SelectNetworkNode(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 31)]
         public static Msg NewSetAnnotationPages(AnnotationPage[] item) => new SetAnnotationPages(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 34)]
         public static Msg NewGoToNetworkActivity(FSharpValueOption<int> item) => new GoToNetworkActivity(item);
         [CompilationMapping(SourceConstructFlags.UnionCase, 35)]
         public static Msg NewGoToGanttActivity(FSharpValueOption<int> item1, ActivityFocusBehavior focusBehavior) => new GoToGanttActivity(item1, focusBehavior);

         public bool IsCheckLicense => Tag == 0;
         public bool IsManageLicense => Tag == 1;
         public bool IsChangeReportingSetting => Tag == 2;
         public bool IsOpenDataset => Tag == 3;
         public bool IsDatasetManagement => Tag == 4;
         public bool IsDatasetInitialized => Tag == 5;
         public bool IsCancelDatasetProcessing => Tag == 6;
         public bool IsSelectTimelineNode => Tag == 7;
         public bool IsSelectScreen => Tag == 8;
         public bool IsGoToReportSection => Tag == 9;
         public bool IsSetLabelsMode => Tag == 10;
         public bool IsSetColorsMode => Tag == 11;
         public bool IsSetIsLegendPaneExpanded => Tag == 12;
         public bool IsSetPartitionScheme => Tag == 13;
         public bool IsSetShowDelayAnnotations => Tag == 14;
         public bool IsSetShowNearCritical => Tag == 15;
         public bool IsSetNearCriticalThreshold => Tag == 16;
         public bool IsSetNodeExpansion => Tag == 17;
         public bool IsSetIsFindActive => Tag == 18;
         public bool IsSetActivityToFind => Tag == 19;
         public bool IsSetTargetActivityView => Tag == 20;
         public bool IsStartNearCriticalEdit => Tag == 21;
         public bool IsEditNearCritical => Tag == 22;
         public bool IsCancelNearCriticalEdit => Tag == 23;
         public bool IsSubmitNearCriticalEdit => Tag == 24;
         public bool IsClearNearCritical => Tag == 25;
         public bool IsUpdatePanes => Tag == 26;
         public bool IsUpdateGanttColumns => Tag == 27;
         public bool IsReanalysisCompletedAfterTargetChanged => Tag == 28;
         public bool IsReanalysisCompletedAfterNearCriticalEdit => Tag == 29;
         public bool IsSelectNetworkNode => Tag == 30;
         public bool IsSetAnnotationPages => Tag == 31;
         public bool IsPrevAnnotationPage => Tag == 32;
         public bool IsNextAnnotationPage => Tag == 33;
         public bool IsGoToNetworkActivity => Tag == 34;
         public bool IsGoToGanttActivity => Tag == 35;

         /// <summary>
         /// Passes its arguments to the ChangeRevisionSortKey case in the same order, and each call
         /// yields a new instance; its hash later folds in item3, then _keyNumber, then item1.
         /// </summary>
         [CompilationMapping(SourceConstructFlags.UnionCase, 36)]
         public static Msg NewChangeRevisionSortKey(SyntheticEventKind item1, int keyNumber, RevisionKey item3) =>
            new ChangeRevisionSortKey(item1, keyNumber, item3);

         /// <summary>
         /// Tag 36 is also the number GetHashCode uses as this case's starting seed.
         /// </summary>
         public bool IsChangeRevisionSortKey => Tag == 36;

         /// <summary>
         /// Same argument shape as NewChangeRevisionSortKey except that the third value is a
         /// direction; the two cases are told apart only by their tags, 36 and 37, and their seeds.
         /// </summary>
         [CompilationMapping(SourceConstructFlags.UnionCase, 37)]
         public static Msg NewChangeRevisionSortKeyDirection(SyntheticEventKind item1, int keyNumber, RevisionKeyDirection item3) =>
            new ChangeRevisionSortKeyDirection(item1, keyNumber, item3);

         public bool IsChangeRevisionSortKeyDirection => Tag == 37;

         /// <summary>
         /// Returns the same stored instance on every read, so nothing is allocated and every
         /// FlushLogs message is one object.
         /// </summary>
         public static Msg FlushLogs { [CompilationMapping(SourceConstructFlags.UnionCase, 38)] get => _unique_FlushLogs; }

         public bool IsFlushLogs => Tag == 38;

         /// <summary>
         /// A separate case from FlushLogs, with tag 39 rather than 38, so code waiting for the end
         /// of a flush must test IsFlushLogsCompleted.
         /// </summary>
         public static Msg FlushLogsCompleted { [CompilationMapping(SourceConstructFlags.UnionCase, 39)] get => _unique_FlushLogsCompleted; }

         public bool IsFlushLogsCompleted => Tag == 39;

         /// <summary>
         /// Exit and ShutDown are distinct field-less cases, with tags 40 and 41, and each has its
         /// own shared instance.
         /// </summary>
         public static Msg Exit { [CompilationMapping(SourceConstructFlags.UnionCase, 40)] get => _unique_Exit; }

         public bool IsExit => Tag == 40;

         public static Msg ShutDown { [CompilationMapping(SourceConstructFlags.UnionCase, 41)] get => _unique_ShutDown; }

         public bool IsShutDown => Tag == 41;

         /// <summary>
         /// The exception's hash is taken by FSharp.Core's generic hash with the supplied comparer,
         /// not by a direct call on the exception.
         /// </summary>
         [CompilationMapping(SourceConstructFlags.UnionCase, 42)]
         public static Msg NewErrorOccurred(Exception item) => new ErrorOccurred(item);

         public bool IsErrorOccurred => Tag == 42;

         /// <summary>
         /// The sequence goes to the CompoundMsg constructor, and its hash comes from FSharp.Core's
         /// generic hash over that sequence value.
         /// </summary>
         [CompilationMapping(SourceConstructFlags.UnionCase, 43)]
         public static Msg NewCompoundMsg(IEnumerable<Msg> item) => new CompoundMsg(item);

         public bool IsCompoundMsg => Tag == 43;

         /// <summary>
         /// NoOp has tag 44, the highest here, and like the other field-less cases it hashes to
         /// just its tag.
         /// </summary>
         public static Msg NoOp { [CompilationMapping(SourceConstructFlags.UnionCase, 44)] get => _unique_NoOp; }

         public bool IsNoOp => Tag == 44;

         /// <summary>
         /// Every Is property and the default hash branch read this value, so each case's tag must
         /// stay unique.
         /// </summary>
         public int Tag => _tag;

         /// <summary>
         /// Uses the format string %+0.8A, which differs from ToString's, and returns the formatted
         /// string typed as object.
         /// </summary>
         internal object __DebugDisplay() =>
            ExtraTopLevelOperators.PrintFormatToString(
               new PrintfFormat<FSharpFunc<Msg, string>, Unit, string, string, string>("%+0.8A"))
            .Invoke(this);

         /// <summary>
         /// Structured %A formatting renders the case name with its field values, and the + flag
         /// has FSharp.Core include non-public members.
         /// </summary>
         public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(
               new PrintfFormat<FSharpFunc<Msg, string>, Unit, string, string, Msg>("%+A"))
            .Invoke(this);

         /// Folds one field hash into the running hash of a case.
         private static int CombineHash(int seed, int hash) =>
            -1640531527 + (hash + ((seed << 6) + (seed >> 2)));

         /// <summary>
         /// Each case with fields starts from a fixed seed and folds its fields from the
         /// highest-numbered item down to item1. For example, DatasetManagement with item hash h
         /// gives CombineHash(4, h) = -1640531527 + h + 257, because (4 &lt;&lt; 6) + (4 &gt;&gt;
         /// 2) is 256 + 1.
         /// </summary>
         public int GetHashCode(IEqualityComparer comp)
         {
            int hash;
            switch (this)
            {
               case DatasetManagement datasetManagement:
                  return CombineHash(4, datasetManagement.item.GetHashCode(comp));

               case DatasetInitialized datasetInitialized:
                  hash = CombineHash(5, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, datasetInitialized.item5));
                  hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, datasetInitialized.item4));
                  // A null item3 adds 0, and a non-null one uses its own GetHashCode rather than
                  // the comparer.
                  hash = CombineHash(hash, datasetInitialized.item3?.GetHashCode() ?? 0);
                  hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, datasetInitialized.item2));
                  return CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, datasetInitialized.item1));

               case CancelDatasetProcessing cancelDatasetProcessing:
                  return CombineHash(6, cancelDatasetProcessing.item.GetHashCode(comp));

               case SelectTimelineNode selectTimelineNode:
                  return CombineHash(7, selectTimelineNode.item.GetHashCode(comp));

               case SelectScreen selectScreen:
                  return CombineHash(8, selectScreen.item.GetHashCode(comp));

               case GoToReportSection goToReportSection:
                  // Int fields such as _sectionId are folded in as their own value.
                  return CombineHash(9, goToReportSection._sectionId);

               case SetLabelsMode setLabelsMode:
                  return CombineHash(10, setLabelsMode.item.GetHashCode(comp));

               case SetColorsMode setColorsMode:
                  return CombineHash(11, setColorsMode.item.GetHashCode(comp));

               case SetIsLegendPaneExpanded setIsLegendPaneExpanded:
                  // Booleans fold in as 1 or 0, so the results for true and false differ by
                  // exactly 1.
                  return CombineHash(12, setIsLegendPaneExpanded.item ? 1 : 0);

               case SetPartitionScheme setPartitionScheme:
                  return CombineHash(13, setPartitionScheme.item.GetHashCode(comp));

               case SetShowDelayAnnotations setShowDelayAnnotations:
                  return CombineHash(14, setShowDelayAnnotations.item ? 1 : 0);

               case SetShowNearCritical setShowNearCritical:
                  return CombineHash(15, setShowNearCritical.item ? 1 : 0);

               case SetNearCriticalThreshold setNearCriticalThreshold:
                  return CombineHash(16, setNearCriticalThreshold.item);

               case SetNodeExpansion setNodeExpansion:
                  // Cases with two fields seed with the tag and fold the later field first; that
                  // result then becomes the seed for item1.
                  hash = CombineHash(17, setNodeExpansion.item2 ? 1 : 0);
                  return CombineHash(hash, setNodeExpansion.item1);

               case SetIsFindActive setIsFindActive:
                  hash = CombineHash(18, setIsFindActive._openSearchAutomatically ? 1 : 0);
                  return CombineHash(hash, setIsFindActive._isActive ? 1 : 0);

               case SetActivityToFind setActivityToFind:
                  hash = CombineHash(19, setActivityToFind._focusOnActivity ? 1 : 0);
                  return CombineHash(hash, setActivityToFind.item1.GetHashCode(comp));

               case SetTargetActivityView setTargetActivityView:
                  return CombineHash(20, setTargetActivityView.item.GetHashCode(comp));

               case EditNearCritical editNearCritical:
                  return CombineHash(22, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, editNearCritical.item));

               case UpdatePanes updatePanes:
                  hash = CombineHash(26, updatePanes._state.GetHashCode(comp));
                  // A null _setting adds 0, just as a null item3 does in DatasetInitialized.
                  hash = CombineHash(hash, updatePanes._setting?.GetHashCode() ?? 0);
                  return CombineHash(hash, updatePanes.item1.GetHashCode(comp));

               case UpdateGanttColumns updateGanttColumns:
                  return CombineHash(27, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, updateGanttColumns.item));

               case ReanalysisCompletedAfterTargetChanged reanalysisCompletedAfterTargetChanged:
                  return CombineHash(28, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, reanalysisCompletedAfterTargetChanged.item));

               case ReanalysisCompletedAfterNearCriticalEdit reanalysisCompletedAfterNearCriticalEdit:
                  return CombineHash(29, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, reanalysisCompletedAfterNearCriticalEdit.item));

               case SelectNetworkNode selectNetworkNode:
                  return CombineHash(30, selectNetworkNode.item);

               case SetAnnotationPages setAnnotationPages:
                  return CombineHash(31, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, setAnnotationPages.item));

               case GoToNetworkActivity goToNetworkActivity:
                  return CombineHash(34, goToNetworkActivity.item.GetHashCode(comp));

               case GoToGanttActivity goToGanttActivity:
                  hash = CombineHash(35, goToGanttActivity._focusBehavior.GetHashCode(comp));
                  return CombineHash(hash, goToGanttActivity.item1.GetHashCode(comp));

               case ChangeRevisionSortKey changeRevisionSortKey:
                  hash = CombineHash(36, changeRevisionSortKey.item3.GetHashCode(comp));
                  // _keyNumber is folded in raw, between item3 and item1.
                  hash = CombineHash(hash, changeRevisionSortKey._keyNumber);
                  return CombineHash(hash, changeRevisionSortKey.item1.GetHashCode(comp));

               case ChangeRevisionSortKeyDirection changeRevisionSortKeyDirection:
                  hash = CombineHash(37, changeRevisionSortKeyDirection.item3.GetHashCode(comp));
                  hash = CombineHash(hash, changeRevisionSortKeyDirection._keyNumber);
                  return CombineHash(hash, changeRevisionSortKeyDirection.item1.GetHashCode(comp));

               case ErrorOccurred errorOccurred:
                  return CombineHash(42, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, errorOccurred.item));

               case CompoundMsg compoundMsg:
                  return CombineHash(43, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, compoundMsg.item));

               // Also reached by any case not matched above.
               default:
                  // Cases without fields hash to their tag.
                  return _tag;
            }
         }

         /// <summary>
         /// Sealed so derived cases cannot replace it. It delegates to the comparer overload with
         /// FSharp.Core's generic equality comparer, so both overloads give the same result.
         /// </summary>
         public sealed override int GetHashCode() =>
            GetHashCode(LanguagePrimitives.GenericEqualityComparer);

         /// Same case, then the case's fields pairwise under comp, as the hash above reads them.
         public bool Equals(object obj, IEqualityComparer comp)
         {
            if (!(obj is Msg that) || that._tag != _tag) return false;
            bool Eq<T>(T a, T b) => LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, a, b);
            switch (this)
            {
               case DatasetManagement x: return Eq(x.item, ((DatasetManagement)that).item);
               case DatasetInitialized x: { var y = (DatasetInitialized)that; return Eq(x.item1, y.item1) && Eq(x.item2, y.item2) && string.Equals(x.item3, y.item3) && Eq(x.item4, y.item4) && Eq(x.item5, y.item5); }
               case CancelDatasetProcessing x: return Eq(x.item, ((CancelDatasetProcessing)that).item);
               case SelectTimelineNode x: return Eq(x.item, ((SelectTimelineNode)that).item);
               case SelectScreen x: return Eq(x.item, ((SelectScreen)that).item);
               case GoToReportSection x: return x._sectionId == ((GoToReportSection)that)._sectionId;
               case SetLabelsMode x: return Eq(x.item, ((SetLabelsMode)that).item);
               case SetColorsMode x: return Eq(x.item, ((SetColorsMode)that).item);
               case SetIsLegendPaneExpanded x: return x.item == ((SetIsLegendPaneExpanded)that).item;
               case SetPartitionScheme x: return Eq(x.item, ((SetPartitionScheme)that).item);
               case SetShowDelayAnnotations x: return x.item == ((SetShowDelayAnnotations)that).item;
               case SetShowNearCritical x: return x.item == ((SetShowNearCritical)that).item;
               case SetNearCriticalThreshold x: return x.item == ((SetNearCriticalThreshold)that).item;
               case SetNodeExpansion x: { var y = (SetNodeExpansion)that; return x.item1 == y.item1 && x.item2 == y.item2; }
               case SetIsFindActive x: { var y = (SetIsFindActive)that; return x._isActive == y._isActive && x._openSearchAutomatically == y._openSearchAutomatically; }
               case SetActivityToFind x: { var y = (SetActivityToFind)that; return Eq(x.item1, y.item1) && x._focusOnActivity == y._focusOnActivity; }
               case SetTargetActivityView x: return Eq(x.item, ((SetTargetActivityView)that).item);
               case EditNearCritical x: return Eq(x.item, ((EditNearCritical)that).item);
               case UpdatePanes x: { var y = (UpdatePanes)that; return Eq(x.item1, y.item1) && string.Equals(x._setting, y._setting) && Eq(x._state, y._state); }
               case UpdateGanttColumns x: return Eq(x.item, ((UpdateGanttColumns)that).item);
               case ReanalysisCompletedAfterTargetChanged x: return Eq(x.item, ((ReanalysisCompletedAfterTargetChanged)that).item);
               case ReanalysisCompletedAfterNearCriticalEdit x: return Eq(x.item, ((ReanalysisCompletedAfterNearCriticalEdit)that).item);
               case SelectNetworkNode x: return x.item == ((SelectNetworkNode)that).item;
               case SetAnnotationPages x: return Eq(x.item, ((SetAnnotationPages)that).item);
               case GoToNetworkActivity x: return Eq(x.item, ((GoToNetworkActivity)that).item);
               case GoToGanttActivity x: { var y = (GoToGanttActivity)that; return Eq(x.item1, y.item1) && Eq(x._focusBehavior, y._focusBehavior); }
               case ChangeRevisionSortKey x: { var y = (ChangeRevisionSortKey)that; return Eq(x.item1, y.item1) && x._keyNumber == y._keyNumber && Eq(x.item3, y.item3); }
               case ChangeRevisionSortKeyDirection x: { var y = (ChangeRevisionSortKeyDirection)that; return Eq(x.item1, y.item1) && x._keyNumber == y._keyNumber && Eq(x.item3, y.item3); }
               case ErrorOccurred x: return Eq(x.item, ((ErrorOccurred)that).item);
               case CompoundMsg x: return Eq(x.item, ((CompoundMsg)that).item);
               // Cases without fields are equal when their tags are.
               default: return true;
            }
         }

         public bool Equals(Msg obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

         public sealed override bool Equals(object obj) => Equals(obj as Msg);
      }
   }
}
