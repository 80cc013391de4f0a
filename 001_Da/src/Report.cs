// The report of an analyzed dataset as the Program files use it (Da.Report: ReportData, LoadedReportSection, goToSection); not the internal Da.Reports.Report.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Report
    {
        /// <summary>
        /// A section of the report, tags in this order: Summary 0 (the dataset-wide section), Period 1 (the
        /// section of one period, with its period id, the index of PartitionedDataset.periodizedDataset.periods and of
        /// Timeline.periodRoots). Structural equality.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public class LoadedReportSection : IEquatable<LoadedReportSection>, IStructuralEquatable
        {
            public static class Tags
            {
                public const int Summary = 0;
                public const int Period = 1;
            }

            internal readonly int _tag;

            internal LoadedReportSection(int tag)
            {
                this._tag = tag;
            }

            public static LoadedReportSection Summary { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get; } = new LoadedReportSection(0);

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static LoadedReportSection NewPeriod(int item) => new Period(item);

            public int Tag => this._tag;

            public bool IsSummary => this._tag == 0;

            public bool IsPeriod => this._tag == 1;

            public int GetHashCode(IEqualityComparer comp) =>
                this is Period period ? Types.combineHash(1, period.item) : this._tag;

            public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(LoadedReportSection obj) =>
                obj != null && obj._tag == this._tag && (!(this is Period period) || period.item == ((Period)obj).item);

            public bool Equals(object obj, IEqualityComparer comp) => this.Equals(obj as LoadedReportSection);

            public override bool Equals(object obj) => this.Equals(obj as LoadedReportSection);

            [Serializable]
            public class Period : LoadedReportSection
            {
                internal readonly int item;
                internal Period(int item) : base(1) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public int Item => this.item;
            }
        }

        /// <summary>
        /// A period's row of the report: its number (from 1), its data dates, the target finish at its start and end, and
        /// the finish's movement (minutes) from progress and from the revision batches.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PeriodRow
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int period { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public DateTime startDataDate { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public DateTime endDataDate { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public DateTime startTargetFinish { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public DateTime endTargetFinish { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public int progressMovement { get; }
            [CompilationMapping(SourceConstructFlags.Field, 6)] public int revisionsMovement { get; }

            public PeriodRow(int period, DateTime startDataDate, DateTime endDataDate, DateTime startTargetFinish, DateTime endTargetFinish, int progressMovement, int revisionsMovement)
            {
                this.period = period; this.startDataDate = startDataDate; this.endDataDate = endDataDate; this.startTargetFinish = startTargetFinish;
                this.endTargetFinish = endTargetFinish; this.progressMovement = progressMovement; this.revisionsMovement = revisionsMovement;
            }
        }

        /// <summary>A revision batch's row: its kind, how many revisions it holds, the target finish before and after it, and the movement (minutes).</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class BatchRow
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public SyntheticEventKind kind { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public int revisions { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public DateTime targetFinishBefore { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public DateTime targetFinishAfter { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public int movement { get; }

            public BatchRow(SyntheticEventKind kind, int revisions, DateTime targetFinishBefore, DateTime targetFinishAfter, int movement)
            {
                this.kind = kind; this.revisions = revisions; this.targetFinishBefore = targetFinishBefore; this.targetFinishAfter = targetFinishAfter; this.movement = movement;
            }
        }

        /// <summary>What a section shows: the summary one row per period and no batches, a period section its row and its revision batches.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SectionFigures
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public PeriodRow[] periods { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public BatchRow[] batches { get; }

            public SectionFigures(PeriodRow[] periods, BatchRow[] batches) { this.periods = periods; this.batches = batches; }
        }

        /// <summary>
        /// The report of a dataset (DatasetModel.report): currentSectionIndex the index of the section shown, sections the sections in
        /// table-of-contents order, normalizedSectionHandleOfHandle, which maps each handle the report view
        /// may send for a section (an entry or sub-entry of the table of contents) to the index in sections of the
        /// section it belongs to, and sectionFigures what each section of sections shows. Structural equality.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ReportData : IEquatable<ReportData>, IStructuralEquatable
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int currentSectionIndex { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<LoadedReportSection> sections { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Dictionary<int, int> normalizedSectionHandleOfHandle { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public TypedIndexArray<SectionFigures> sectionFigures { get; }

            public ReportData(int currentSectionIndex, TypedIndexArray<LoadedReportSection> sections, Dictionary<int, int> normalizedSectionHandleOfHandle, TypedIndexArray<SectionFigures> sectionFigures)
            {
                this.currentSectionIndex = currentSectionIndex;
                this.sections = sections;
                this.normalizedSectionHandleOfHandle = normalizedSectionHandleOfHandle;
                this.sectionFigures = sectionFigures;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int h = Types.combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.sectionFigures));
                h = Types.combineHash(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.normalizedSectionHandleOfHandle));
                h = Types.combineHash(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.sections));
                return Types.combineHash(h, this.currentSectionIndex);
            }

            public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is ReportData that && this.currentSectionIndex == that.currentSectionIndex
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.sections, that.sections)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.normalizedSectionHandleOfHandle, that.normalizedSectionHandleOfHandle)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.sectionFigures, that.sectionFigures);

            public bool Equals(ReportData obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

            public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The report of an analysed dataset, the section of index shown on show: the summary, then one section per period in
        /// period order, each with its figures from the partitioned dataset's periods and simulations; each
        /// section's table-of-contents handle is its index.
        /// </summary>
        public static ReportData create(DelayCalculation.PartitionedDataset partitioned, int shown)
        {
            var sims = partitioned.simulatedDataset.diffSims.rawArrayUnsafe;
            var periods = partitioned.periodizedDataset.periods.rawArrayUnsafe;
            DateTime at(int min) => Drarotro.Scheduling.Calendars.minToDateTime(partitioned.loadedDataset.schedule.baseDate, min);
            var rows = sims.Select((sim, p) => new PeriodRow(p + 1, at(periods[p].older.dataDate), at(periods[p].newer.dataDate), at(sim.initialTargetFinish), at(sim.finalTargetFinish),
                sim.targetFinishAfterGo - sim.initialTargetFinish, sim.revisionImpact)).ToArray();
            var sections = new LoadedReportSection[sims.Length + 1];
            var figures = new SectionFigures[sims.Length + 1];
            var handles = new Dictionary<int, int>();
            sections[0] = LoadedReportSection.Summary;
            figures[0] = new SectionFigures(rows, new BatchRow[0]);
            handles[0] = 0;
            for (int p = 0; p < sims.Length; p++)
            {
                var batches = sims[p].scheduleRevisionEvents;
                sections[p + 1] = LoadedReportSection.NewPeriod(p);
                figures[p + 1] = new SectionFigures(new[] { rows[p] }, batches.Select((e, b) =>
                {
                    int before = b == 0 ? sims[p].targetFinishAfterGo : batches[b - 1].Item2.targetFinish;
                    return new BatchRow(e.Item2.revisions[0].kind, e.Item2.revisions.Length, at(before), at(e.Item2.targetFinish), e.Item2.targetFinish - before);
                }).ToArray());
                handles[p + 1] = p + 1;
            }
            return new ReportData(shown, new TypedIndexArray<LoadedReportSection>(sections), handles, new TypedIndexArray<SectionFigures>(figures));
        }

        /// <summary>
        /// Shows section sectionIdx of the report: selects it in the table-of-contents list and returns the
        /// report with it current. An index with no section leaves both as they are.
        /// </summary>
        public static ReportData goToSection(Controls.SuperListBoxController tableOfContents, ReportData report, int sectionIdx)
        {
            if (sectionIdx < 0 || sectionIdx >= report.sections.rawArrayUnsafe.Length) return report;
            tableOfContents.Select(sectionIdx, Controls.SuperListBoxSelectionOffsetMode.KeepSelectionInView);
            return new ReportData(sectionIdx, report.sections, report.normalizedSectionHandleOfHandle, report.sectionFigures);
        }
    }
}
