// DatasetManagement, second half: the open-project dialog's Msg, ExternalMsg, OpenProjectModel, StoredDataset, OpenProjectCaption, emptyOpenProjectModel, update, rootNodeBindings, storedDatasetBindings, and OpenedXerFile's equality.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Da.Shared;
using Elmish;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>
        /// The dialog's messages. The bindings send BrowseForFiles .. QuickSelectDataset; Program
        /// sends LoadDialog when the dialog opens and CancelDialog when its window is closed;
        /// StoredDatasetsLoaded and XerFilesOpened carry back the results of the dialog's own
        /// commands; External is what the dialog reports to Program (Program.Update.cs).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class Msg : IEquatable<Msg>, IStructuralEquatable
        {
            /// <summary>
            /// The tag numbers follow the case order, 0 to 15. Tag returns them, the Is… tests
            /// below compare against them, and Equals and GetHashCode start from them, so two
            /// messages of different cases are never equal whatever their fields. The Field
            /// mappings on the case classes reuse these constants as their case index, so
            /// renumbering a case changes its mapping as well.
            /// </summary>
            public static class Tags
            {
                public const int LoadDialog = 0;
                public const int StoredDatasetsLoaded = 1;
                public const int BrowseForFiles = 2;
                public const int BrowseForFolder = 3;
                public const int FileDropsForFiles = 4;
                public const int XerFilesOpened = 5;
                public const int NodeSelectionChanged = 6;
                public const int RemoveProjectSelected = 7;
                public const int IsCreatingNewDatasetChanged = 8;
                public const int AnalysisSetNameChanged = 9;
                public const int SelectedStoredDatasetIdxChanged = 10;
                public const int RemoveDatasetSelected = 11;
                public const int QuickSelectDataset = 12;
                public const int LoadDataset = 13;
                public const int CancelDialog = 14;
                public const int External = 15;
            }

            /// <summary>
            /// Set once by the constructor of each case and never changed. update picks most cases
            /// through the Is… properties that test it, and uses a type pattern only where it needs
            /// the case's fields.
            /// </summary>
            internal readonly int _tag;

            /// <summary>
            /// The constructor is internal, so only the nested case classes derive from Msg. Other
            /// code builds messages through the static properties and the New… factories below.
            /// </summary>
            internal Msg(int tag)
            {
                _tag = tag;
            }

            /// <summary>
            /// The number of the case, one of the Tags constants; for example CancelDialog gives
            /// 14.
            /// </summary>
            public int Tag => _tag;

            /// <summary>The case's fields in order (none for a case without fields).</summary>
            internal virtual object[] fields() => Array.Empty<object>();

            /// <summary>A case without fields; one instance per case.</summary>
            [Serializable]
            internal sealed class Nullary : Msg
            {
                /// <summary>
                /// Nullary holds nothing but the tag. The eight singletons below are made from it,
                /// and fields() on it returns the base class's empty array. Two messages of the
                /// same case without fields are therefore equal by tag alone.
                /// </summary>
                internal Nullary(int tag) : base(tag)
                {
                }
            }

            /// <summary>
            /// One shared instance for each case without fields, made when Msg is first used. The
            /// static properties below hand out these instances, so two LoadDialog messages are the
            /// same object as well as Equal.
            /// </summary>
            internal static readonly Msg _unique_LoadDialog = new Nullary(Tags.LoadDialog);
            internal static readonly Msg _unique_BrowseForFiles = new Nullary(Tags.BrowseForFiles);
            internal static readonly Msg _unique_BrowseForFolder = new Nullary(Tags.BrowseForFolder);
            internal static readonly Msg _unique_RemoveProjectSelected = new Nullary(Tags.RemoveProjectSelected);
            internal static readonly Msg _unique_RemoveDatasetSelected = new Nullary(Tags.RemoveDatasetSelected);
            internal static readonly Msg _unique_QuickSelectDataset = new Nullary(Tags.QuickSelectDataset);
            internal static readonly Msg _unique_LoadDataset = new Nullary(Tags.LoadDataset);
            internal static readonly Msg _unique_CancelDialog = new Nullary(Tags.CancelDialog);

            /// <summary>The dialog opened: read the stored datasets.</summary>
            public static Msg LoadDialog => _unique_LoadDialog;
            /// <summary>
            /// update answers these two with the file or folder picker on the UI thread. Both turn
            /// the chosen paths into FileDropsForFiles, so picking and dropping share one code
            /// path.
            /// </summary>
            public static Msg BrowseForFiles => _unique_BrowseForFiles;
            public static Msg BrowseForFolder => _unique_BrowseForFolder;
            /// <summary>Remove the selected file or project (OpenProjectModel.selectedNodeId).</summary>
            public static Msg RemoveProjectSelected => _unique_RemoveProjectSelected;
            /// <summary>Remove the stored dataset at selectedStoredDatasetIdx.</summary>
            public static Msg RemoveDatasetSelected => _unique_RemoveDatasetSelected;
            /// <summary>Load the stored dataset at selectedStoredDatasetIdx at once.</summary>
            public static Msg QuickSelectDataset => _unique_QuickSelectDataset;
            /// <summary>Load the opened revisions (or the selected stored dataset).</summary>
            public static Msg LoadDataset => _unique_LoadDataset;
            /// <summary>The dialog's window was closed by the user.</summary>
            public static Msg CancelDialog => _unique_CancelDialog;

            /// <summary>
            /// Each call makes a new instance, so messages with fields compare by their fields
            /// through Equals, never by reference. NewXerFilesOpened takes the read files and the
            /// failure messages as two separate arrays.
            /// </summary>
            public static Msg NewStoredDatasetsLoaded(StoredDataset[] item) => new StoredDatasetsLoaded(item);
            public static Msg NewFileDropsForFiles(string[] item) => new FileDropsForFiles(item);
            public static Msg NewXerFilesOpened(OpenedXerFile[] item1, string[] failures) => new XerFilesOpened(item1, failures);
            public static Msg NewNodeSelectionChanged(int nodeId, bool isSelected) => new NodeSelectionChanged(nodeId, isSelected);
            public static Msg NewIsCreatingNewDatasetChanged(bool item) => new IsCreatingNewDatasetChanged(item);
            public static Msg NewAnalysisSetNameChanged(string item) => new AnalysisSetNameChanged(item);
            public static Msg NewSelectedStoredDatasetIdxChanged(int item) => new SelectedStoredDatasetIdxChanged(item);
            public static Msg NewExternal(ExternalMsg item) => new External(item);

            /// <summary>
            /// Each test compares the tag only. update's property patterns, such as { IsLoadDialog:
            /// true }, depend on these tests, so a case is recognised even where the code does not
            /// name its class.
            /// </summary>
            public bool IsLoadDialog => _tag == Tags.LoadDialog;
            public bool IsStoredDatasetsLoaded => _tag == Tags.StoredDatasetsLoaded;
            public bool IsBrowseForFiles => _tag == Tags.BrowseForFiles;
            public bool IsBrowseForFolder => _tag == Tags.BrowseForFolder;
            public bool IsFileDropsForFiles => _tag == Tags.FileDropsForFiles;
            public bool IsXerFilesOpened => _tag == Tags.XerFilesOpened;
            public bool IsNodeSelectionChanged => _tag == Tags.NodeSelectionChanged;
            public bool IsRemoveProjectSelected => _tag == Tags.RemoveProjectSelected;
            public bool IsIsCreatingNewDatasetChanged => _tag == Tags.IsCreatingNewDatasetChanged;
            public bool IsAnalysisSetNameChanged => _tag == Tags.AnalysisSetNameChanged;
            public bool IsSelectedStoredDatasetIdxChanged => _tag == Tags.SelectedStoredDatasetIdxChanged;
            public bool IsRemoveDatasetSelected => _tag == Tags.RemoveDatasetSelected;
            public bool IsQuickSelectDataset => _tag == Tags.QuickSelectDataset;
            public bool IsLoadDataset => _tag == Tags.LoadDataset;
            public bool IsCancelDialog => _tag == Tags.CancelDialog;
            public bool IsExternal => _tag == Tags.External;

            /// <summary>The stored datasets read from the sda database.</summary>
            [Serializable]
            public sealed class StoredDatasetsLoaded : Msg
            {
                /// <summary>
                /// The array reference as given; the array is not copied.
                /// </summary>
                internal readonly StoredDataset[] item;
                internal StoredDatasetsLoaded(StoredDataset[] item) : base(Tags.StoredDatasetsLoaded) { this.item = item; }
                /// <summary>
                /// The attribute's second argument is the case tag and its third is the field's
                /// position, which matches the order fields() returns.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, Tags.StoredDatasetsLoaded, 0)]
                public StoredDataset[] Item => item;
                /// <summary>
                /// fields() feeds Equals and GetHashCode. Here it wraps the array, which the
                /// generic F# comparer compares element by element, so two loads that return equal
                /// sets are equal messages.
                /// </summary>
                internal override object[] fields() => new object[] { item };
            }

            /// <summary>Paths dropped on the dialog (or chosen with a picker): open these XER files.</summary>
            [Serializable]
            public sealed class FileDropsForFiles : Msg
            {
                /// <summary>
                /// The dropped or picked paths, which can be files or folders. update filters out
                /// the ones already open before any are read.
                /// </summary>
                internal readonly string[] item;
                internal FileDropsForFiles(string[] item) : base(Tags.FileDropsForFiles) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, Tags.FileDropsForFiles, 0)]
                public string[] Item => item;
                internal override object[] fields() => new object[] { item };
            }

            /// <summary>The files that were read, with their projects, and one message per file that could not be read.</summary>
            [Serializable]
            public sealed class XerFilesOpened : Msg
            {
                internal readonly OpenedXerFile[] item1;
                internal readonly string[] _failures;
                /// <summary>
                /// failures holds one message per file that could not be read. update joins them
                /// into processingMessage and takes their count as numFatalErrors; an empty array
                /// gives no message at all.
                /// </summary>
                internal XerFilesOpened(OpenedXerFile[] item1, string[] failures) : base(Tags.XerFilesOpened) { this.item1 = item1; _failures = failures; }
                [CompilationMapping(SourceConstructFlags.Field, Tags.XerFilesOpened, 0)]
                public OpenedXerFile[] Item1 => item1;
                [CompilationMapping(SourceConstructFlags.Field, Tags.XerFilesOpened, 1)]
                public string[] failures => _failures;
                internal override object[] fields() => new object[] { item1, _failures };
            }

            /// <summary>A file or project node of the tree was selected or unselected.</summary>
            [Serializable]
            public sealed class NodeSelectionChanged : Msg
            {
                internal readonly int _nodeId;
                internal readonly bool _isSelected;
                /// <summary>
                /// nodeId can belong to a file node or to a project node, since update numbers both
                /// from one counter. With isSelected false, the selection is cleared only when it
                /// is this node.
                /// </summary>
                internal NodeSelectionChanged(int nodeId, bool isSelected) : base(Tags.NodeSelectionChanged) { _nodeId = nodeId; _isSelected = isSelected; }
                [CompilationMapping(SourceConstructFlags.Field, Tags.NodeSelectionChanged, 0)]
                public int nodeId => _nodeId;
                [CompilationMapping(SourceConstructFlags.Field, Tags.NodeSelectionChanged, 1)]
                public bool isSelected => _isSelected;
                internal override object[] fields() => new object[] { _nodeId, _isSelected };
            }

            [Serializable]
            public sealed class IsCreatingNewDatasetChanged : Msg
            {
                internal readonly bool item;
                /// <summary>
                /// true means a new set built from the opened files, false means a stored set.
                /// update recomputes the caption from the value unless work is running.
                /// </summary>
                internal IsCreatingNewDatasetChanged(bool item) : base(Tags.IsCreatingNewDatasetChanged) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, Tags.IsCreatingNewDatasetChanged, 0)]
                public bool Item => item;
                internal override object[] fields() => new object[] { item };
            }

            [Serializable]
            public sealed class AnalysisSetNameChanged : Msg
            {
                internal readonly string item;
                /// <summary>
                /// The name typed for a new set. update stores a null as "" and trims the name only
                /// when the load starts.
                /// </summary>
                internal AnalysisSetNameChanged(string item) : base(Tags.AnalysisSetNameChanged) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, Tags.AnalysisSetNameChanged, 0)]
                public string Item => item;
                internal override object[] fields() => new object[] { item };
            }

            [Serializable]
            public sealed class SelectedStoredDatasetIdxChanged : Msg
            {
                internal readonly int item;
                /// <summary>
                /// An index into storedDatasets. withStoredDatasets stores any value out of range,
                /// -1 included, as -1, meaning no selection.
                /// </summary>
                internal SelectedStoredDatasetIdxChanged(int item) : base(Tags.SelectedStoredDatasetIdxChanged) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, Tags.SelectedStoredDatasetIdxChanged, 0)]
                public int Item => item;
                internal override object[] fields() => new object[] { item };
            }

            /// <summary>A result for Program; the dialog closes on it.</summary>
            [Serializable]
            public sealed class External : Msg
            {
                /// <summary>
                /// The ExternalMsg for Program. update's default branch returns the model unchanged
                /// and no command for it.
                /// </summary>
                internal readonly ExternalMsg item;
                internal External(ExternalMsg item) : base(Tags.External) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, Tags.External, 0)]
                public ExternalMsg Item => item;
                internal override object[] fields() => new object[] { item };
            }

            /// <summary>
            /// Formats with F#'s "%+A", so logs show the case name together with its fields.
            /// </summary>
            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Msg, string>, Unit, string, string, Msg>("%+A")).Invoke(this);

            /// <summary>
            /// Two messages are equal when their tags match and their fields() arrays are equal
            /// under comp, compared position by position. The order of values in each case's
            /// fields() is therefore part of equality.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is Msg other && other._tag == _tag
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, fields(), other.fields());

            /// <summary>
            /// Both Equals overloads use the ER comparer, under which NaN equals NaN. This matters
            /// only for fields that hold floating-point values somewhere inside them.
            /// </summary>
            public bool Equals(Msg obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            /// <summary>
            /// The hash starts from the tag and folds in each field's hash with Types.combineHash,
            /// in fields() order. A case without fields hashes to its tag alone; for example
            /// CancelDialog hashes to 14.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = _tag;
                foreach (var field in fields())
                    hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, field));
                return hash;
            }

            /// <summary>
            /// Hashes with F#'s GenericEqualityComparer, the comparer F# uses for hashing.
            /// </summary>
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// What the dialog reports to Program (inside Msg.External): a loaded dataset (tag 0), the
        /// dialog closed without one (1), or an error to show (2).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ExternalMsg : IEquatable<ExternalMsg>, IStructuralEquatable
        {
            /// <summary>
            /// 0 is DatasetLoaded, 1 is Canceled and 2 is ErrorOccurred. These values are written
            /// as literals in the case constructors, the Is… tests and the Field mappings, so all
            /// of those places must agree.
            /// </summary>
            internal readonly int _tag;

            internal ExternalMsg(int tag)
            {
                _tag = tag;
            }

            public int Tag => _tag;

            [Serializable]
            internal sealed class _Canceled : ExternalMsg
            {
                /// <summary>
                /// Canceled has no fields, hence the single shared instance below. update sends it
                /// when the dialog gets CancelDialog.
                /// </summary>
                internal _Canceled() : base(1)
                {
                }
            }

            internal static readonly ExternalMsg _unique_Canceled = new _Canceled();

            /// <summary>
            /// For a new set, datasetName and datasetId are those given to it when it is stored.
            /// For a stored set they are the set's existing name and Guid.
            /// </summary>
            public static ExternalMsg NewDatasetLoaded(string datasetName, Guid datasetId, DelayCalculation.LoadedDataset item3) =>
                new DatasetLoaded(datasetName, datasetId, item3);

            public static ExternalMsg Canceled => _unique_Canceled;

            public static ExternalMsg NewErrorOccurred(Exception item) => new ErrorOccurred(item);

            /// <summary>
            /// Tag tests with literal values. They must match the numbers passed to the base
            /// constructors in the case classes.
            /// </summary>
            public bool IsDatasetLoaded => _tag == 0;
            public bool IsCanceled => _tag == 1;
            public bool IsErrorOccurred => _tag == 2;

            /// <summary>The chosen revisions, loaded, with the dataset's name and id.</summary>
            [Serializable]
            public sealed class DatasetLoaded : ExternalMsg
            {
                internal readonly string _datasetName;
                internal readonly Guid _datasetId;
                internal readonly DelayCalculation.LoadedDataset item3;

                /// <summary>
                /// item3 is the loaded dataset that Program takes over. The dialog keeps no
                /// reference to it.
                /// </summary>
                internal DatasetLoaded(string datasetName, Guid datasetId, DelayCalculation.LoadedDataset item3) : base(0)
                {
                    _datasetName = datasetName;
                    _datasetId = datasetId;
                    this.item3 = item3;
                }

                /// <summary>
                /// The Field mappings give case 0 with positions 0 to 2, the same order that
                /// fields() below returns.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public string datasetName => _datasetName;
                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                public Guid datasetId => _datasetId;
                [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
                public DelayCalculation.LoadedDataset Item3 => item3;
            }

            [Serializable]
            public sealed class ErrorOccurred : ExternalMsg
            {
                internal readonly Exception item;
                /// <summary>
                /// The exception from a failed command. errorOccurred has already replaced an
                /// AggregateException holding one inner exception with that inner exception.
                /// </summary>
                internal ErrorOccurred(Exception item) : base(2) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public Exception Item => item;
            }

            /// <summary>
            /// fields() is chosen by matching the runtime type instead of being virtual. Canceled,
            /// and any other instance, falls to the empty array, so Canceled equals Canceled by tag
            /// alone.
            /// </summary>
            internal object[] fields() => this switch
            {
                DatasetLoaded d => new object[] { d._datasetName, d._datasetId, d.item3 },
                ErrorOccurred e => new object[] { e.item },
                _ => Array.Empty<object>(),
            };

            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ExternalMsg, string>, Unit, string, string, ExternalMsg>("%+A")).Invoke(this);

            /// <summary>
            /// Equal when the tags match and the fields() arrays are equal under comp, position by
            /// position. A DatasetLoaded therefore equals another only when name, Guid and loaded
            /// dataset all compare equal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is ExternalMsg other && other._tag == _tag
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, fields(), other.fields());

            public bool Equals(ExternalMsg obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            /// <summary>
            /// The hash starts from the tag and folds in each field's hash in fields() order, so
            /// Canceled hashes to 1.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = _tag;
                foreach (var field in fields())
                    hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, field));
                return hash;
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The dialog's heading, after what the user is doing: choosing files (0), reviewing the
        /// opened revisions before loading (1), choosing a stored dataset (2), or waiting for the
        /// load (3). ToString gives the text.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class OpenProjectCaption : IEquatable<OpenProjectCaption>, IStructuralEquatable, IComparable<OpenProjectCaption>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The tag decides the heading text, the ordering and equality; a caption has no other
            /// state.
            /// </summary>
            internal readonly int _tag;

            internal OpenProjectCaption(int tag)
            {
                _tag = tag;
            }

            public int Tag => _tag;

            /// <summary>
            /// One instance per heading, made once. Equality compares tags, so it does not depend
            /// on which instance is used.
            /// </summary>
            internal static readonly OpenProjectCaption _unique_ChooseFiles = new OpenProjectCaption(0);
            internal static readonly OpenProjectCaption _unique_ReviewRevisions = new OpenProjectCaption(1);
            internal static readonly OpenProjectCaption _unique_ChooseStoredDataset = new OpenProjectCaption(2);
            internal static readonly OpenProjectCaption _unique_Loading = new OpenProjectCaption(3);

            public static OpenProjectCaption ChooseFiles => _unique_ChooseFiles;
            public static OpenProjectCaption ReviewRevisions => _unique_ReviewRevisions;
            public static OpenProjectCaption ChooseStoredDataset => _unique_ChooseStoredDataset;
            public static OpenProjectCaption Loading => _unique_Loading;

            public bool IsChooseFiles => _tag == 0;
            public bool IsReviewRevisions => _tag == 1;
            public bool IsChooseStoredDataset => _tag == 2;
            public bool IsLoading => _tag == 3;

            /// <summary>
            /// Maps each tag to its heading. Any tag other than 0 to 2 gives the loading text,
            /// Loading's 3 included.
            /// </summary>
            public override string ToString() => _tag switch
            {
                0 => "Open the XER files of the revisions to analyze",
                1 => "Review the revisions, name the analysis set and load it",
                2 => "Choose a stored analysis set",
                _ => "Loading the revisions",
            };

            /// <summary>
            /// Orders by tag: ChooseFiles, then ReviewRevisions, then ChooseStoredDataset, then
            /// Loading. A null argument counts as smaller and gives 1. The object overloads cast
            /// first, so a value of another type throws InvalidCastException.
            /// </summary>
            public int CompareTo(OpenProjectCaption obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);
            public int CompareTo(object obj) => CompareTo((OpenProjectCaption)obj);
            public int CompareTo(object obj, IComparer comp) => CompareTo((OpenProjectCaption)obj);
            public bool Equals(OpenProjectCaption obj) => obj != null && obj._tag == _tag;
            public override bool Equals(object obj) => obj is OpenProjectCaption other && Equals(other);
            /// <summary>
            /// The comparer is ignored because a caption has no fields. The tag is also the hash.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
            public int GetHashCode(IEqualityComparer comp) => _tag;
            public override int GetHashCode() => _tag;
        }

        /// <summary>
        /// A named set of revisions kept in the sda database. id: the set's id, a Guid made
        /// when it was stored (the key of the stored-dataset list); created: when it was stored
        /// (UTC); snapshots: its revisions, each the project of a XER file, in their order.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class StoredDataset : IEquatable<StoredDataset>, IStructuralEquatable
        {
            /// <summary>
            /// The key that RemoveDatasetSelected passes to Database.removeStoredDataset, taken
            /// before the list changes.
            /// </summary>
            internal readonly Guid _id;
            internal readonly string _name;
            internal readonly DateTime _created;
            /// <summary>
            /// The revisions in the order the set was stored. A stored load numbers them by
            /// position in this array.
            /// </summary>
            internal readonly global::Types.ProjectInfoSDA[] _snapshots;

            [CompilationMapping(SourceConstructFlags.Field, 0)] public Guid id => _id;
            [CompilationMapping(SourceConstructFlags.Field, 1)] public string name => _name;
            [CompilationMapping(SourceConstructFlags.Field, 2)] public DateTime created => _created;
            [CompilationMapping(SourceConstructFlags.Field, 3)] public global::Types.ProjectInfoSDA[] snapshots => _snapshots;

            /// <summary>
            /// update makes one only after a new set's revisions have loaded, with Guid.NewGuid(),
            /// the typed or derived name, DateTime.UtcNow and the loaded project infos.
            /// </summary>
            public StoredDataset(Guid id, string name, DateTime created, global::Types.ProjectInfoSDA[] snapshots)
            {
                _id = id;
                _name = name;
                _created = created;
                _snapshots = snapshots;
            }

            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<StoredDataset, string>, Unit, string, string, StoredDataset>("%+A")).Invoke(this);

            /// <summary>
            /// Compared field by field: the Guid, the name with ordinal string equality, the
            /// creation time, then the snapshots array element by element under comp.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is StoredDataset other
                && _id == other._id
                && string.Equals(_name, other._name)
                && _created == other._created
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _snapshots, other._snapshots);

            public bool Equals(StoredDataset obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            public int GetHashCode(IEqualityComparer comp)
            {
                // Folds the fields in reverse order, snapshots first and the Guid last, with a
                // null name counting as 0. Sets that are equal under Equals get equal parts and so
                // equal hashes.
                int hash = Types.combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _snapshots));
                hash = Types.combineHash(hash, _created.GetHashCode());
                hash = Types.combineHash(hash, _name?.GetHashCode() ?? 0);
                return Types.combineHash(hash, _id.GetHashCode());
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The dialog's state; the bindings (DatasetManagement.cs) read these fields under the same
        /// names. isProcessing: files are being read (ProcessingMessage shown); isBusy: any work is
        /// running (commands off); canSubmit: the dialog takes files and can load; rootNodes: the
        /// opened XER files (OpenedXerFile), each with its projects; selectedNodeId: the selected
        /// file or project node; the four counts describe the opened revisions; storedDatasets and
        /// selectedStoredDatasetIdx (-1: none) the stored sets; isCreatingNewDataset: a new set from
        /// files rather than a stored one; analysisSetName: the new set's name.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class OpenProjectModel : IEquatable<OpenProjectModel>, IStructuralEquatable
        {
            /// <summary>
            /// processing() sets both isProcessing and isBusy; withNodes clears both;
            /// withStoredDatasets copies isProcessing into isBusy. The busy guard in update reads
            /// isBusy.
            /// </summary>
            internal readonly bool _isProcessing;
            internal readonly bool _isBusy;
            internal readonly bool _canSubmit;
            internal readonly IOpenedDatasetNode[] _rootNodes;
            /// <summary>
            /// ValueNone means no node is selected. Otherwise it holds the id of a file node or a
            /// project node.
            /// </summary>
            internal readonly FSharpValueOption<int> _selectedNodeId;
            /// <summary>
            /// A null here stands for F# None: emptyOpenProjectModel, and XerFilesOpened without
            /// failures, pass null. Some carries either the progress text or the list of files that
            /// could not be opened.
            /// </summary>
            internal readonly FSharpOption<string> _processingMessage;
            internal readonly int _numSnapshots;
            /// <summary>
            /// The number of projects whose project id and data date already appeared in an earlier
            /// project. LoadDataset keeps only the first of each such group.
            /// </summary>
            internal readonly int _numDuplicateSnapshots;
            /// <summary>
            /// Set to the number of files that failed in the last read. numNonFatalErrors starts at
            /// 0, and update and its helpers only carry it over.
            /// </summary>
            internal readonly int _numFatalErrors;
            internal readonly int _numNonFatalErrors;
            internal readonly OpenProjectCaption _caption;
            internal readonly StoredDataset[] _storedDatasets;
            internal readonly bool _isCreatingNewDataset;
            /// <summary>
            /// -1 means no stored set is selected. withStoredDatasets keeps any other value within
            /// storedDatasets' bounds.
            /// </summary>
            internal readonly int _selectedStoredDatasetIdx;
            internal readonly string _analysisSetName;

            [CompilationMapping(SourceConstructFlags.Field, 0)] public bool isProcessing => _isProcessing;
            [CompilationMapping(SourceConstructFlags.Field, 1)] public bool isBusy => _isBusy;
            [CompilationMapping(SourceConstructFlags.Field, 2)] public bool canSubmit => _canSubmit;
            [CompilationMapping(SourceConstructFlags.Field, 3)] public IOpenedDatasetNode[] rootNodes => _rootNodes;
            [CompilationMapping(SourceConstructFlags.Field, 4)] public FSharpValueOption<int> selectedNodeId => _selectedNodeId;
            [CompilationMapping(SourceConstructFlags.Field, 5)] public FSharpOption<string> processingMessage => _processingMessage;
            [CompilationMapping(SourceConstructFlags.Field, 6)] public int numSnapshots => _numSnapshots;
            [CompilationMapping(SourceConstructFlags.Field, 7)] public int numDuplicateSnapshots => _numDuplicateSnapshots;
            [CompilationMapping(SourceConstructFlags.Field, 8)] public int numFatalErrors => _numFatalErrors;
            [CompilationMapping(SourceConstructFlags.Field, 9)] public int numNonFatalErrors => _numNonFatalErrors;
            [CompilationMapping(SourceConstructFlags.Field, 10)] public OpenProjectCaption caption => _caption;
            [CompilationMapping(SourceConstructFlags.Field, 11)] public StoredDataset[] storedDatasets => _storedDatasets;
            [CompilationMapping(SourceConstructFlags.Field, 12)] public bool isCreatingNewDataset => _isCreatingNewDataset;
            [CompilationMapping(SourceConstructFlags.Field, 13)] public int selectedStoredDatasetIdx => _selectedStoredDatasetIdx;
            [CompilationMapping(SourceConstructFlags.Field, 14)] public string analysisSetName => _analysisSetName;

            /// <summary>
            /// A positional constructor with fifteen arguments. update rebuilds the whole model to
            /// change one field, so a new field must be threaded through every call.
            /// </summary>
            public OpenProjectModel(bool isProcessing, bool isBusy, bool canSubmit, IOpenedDatasetNode[] rootNodes,
                FSharpValueOption<int> selectedNodeId, FSharpOption<string> processingMessage, int numSnapshots,
                int numDuplicateSnapshots, int numFatalErrors, int numNonFatalErrors, OpenProjectCaption caption,
                StoredDataset[] storedDatasets, bool isCreatingNewDataset, int selectedStoredDatasetIdx, string analysisSetName)
            {
                _isProcessing = isProcessing;
                _isBusy = isBusy;
                _canSubmit = canSubmit;
                _rootNodes = rootNodes;
                _selectedNodeId = selectedNodeId;
                _processingMessage = processingMessage;
                _numSnapshots = numSnapshots;
                _numDuplicateSnapshots = numDuplicateSnapshots;
                _numFatalErrors = numFatalErrors;
                _numNonFatalErrors = numNonFatalErrors;
                _caption = caption;
                _storedDatasets = storedDatasets;
                _isCreatingNewDataset = isCreatingNewDataset;
                _selectedStoredDatasetIdx = selectedStoredDatasetIdx;
                _analysisSetName = analysisSetName;
            }

            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OpenProjectModel, string>, Unit, string, string, OpenProjectModel>("%+A")).Invoke(this);

            /// <summary>
            /// Compares all fifteen fields. Arrays and options are compared through comp, element
            /// by element, and the name with ordinal equality. An unchanged model therefore
            /// compares equal even when update rebuilt it.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is OpenProjectModel other
                && _isProcessing == other._isProcessing
                && _isBusy == other._isBusy
                && _canSubmit == other._canSubmit
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _rootNodes, other._rootNodes)
                && _selectedNodeId.Equals(other._selectedNodeId, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _processingMessage, other._processingMessage)
                && _numSnapshots == other._numSnapshots
                && _numDuplicateSnapshots == other._numDuplicateSnapshots
                && _numFatalErrors == other._numFatalErrors
                && _numNonFatalErrors == other._numNonFatalErrors
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _caption, other._caption)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _storedDatasets, other._storedDatasets)
                && _isCreatingNewDataset == other._isCreatingNewDataset
                && _selectedStoredDatasetIdx == other._selectedStoredDatasetIdx
                && string.Equals(_analysisSetName, other._analysisSetName);

            public bool Equals(OpenProjectModel obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            /// <summary>
            /// Folds the fifteen fields in reverse order, name first and isProcessing last.
            /// Booleans count as 1 or 0 and a null name counts as 0.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = Types.combineHash(0, _analysisSetName?.GetHashCode() ?? 0);
                hash = Types.combineHash(hash, _selectedStoredDatasetIdx);
                hash = Types.combineHash(hash, _isCreatingNewDataset ? 1 : 0);
                hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _storedDatasets));
                hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _caption));
                hash = Types.combineHash(hash, _numNonFatalErrors);
                hash = Types.combineHash(hash, _numFatalErrors);
                hash = Types.combineHash(hash, _numDuplicateSnapshots);
                hash = Types.combineHash(hash, _numSnapshots);
                hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _processingMessage));
                hash = Types.combineHash(hash, _selectedNodeId.GetHashCode(comp));
                hash = Types.combineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _rootNodes));
                hash = Types.combineHash(hash, _canSubmit ? 1 : 0);
                hash = Types.combineHash(hash, _isBusy ? 1 : 0);
                return Types.combineHash(hash, _isProcessing ? 1 : 0);
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The dialog as it opens: nothing opened, nothing running, a new set to be made from files
        /// (the stored sets arrive after LoadDialog), no stored set selected.
        /// </summary>
        public static OpenProjectModel emptyOpenProjectModel { get; } =
            new OpenProjectModel(false, false, true, Array.Empty<IOpenedDatasetNode>(), FSharpValueOption<int>.ValueNone,
                null, 0, 0, 0, 0, OpenProjectCaption.ChooseFiles, Array.Empty<StoredDataset>(), true, -1, "");

        /// <summary>
        /// The dialog's update: the new model and the commands to run. Files are read and revisions
        /// loaded on the thread pool, their results coming back as XerFilesOpened and External; the
        /// stored datasets are read and removed, and the pickers (pickXerFiles, pickXerFolder) shown,
        /// on the UI thread. What a picker gives comes back as FileDropsForFiles, where a folder
        /// stands for its .xer files. A new set is stored once its revisions have loaded.
        /// </summary>
        public static Tuple<OpenProjectModel, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> update(
            global::Types.ApplicationContext appCtx, Msg msg, OpenProjectModel model)
        {
            // The empty command, returned by every branch that only changes the model or ignores
            // the message.
            var none = Cmd.none<Msg>();
            switch (msg)
            {
                // The model is left as it is. The stored sets are read by a command whose result
                // comes back as StoredDatasetsLoaded; a failure becomes ErrorOccurred through
                // errorOccurred.
                case { IsLoadDialog: true }:
                    return Tuple.Create(model, onUiThread(() => Database.tryReadStoredDatasets(appCtx.getConnection), Msg.NewStoredDatasetsLoaded));

                // The selected index survives only if it is still inside the new list; for example
                // index 3 becomes -1 when two sets come back. This branch also receives the
                // re-read list after RemoveDatasetSelected.
                case Msg.StoredDatasetsLoaded { Item: var stored }:
                    return Tuple.Create(withStoredDatasets(model, stored, model.selectedStoredDatasetIdx, model.isCreatingNewDataset), none);

                // While isBusy is set, user commands are dropped, so no second read or load starts
                // over a running one. This case must stay above the handlers of those messages,
                // because a switch takes the first matching case. Results, selection changes, name
                // and flag edits, and CancelDialog still go through.
                case { IsBrowseForFiles: true } or { IsBrowseForFolder: true } or { IsFileDropsForFiles: true } or { IsRemoveProjectSelected: true }
                    or { IsRemoveDatasetSelected: true } or { IsQuickSelectDataset: true } or { IsLoadDataset: true } when model.isBusy:
                    return Tuple.Create(model, none);

                case { IsBrowseForFiles: true }:
                    return Tuple.Create(model, onUiThread(() => pickXerFiles(null), Msg.NewFileDropsForFiles));

                case { IsBrowseForFolder: true }:
                    return Tuple.Create(model, onUiThread(() => pickXerFolder(null), Msg.NewFileDropsForFiles));

                case Msg.FileDropsForFiles { Item: var paths }:
                {
                    // A null or empty list of paths changes nothing and starts no read.
                    if (paths == null || paths.Length == 0)
                        return Tuple.Create(model, none);
                    // The paths of the files already open. Each new path goes through
                    // Path.GetFullPath before the lookup, and exact repeats in the drop are
                    // removed by Distinct, so a file dropped twice is read once.
                    var opened = new HashSet<string>(openedFiles(model).Select(file => file.path));
                    // One past the highest id of any open file or project, or 0 when nothing is
                    // open. For example, file 0 with projects 1 and 2 plus file 3 with project 4
                    // gives 5. openXerFiles receives it as the first free id, which keeps file and
                    // project ids from clashing.
                    int firstNodeId = openedFiles(model).SelectMany(file => file.snapshots.Select(s => s.nodeId).Append(file.nodeId)).DefaultIfEmpty(-1).Max() + 1;
                    // The model switches to processing at once, so commands go off and the message
                    // shows. The open-path set and the first id are taken now, and the read then
                    // runs on the thread pool.
                    return Tuple.Create(processing(model, "Reading the XER files", model.caption),
                        onThreadPool(() => openXerFiles(xerFilesOf(paths).Where(path => !opened.Contains(Path.GetFullPath(path))).Distinct().ToArray(), firstNodeId),
                            result => Msg.NewXerFilesOpened(result.Item1, result.Item2)));
                }

                // The new files go after the existing ones and the selection is kept. With two
                // unreadable files, the message is "Could not open:" followed by their two
                // messages on separate lines, and numFatalErrors becomes 2.
                case Msg.XerFilesOpened { Item1: var files, failures: var failures }:
                    return Tuple.Create(withNodes(model, model.rootNodes.Concat(files).ToArray(), model.selectedNodeId,
                        failures.Length == 0 ? null : FSharpOption<string>.Some("Could not open:\n" + string.Join("\n", failures)), failures.Length), none);

                // Selecting stores the node. Unselecting clears the selection only when that node
                // is the selected one, so an unselect for any other node, such as the previous
                // node losing its check after a new one got it, leaves the newer selection in
                // place.
                case Msg.NodeSelectionChanged { nodeId: var nodeId, isSelected: var isSelected }:
                    return Tuple.Create(new OpenProjectModel(model.isProcessing, model.isBusy, model.canSubmit, model.rootNodes,
                        isSelected ? FSharpValueOption<int>.NewValueSome(nodeId) : isSelectedNode(model, nodeId) ? FSharpValueOption<int>.ValueNone : model.selectedNodeId,
                        model.processingMessage, model.numSnapshots, model.numDuplicateSnapshots, model.numFatalErrors, model.numNonFatalErrors, model.caption,
                        model.storedDatasets, model.isCreatingNewDataset, model.selectedStoredDatasetIdx, model.analysisSetName), none);

                case { IsRemoveProjectSelected: true }:
                {
                    // With nothing selected there is nothing to remove.
                    if (model.selectedNodeId.IsNone)
                        return Tuple.Create(model, none);
                    // The id can be a file's or a project's, so it is tested against both below.
                    // Root nodes that are not files are dropped, because the list is rebuilt from
                    // openedFiles.
                    int selected = model.selectedNodeId.Value;
                    // A file goes with all its projects, a project alone; a file left without projects goes too.
                    var rootNodes = openedFiles(model).Where(file => file.nodeId != selected)
                        .Select(file => new OpenedXerFile(file.nodeId, file.path, file.displayPath, file.snapshots.Where(s => s.nodeId != selected).ToArray()))
                        .Where(file => file.snapshots.Length > 0).ToArray<IOpenedDatasetNode>();
                    // The removed node was the selected one, so the selection is cleared. The
                    // message and the fatal count are kept, the counts are recomputed, and
                    // removing the last file brings the caption back to ChooseFiles.
                    return Tuple.Create(withNodes(model, rootNodes, FSharpValueOption<int>.ValueNone, model.processingMessage, model.numFatalErrors), none);
                }

                // Only the flag and the caption derived from it change; the opened files and the
                // stored selection stay as they are.
                case Msg.IsCreatingNewDatasetChanged { Item: var isCreatingNewDataset }:
                    return Tuple.Create(withStoredDatasets(model, model.storedDatasets, model.selectedStoredDatasetIdx, isCreatingNewDataset), none);

                // A null name is stored as "", so later code can call Trim and IsNullOrWhiteSpace
                // on it without a null check.
                case Msg.AnalysisSetNameChanged { Item: var name }:
                    return Tuple.Create(new OpenProjectModel(model.isProcessing, model.isBusy, model.canSubmit, model.rootNodes, model.selectedNodeId,
                        model.processingMessage, model.numSnapshots, model.numDuplicateSnapshots, model.numFatalErrors, model.numNonFatalErrors, model.caption,
                        model.storedDatasets, model.isCreatingNewDataset, model.selectedStoredDatasetIdx, name ?? ""), none);

                // An index out of range, such as -1, leaves the flag as it was, and
                // withStoredDatasets then stores -1.
                case Msg.SelectedStoredDatasetIdxChanged { Item: var idx }:
                    // Choosing a stored set means loading it rather than a new one.
                    return Tuple.Create(withStoredDatasets(model, model.storedDatasets, idx,
                        idx >= 0 && idx < model.storedDatasets.Length ? false : model.isCreatingNewDataset), none);

                case { IsRemoveDatasetSelected: true }:
                {
                    // No stored set selected: nothing to remove.
                    if (model.selectedStoredDatasetIdx < 0 || model.selectedStoredDatasetIdx >= model.storedDatasets.Length)
                        return Tuple.Create(model, none);
                    // The Guid is taken now and the selection cleared at once. Removal and re-read
                    // run together in one command on the UI thread, and the fresh list comes back
                    // as StoredDatasetsLoaded. An exception from either step becomes
                    // ErrorOccurred.
                    Guid id = model.storedDatasets[model.selectedStoredDatasetIdx].id;
                    return Tuple.Create(withStoredDatasets(model, model.storedDatasets, -1, model.isCreatingNewDataset),
                        onUiThread(() =>
                        {
                            Database.removeStoredDataset(appCtx.getConnection, id);
                            return Database.tryReadStoredDatasets(appCtx.getConnection);
                        }, Msg.NewStoredDatasetsLoaded));
                }

                // Reached only when not busy and building a new set. Otherwise LoadDataset falls
                // through to the stored-set case below.
                case { IsLoadDataset: true } when model.isCreatingNewDataset:
                {
                    // Each revision once: a project opened twice with the same data date is loaded from its first file.
                    var revisions = openedFiles(model).SelectMany(file => file.snapshots.Select(s => new DelayCalculation.SnapshotToLoad(file.nodeId, s.nodeId, s.projectInfo)))
                        .GroupBy(r => (r.projectInfo.projectId, r.projectInfo.dataDate)).Select(g => g.First()).ToArray();
                    // No projects are open, so nothing is loaded and the dialog stays as it is.
                    if (revisions.Length == 0)
                        return Tuple.Create(model, none);
                    // A blank name falls back to the first kept revision's project name. Any other
                    // name is trimmed, so "  Phase 2 " becomes "Phase 2".
                    string name = string.IsNullOrWhiteSpace(model.analysisSetName) ? revisions[0].projectInfo.projectName : model.analysisSetName.Trim();
                    // The caption turns to Loading and the model stays busy until the External
                    // result arrives.
                    return Tuple.Create(processing(model, "Loading " + revisions.Length + " revisions", OpenProjectCaption.Loading),
                        onThreadPool(() =>
                        {
                            // The load runs with false here and with true for a stored set. The
                            // set is written only after loadDataset returns, so a failed load
                            // stores nothing. Any exception in this block becomes ErrorOccurred
                            // instead of DatasetLoaded.
                            var loaded = loadDataset(System.Threading.CancellationToken.None, revisions, false);
                            // The stored set keeps loaded.projectInfos, in the order loadDataset
                            // returns them, and a later stored load reads these same infos back.
                            var stored = new StoredDataset(Guid.NewGuid(), name, DateTime.UtcNow, loaded.projectInfos);
                            Database.storeDataset(appCtx.getConnection, stored);
                            return ExternalMsg.NewDatasetLoaded(stored.name, stored.id, loaded);
                        }, Msg.NewExternal));
                }

                case { IsLoadDataset: true } or { IsQuickSelectDataset: true }:
                {
                    // No stored set selected: nothing to load.
                    if (model.selectedStoredDatasetIdx < 0 || model.selectedStoredDatasetIdx >= model.storedDatasets.Length)
                        return Tuple.Create(model, none);
                    var stored = model.storedDatasets[model.selectedStoredDatasetIdx];
                    // Each revision of a stored set gets -1 as its file id and its position in the
                    // set as its own id, keeping the stored order.
                    var revisions = stored.snapshots.Select((info, position) => new DelayCalculation.SnapshotToLoad(-1, position, info)).ToArray();
                    // The set is loaded again under its existing name and Guid and is not stored a
                    // second time.
                    return Tuple.Create(processing(model, "Loading " + revisions.Length + " revisions", OpenProjectCaption.Loading),
                        onThreadPool(() => ExternalMsg.NewDatasetLoaded(stored.name, stored.id, loadDataset(System.Threading.CancellationToken.None, revisions, true)),
                            Msg.NewExternal));
                }

                case { IsCancelDialog: true }:
                    // The model is left unchanged and Canceled is sent back at once as an External
                    // message.
                    return Tuple.Create(model, Cmd.OfFunc.result(Msg.NewExternal(ExternalMsg.Canceled)));

                // Reached by External and by any message not matched above, including a
                // LoadDataset or QuickSelectDataset that the busy guard already handled.
                default:
                    // External: Program takes it before it reaches here.
                    return Tuple.Create(model, none);
            }
        }

        /// <summary>The opened files, the dialog's root nodes.</summary>
        internal static IEnumerable<OpenedXerFile> openedFiles(OpenProjectModel model) => model.rootNodes.OfType<OpenedXerFile>();

        /// <summary>The heading: a stored set, files to open, or opened revisions to review.</summary>
        internal static OpenProjectCaption captionOf(bool isCreatingNewDataset, IOpenedDatasetNode[] rootNodes) =>
            !isCreatingNewDataset ? OpenProjectCaption.ChooseStoredDataset
                : rootNodes.Length == 0 ? OpenProjectCaption.ChooseFiles : OpenProjectCaption.ReviewRevisions;

        /// <summary>
        /// The dialog over the given files, idle: the counts are of their projects (a duplicate has
        /// the project id and data date of an earlier one), numFatalErrors the files the last read
        /// could not open (processingMessage names them).
        /// </summary>
        internal static OpenProjectModel withNodes(OpenProjectModel model, IOpenedDatasetNode[] rootNodes, FSharpValueOption<int> selectedNodeId,
            FSharpOption<string> processingMessage, int numFatalErrors)
        {
            // The projects of every open file, file by file in tree order; root nodes that are not
            // files add none.
            var snapshots = rootNodes.OfType<OpenedXerFile>().SelectMany(file => file.snapshots).ToArray();
            // For example, three projects where two share a project id and data date give
            // numSnapshots 3 and numDuplicateSnapshots 1.
            int numDistinct = snapshots.Select(s => (s.projectInfo.projectId, s.projectInfo.dataDate)).Distinct().Count();
            // A finished read or removal leaves the dialog idle: isProcessing and isBusy false,
            // canSubmit true. The caption is recomputed from the flag and whether any node is
            // left.
            return new OpenProjectModel(false, false, true, rootNodes, selectedNodeId, processingMessage, snapshots.Length, snapshots.Length - numDistinct,
                numFatalErrors, model.numNonFatalErrors, captionOf(model.isCreatingNewDataset, rootNodes), model.storedDatasets, model.isCreatingNewDataset,
                model.selectedStoredDatasetIdx, model.analysisSetName);
        }

        /// <summary>The dialog with the given stored sets and choice (an index out of range: none).</summary>
        internal static OpenProjectModel withStoredDatasets(OpenProjectModel model, StoredDataset[] storedDatasets, int selectedStoredDatasetIdx, bool isCreatingNewDataset) =>
            new OpenProjectModel(model.isProcessing, model.isProcessing, model.canSubmit, model.rootNodes, model.selectedNodeId, model.processingMessage,
                model.numSnapshots, model.numDuplicateSnapshots, model.numFatalErrors, model.numNonFatalErrors,
                model.isProcessing ? model.caption : captionOf(isCreatingNewDataset, model.rootNodes), storedDatasets, isCreatingNewDataset,
                selectedStoredDatasetIdx >= 0 && selectedStoredDatasetIdx < storedDatasets.Length ? selectedStoredDatasetIdx : -1, model.analysisSetName);

        /// <summary>The dialog while work runs: commands off, the message shown.</summary>
        internal static OpenProjectModel processing(OpenProjectModel model, string message, OpenProjectCaption caption) =>
            new OpenProjectModel(true, true, false, model.rootNodes, model.selectedNodeId, FSharpOption<string>.Some(message),
                model.numSnapshots, model.numDuplicateSnapshots, model.numFatalErrors, model.numNonFatalErrors, caption,
                model.storedDatasets, model.isCreatingNewDataset, model.selectedStoredDatasetIdx, model.analysisSetName);

        /// <summary>An exception from a command, as the External error that closes the dialog and shows it.</summary>
        internal static readonly FSharpFunc<Exception, Msg> errorOccurred = FuncConvert.FromFunc((Exception ex) =>
            Msg.NewExternal(ExternalMsg.NewErrorOccurred(ex is AggregateException { InnerExceptions.Count: 1 } aggregate ? aggregate.InnerException : ex)));

        /// <summary>A command that runs work where the command runs (the UI thread) and sends its result.</summary>
        internal static FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>> onUiThread<TResult>(Func<TResult> work, Func<TResult, Msg> toMsg) =>
            Cmd.OfFunc.either(FuncConvert.FromFunc((Unit _) => work()), null, FuncConvert.FromFunc(toMsg), errorOccurred);

        /// <summary>A command that runs work on the thread pool and sends its result.</summary>
        internal static FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>> onThreadPool<TResult>(Func<TResult> work, Func<TResult, Msg> toMsg) =>
            Cmd.OfTask.either(FuncConvert.FromFunc((Unit _) => Task.Run(work)), null, FuncConvert.FromFunc(toMsg), errorOccurred);

        /// <summary>Whether the node is the dialog's selected node.</summary>
        internal static bool isSelectedNode(OpenProjectModel model, int nodeId) =>
            model.selectedNodeId.IsSome && model.selectedNodeId.Value == nodeId;

        /// <summary>
        /// Bindings of one opened file (a root node): NodeId, Path, DisplayPath, IsSelected (two-way)
        /// and Snapshots, the file's projects.
        /// </summary>
        public static FSharpList<Binding<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, Msg>> rootNodeBindings<TRoot>()
        {
            // x.Item1.Item2 is the dialog model and x.Item2 is the node. A root node that is not a
            // file shows "" for Path and DisplayPath and has no Snapshots. The Snapshots items are
            // keyed by nodeId, so a project keeps its item when other nodes come or go.
            return ListModule.OfArray(new[]
            {
                Binding.oneWay<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, int, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode> x) => x.Item2.nodeId)).Invoke("NodeId"),
                Binding.oneWay<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, string, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode> x) => x.Item2 is OpenedXerFile f ? f.path : "")).Invoke("Path"),
                Binding.oneWay<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, string, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode> x) => x.Item2 is OpenedXerFile f ? f.displayPath : "")).Invoke("DisplayPath"),
                Binding.twoWay<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, bool, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode> x) => isSelectedNode(x.Item1.Item2, x.Item2.nodeId)),
                    FuncConvert.FromFunc((bool v, Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode> x) => Msg.NewNodeSelectionChanged(x.Item2.nodeId, v)),
                    null).Invoke("IsSelected"),
                Binding.subModelSeq<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot[], OpenedSnapshot, int, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode> x) => x.Item2 is OpenedXerFile f ? f.snapshots : Array.Empty<OpenedSnapshot>()),
                    FuncConvert.FromFunc((OpenedSnapshot s) => s.nodeId),
                    FuncConvert.FromFunc((Unit _) => snapshotBindings<TRoot>())).Invoke("Snapshots"),
            });
        }

        /// <summary>
        /// Bindings of one project of an opened file: NodeId, ProjectId, ProjectName, DataDate and
        /// IsSelected (two-way).
        /// </summary>
        internal static FSharpList<Binding<Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot>, Msg>> snapshotBindings<TRoot>()
        {
            // x.Item1.Item1.Item2 reaches the dialog model through the parent file's pair.
            // IsSelected compares the project's id with the single selection and sends
            // NodeSelectionChanged with that project's id.
            return ListModule.OfArray(new[]
            {
                Binding.oneWay<Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot>, int, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot> x) => x.Item2.nodeId)).Invoke("NodeId"),
                Binding.oneWay<Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot>, string, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot> x) => x.Item2.projectInfo.projectId)).Invoke("ProjectId"),
                Binding.oneWay<Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot>, string, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot> x) => x.Item2.projectInfo.projectName)).Invoke("ProjectName"),
                Binding.oneWay<Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot>, DateTime, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot> x) => x.Item2.projectInfo.dataDate)).Invoke("DataDate"),
                Binding.twoWay<Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot>, bool, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot> x) => isSelectedNode(x.Item1.Item1.Item2, x.Item2.nodeId)),
                    FuncConvert.FromFunc((bool v, Tuple<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot> x) => Msg.NewNodeSelectionChanged(x.Item2.nodeId, v)),
                    null).Invoke("IsSelected"),
            });
        }

        /// <summary>Bindings of one stored dataset: Id, Name, Created and NumSnapshots.</summary>
        public static FSharpList<Binding<Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset>, Msg>> storedDatasetBindings<TRoot>()
        {
            // All four bindings are read-only. NumSnapshots is the number of revisions in the
            // set's snapshots array.
            return ListModule.OfArray(new[]
            {
                Binding.oneWay<Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset>, Guid, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset> x) => x.Item2.id)).Invoke("Id"),
                Binding.oneWay<Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset>, string, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset> x) => x.Item2.name)).Invoke("Name"),
                Binding.oneWay<Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset>, DateTime, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset> x) => x.Item2.created)).Invoke("Created"),
                Binding.oneWay<Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset>, int, Msg>(
                    FuncConvert.FromFunc((Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset> x) => x.Item2.snapshots.Length)).Invoke("NumSnapshots"),
            });
        }

        /// <summary>OpenedXerFile's equality and hashing: structural, field by field, as F# makes them.</summary>
        public sealed partial class OpenedXerFile
        {
            /// <summary>
            /// Folds the fields in reverse order, snapshots first and nodeId last, with a null path
            /// or display path counting as 0.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = Types.combineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, snapshotsField));
                hash = Types.combineHash(hash, displayPathField?.GetHashCode() ?? 0);
                hash = Types.combineHash(hash, pathField?.GetHashCode() ?? 0);
                return Types.combineHash(hash, nodeIdField);
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Equal when the node ids, both paths (ordinal) and the projects, compared element by
            /// element under comp, all match.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is OpenedXerFile other
                && nodeIdField == other.nodeIdField
                && string.Equals(pathField, other.pathField)
                && string.Equals(displayPathField, other.displayPathField)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, snapshotsField, other.snapshotsField);

            /// <summary>
            /// Both Equals overloads use the ER comparer, the same as the other types in this file.
            /// </summary>
            public bool Equals(OpenedXerFile obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

            public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        }
    }
}
