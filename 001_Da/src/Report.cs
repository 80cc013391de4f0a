// The report of an analyzed dataset as the Program files use it (Da.Report: ReportData, LoadedReportSection, goToSection); not the internal Da.Reports.Report.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Report
    {
        /// <summary>
        /// A section of the report, tags in this order: Summary 0 (the dataset-wide section), Period 1 (the
        /// section of one period, with its period id, the index of PartitionedDataset.cab.bzd and of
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
        /// The report of a dataset (DatasetModel.bup): bxi the index of the section shown, bxj the sections in
        /// table-of-contents order, and normalizedSectionHandleOfHandle, which maps each handle the report view
        /// may send for a section (an entry or sub-entry of the table of contents) to the index in bxj of the
        /// section it belongs to. Structural equality.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ReportData : IEquatable<ReportData>, IStructuralEquatable
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int bxi { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<LoadedReportSection> bxj { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Dictionary<int, int> normalizedSectionHandleOfHandle { get; }

            public ReportData(int bxi, TypedIndexArray<LoadedReportSection> bxj, Dictionary<int, int> normalizedSectionHandleOfHandle)
            {
                this.bxi = bxi;
                this.bxj = bxj;
                this.normalizedSectionHandleOfHandle = normalizedSectionHandleOfHandle;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int h = Types.combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.normalizedSectionHandleOfHandle));
                h = Types.combineHash(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.bxj));
                return Types.combineHash(h, this.bxi);
            }

            public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is ReportData that && this.bxi == that.bxi
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.bxj, that.bxj)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.normalizedSectionHandleOfHandle, that.normalizedSectionHandleOfHandle);

            public bool Equals(ReportData obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

            public override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The report of an analysed dataset of numPeriods periods, the summary on show: the summary, then one
        /// section per period in period order; each section's table-of-contents handle is its index.
        /// </summary>
        public static ReportData create(int numPeriods)
        {
            var sections = new LoadedReportSection[numPeriods + 1];
            var handles = new Dictionary<int, int>();
            sections[0] = LoadedReportSection.Summary;
            handles[0] = 0;
            for (int p = 0; p < numPeriods; p++)
            {
                sections[p + 1] = LoadedReportSection.NewPeriod(p);
                handles[p + 1] = p + 1;
            }
            return new ReportData(0, new TypedIndexArray<LoadedReportSection>(sections), handles);
        }

        /// <summary>
        /// Shows section sectionIdx of the report: selects it in the table-of-contents list and returns the
        /// report with it current. An index with no section leaves both as they are.
        /// </summary>
        public static ReportData goToSection(Controls.SuperListBoxController tableOfContents, ReportData report, int sectionIdx)
        {
            if (sectionIdx < 0 || sectionIdx >= report.bxj.rawArrayUnsafe.Length) return report;
            tableOfContents.Select(sectionIdx, Controls.SuperListBoxSelectionOffsetMode.KeepSelectionInView);
            return new ReportData(sectionIdx, report.bxj, report.normalizedSectionHandleOfHandle);
        }
    }
}
