/*
 * Exposes an open-project view model to WPF through Elmish.WPF and defines two F# style records
 * for the dataset tree it shows. bindings builds a list of named one-way, two-way, command and
 * sub-model-sequence bindings. Each binding reads only the OpenProjectModel half of a (TRoot,
 * OpenProjectModel) pair, and user actions become Msg values. OpenedSnapshot pairs a node id with
 * project info. OpenedXerFile groups snapshots under a path and implements IOpenedDatasetNode, the
 * element type bound under RootNodes. Both records set their fields in the constructor, expose
 * them through getters, and check nodeId first when they compare or test equality.
 */
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>
        /// Generic over TRoot so the same bindings can be mounted under any parent model. No
        /// binding reads Item1, so only the OpenProjectModel part drives the view, and each call
        /// builds a new list.
        /// </summary>
        public static FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>> bindings<TRoot>()
        {
            // Nested Cons calls build an F# list ending in Empty, with one binding per view
            // property name. Most commands are gated on !isBusy, but DropFilesCommand is gated on
            // canSubmit; when a cmdParamIf function yields ValueNone the command reports that it
            // cannot execute and dispatches nothing. The drop parameter goes through `as
            // string[]`, so any other payload reaches NewFileDropsForFiles as null. RootNodes
            // items are keyed by nodeId and StoredDatasets items by id, so items are matched
            // across updates by those keys. IsDropEnabled and CanSubmit expose the same canSubmit
            // flag, and each two-way setter wraps the new value in its matching *Changed message.
            return FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, bool, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => x.Item2.isProcessing)).Invoke("IsProcessing"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, bool, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => x.Item2.isBusy)).Invoke("IsBusy"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Extensions.__n7b31ed3a109a43f685546bfc<Msg, Tuple<TRoot, OpenProjectModel>>(Msg.BrowseForFiles, FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => !x.Item2.isBusy), null).Invoke("BrowseFilesCommand"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Extensions.__n7b31ed3a109a43f685546bfc<Msg, Tuple<TRoot, OpenProjectModel>>(Msg.BrowseForFolder, FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => !x.Item2.isBusy), null).Invoke("BrowseFolderCommand"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, bool, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => x.Item2.canSubmit)).Invoke("IsDropEnabled"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.cmdParamIf<Tuple<TRoot, OpenProjectModel>, Msg>(FuncConvert.FromFunc((object p, Tuple<TRoot, OpenProjectModel> x) => x.Item2.canSubmit ? FSharpValueOption<Msg>.NewValueSome(Msg.NewFileDropsForFiles(p as string[])) : FSharpValueOption<Msg>.ValueNone), null, null).Invoke("DropFilesCommand"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.subModelSeq<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode[], IOpenedDatasetNode, int, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode[]>.FromConverter(x => x.Item2.rootNodes), FSharpFunc<IOpenedDatasetNode, int>.FromConverter(x => x.nodeId), FSharpFunc<Unit, FSharpList<Elmish.WPF.Binding<Tuple<Tuple<TRoot, OpenProjectModel>, IOpenedDatasetNode>, Msg>>>.FromConverter(_ => rootNodeBindings<TRoot>())).Invoke("RootNodes"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, bool, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => x.Item2.rootNodes.Length > 0)).Invoke("HasNodes"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.cmdParamIf<Tuple<TRoot, OpenProjectModel>, Msg>(FuncConvert.FromFunc((object p, Tuple<TRoot, OpenProjectModel> x) => !x.Item2.isBusy ? FSharpValueOption<Msg>.NewValueSome(Msg.RemoveProjectSelected) : FSharpValueOption<Msg>.ValueNone), null, null).Invoke("RemoveCommand"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Extensions.__n7b31ed3a109a43f685546bfc<Msg, Tuple<TRoot, OpenProjectModel>>(Msg.LoadDataset, FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => !x.Item2.isBusy), null).Invoke("SubmitCommand"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWayOpt<Tuple<TRoot, OpenProjectModel>, string, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, FSharpOption<string>>.FromConverter(x => x.Item2.processingMessage)).Invoke("ProcessingMessage"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, int, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, int>.FromConverter(x => x.Item2.numSnapshots)).Invoke("NumSnapshots"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, int, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, int>.FromConverter(x => x.Item2.numDuplicateSnapshots)).Invoke("NumDuplicateSnapshots"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, int, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, int>.FromConverter(x => x.Item2.numFatalErrors)).Invoke("NumFatalErrors"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, int, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, int>.FromConverter(x => x.Item2.numNonFatalErrors)).Invoke("NumNonFatalErrors"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, OpenProjectCaption, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, OpenProjectCaption>.FromConverter(x => x.Item2.caption)).Invoke("Caption"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, bool, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => x.Item2.canSubmit)).Invoke("CanSubmit"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.subModelSeq<Tuple<TRoot, OpenProjectModel>, StoredDataset[], StoredDataset, Guid, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, StoredDataset[]>.FromConverter(x => x.Item2.storedDatasets), FSharpFunc<StoredDataset, Guid>.FromConverter(x => x.id), FSharpFunc<Unit, FSharpList<Elmish.WPF.Binding<Tuple<Tuple<TRoot, OpenProjectModel>, StoredDataset>, Msg>>>.FromConverter(_ => storedDatasetBindings<TRoot>())).Invoke("StoredDatasets"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.cmdParamIf<Tuple<TRoot, OpenProjectModel>, Msg>(FuncConvert.FromFunc((object p, Tuple<TRoot, OpenProjectModel> x) => !x.Item2.isBusy ? FSharpValueOption<Msg>.NewValueSome(Msg.RemoveDatasetSelected) : FSharpValueOption<Msg>.ValueNone), null, null).Invoke("RemoveDatasetCommand"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.oneWay<Tuple<TRoot, OpenProjectModel>, bool, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => x.Item2.storedDatasets.Length > 0)).Invoke("HasStoredDatasets"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.twoWay<Tuple<TRoot, OpenProjectModel>, bool, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(pm => pm.Item2.isCreatingNewDataset), FuncConvert.FromFunc((bool v, Tuple<TRoot, OpenProjectModel> pm) => Msg.NewIsCreatingNewDatasetChanged(v)), null).Invoke("IsCreatingNewDataset"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.twoWay<Tuple<TRoot, OpenProjectModel>, int, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, int>.FromConverter(pm => pm.Item2.selectedStoredDatasetIdx), FuncConvert.FromFunc((int v, Tuple<TRoot, OpenProjectModel> pm) => Msg.NewSelectedStoredDatasetIdxChanged(v)), null).Invoke("SelectedStoredDatasetIdx"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Binding.twoWay<Tuple<TRoot, OpenProjectModel>, string, Msg>(FSharpFunc<Tuple<TRoot, OpenProjectModel>, string>.FromConverter(pm => pm.Item2.analysisSetName), FuncConvert.FromFunc((string v, Tuple<TRoot, OpenProjectModel> pm) => Msg.NewAnalysisSetNameChanged(v)), null).Invoke("AnalysisSetName"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Cons(Elmish.WPF.Extensions.__n7b31ed3a109a43f685546bfc<Msg, Tuple<TRoot, OpenProjectModel>>(Msg.QuickSelectDataset, FSharpFunc<Tuple<TRoot, OpenProjectModel>, bool>.FromConverter(x => !x.Item2.isBusy), null).Invoke("QuickSelectDatasetCommand"),
                FSharpList<Elmish.WPF.Binding<Tuple<TRoot, OpenProjectModel>, Msg>>.Empty))))))))))))))))))))))));
        }

        /// <summary>
        /// Record tying a tree node id to a ProjectInfoSDA. Equality, hashing and ordering are
        /// structural over (nodeId, projectInfo), so two instances with the same id and equal
        /// project info are interchangeable as keys in sorted or hashed collections.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class OpenedSnapshot : global::System.IEquatable<OpenedSnapshot>, global::System.Collections.IStructuralEquatable, global::System.IComparable<OpenedSnapshot>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Backing storage for nodeId and the first key in both CompareTo and Equals. It is
            /// internal, so code elsewhere in the assembly can reach the field directly.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int nodeIdField;

            /// <summary>
            /// Backing storage for projectInfo. It is compared, hashed and tested through
            /// ProjectInfoSDA's own structural members, so that type's rules decide ties between
            /// snapshots that share a nodeId.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Types.ProjectInfoSDA projectInfoField;

            /// <summary>
            /// Field index 0 in the mapping, matching its place as the first key in comparison.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int nodeId
            {
                get => this.nodeIdField;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public global::Types.ProjectInfoSDA projectInfo
            {
                get => this.projectInfoField;
            }

            /// <summary>
            /// Stores both values as given without checks. A null projectInfo is accepted here but
            /// would throw NullReferenceException once comparison, hashing or equality call into
            /// it.
            /// </summary>
            public OpenedSnapshot(int nodeId, global::Types.ProjectInfoSDA projectInfo)
            {
                this.nodeIdField = nodeId;
                this.projectInfoField = projectInfo;
            }

            /// <summary>
            /// Formats with F#'s %+A specifier, which prints the record structurally with its field
            /// names. The format object is rebuilt on each call.
            /// </summary>
            public override string ToString()
            {
                var format = new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<Da.DatasetManagement.OpenedSnapshot, string>, global::Microsoft.FSharp.Core.Unit, string, string, Da.DatasetManagement.OpenedSnapshot>("%+A");
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<Da.DatasetManagement.OpenedSnapshot, string>>(format).Invoke(this);
            }

            /// <summary>
            /// Orders first by nodeId and consults projectInfo only on a tie, using F#'s
            /// GenericComparer. Example: nodeId 3 against 5 gives -1 without touching projectInfo,
            /// while 4 against 4 returns whatever ProjectInfoSDA.CompareTo reports. A non-null
            /// instance sorts after a null one.
            /// </summary>
            public int CompareTo(Da.DatasetManagement.OpenedSnapshot obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int left = this.nodeIdField;
                        int right = obj.nodeIdField;
                        int order;
                        // An explicit three-way test rather than subtraction, so values such as
                        // int.MinValue against 1 cannot overflow into the wrong sign.
                        if (left < right)
                        {
                            order = -1;
                        }
                        else
                        {
                            order = ((left > right) ? 1 : 0);
                        }
                        if (order < 0)
                        {
                            return order;
                        }
                        else
                        {
                            if (order > 0)
                            {
                                return order;
                            }
                        }

                        // The shared F# comparer is passed so nested structural data inside
                        // ProjectInfoSDA is ordered the same way F# generic comparison would order
                        // it.
                        var genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        global::Types.ProjectInfoSDA thisProjectInfo = this.projectInfoField;
                        global::Types.ProjectInfoSDA otherProjectInfo = obj.projectInfoField;
                        return thisProjectInfo.CompareTo(otherProjectInfo, genericComparer);
                    }
                    // obj is null while this is not, so non-null sorts after null.
                    return 1;
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                }

                return 0;
            }

            /// <summary>
            /// Non-generic IComparable entry point. The explicit cast throws InvalidCastException
            /// for a non-null object of another type, while null casts to null and yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((Da.DatasetManagement.OpenedSnapshot)obj);
            }

            /// <summary>
            /// IStructuralComparable form with the same nodeId-then-projectInfo order. The caller's
            /// comparer, not GenericComparer, is handed to ProjectInfoSDA, so an outer structural
            /// comparison such as OpenedXerFile's snapshot-array step stays under one comparer. The
            /// cast throws the same InvalidCastException for other types.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                Da.DatasetManagement.OpenedSnapshot other = (Da.DatasetManagement.OpenedSnapshot)obj;
                if (this != null)
                {
                    if (other != null)
                    {
                        int left = this.nodeIdField;
                        int right = other.nodeIdField;
                        int order;
                        if (left < right)
                        {
                            order = -1;
                        }
                        else
                        {
                            order = ((left > right) ? 1 : 0);
                        }
                        if (order < 0)
                        {
                            return order;
                        }
                        else
                        {
                            if (order > 0)
                            {
                                return order;
                            }
                        }

                        global::Types.ProjectInfoSDA thisProjectInfo = this.projectInfoField;
                        global::Types.ProjectInfoSDA otherProjectInfo = other.projectInfoField;
                        return thisProjectInfo.CompareTo(otherProjectInfo, comp);
                    }
                    // other is null while this is not, so 1 puts non-null after null.
                    return 1;
                }
                else
                {
                    if (other != null)
                    {
                        return -1;
                    }
                }

                return 0;
            }


            /// <summary>
            /// Starts from 0 and folds in projectInfo's hash under comp, then nodeId, through
            /// Types.combineHash. The same two fields and comparer feed Equals(object, comp), so
            /// snapshots equal under that comparer hash alike.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    hash = Types.combineHash(hash, this.projectInfoField.GetHashCode(comp));
                    return Types.combineHash(hash, this.nodeIdField);
                }

                return 0;
            }

            /// <summary>
            /// Uses F#'s GenericEqualityComparer, so the plain hash agrees with the structural
            /// equality used by F# collections and dictionaries.
            /// </summary>
            public override int GetHashCode()
            {
                var comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer;
                return this.GetHashCode(comp);
            }

            /// <summary>
            /// Structural equality with a caller-supplied comparer. Any obj that is not an
            /// OpenedSnapshot gives false, because the as cast yields null. The nodeIds must match
            /// before projectInfo is compared under comp.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    Da.DatasetManagement.OpenedSnapshot other = obj as Da.DatasetManagement.OpenedSnapshot;
                    if (other != null)
                    {
                        if (this.nodeIdField == other.nodeIdField)
                        {
                            global::Types.ProjectInfoSDA thisProjectInfo = this.projectInfoField;
                            global::Types.ProjectInfoSDA otherProjectInfo = other.projectInfoField;
                            return thisProjectInfo.Equals(otherProjectInfo, comp);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Typed equality: the ids are checked first, then ProjectInfoSDA.Equals runs without
            /// an explicit comparer. A null argument gives false.
            /// </summary>
            public bool Equals(Da.DatasetManagement.OpenedSnapshot obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.nodeIdField == obj.nodeIdField)
                        {
                            return this.projectInfoField.Equals(obj.projectInfoField);
                        }
                        return false;
                    }
                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// Object override that delegates to the typed Equals. Null or any other type gives
            /// false, which keeps it in line with the GetHashCode override.
            /// </summary>
            public override bool Equals(object obj)
            {
                Da.DatasetManagement.OpenedSnapshot other = obj as Da.DatasetManagement.OpenedSnapshot;
                if (other != null)
                {
                    return this.Equals(other);
                }
                return false;
            }
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed partial class OpenedXerFile : global::System.IEquatable<OpenedXerFile>, global::System.Collections.IStructuralEquatable, global::System.IComparable<OpenedXerFile>, global::System.IComparable, global::System.Collections.IStructuralComparable, global::Da.Shared.IOpenedDatasetNode
        {
            /// <summary>
            /// OpenedXerFile is a record holding a node id, a file path, a separate display path
            /// and the snapshots under that node, and it implements IOpenedDatasetNode. This field
            /// backs nodeId, the first key in its ordering.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int nodeIdField;

            /// <summary>
            /// Backing storage for path, compared with string.CompareOrdinal, so culture and case
            /// rules play no part. Example: "B" sorts before "a" because 'B' (66) is below 'a'
            /// (97), although a culture-aware compare would put "a" first.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string pathField;

            /// <summary>
            /// Backing storage for displayPath. It is kept apart from path and consulted only when
            /// the paths tie.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string displayPathField;

            /// <summary>
            /// Backing storage for the snapshot array. The constructor stores the caller's array
            /// reference, so changing its elements later changes how this record compares.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Da.DatasetManagement.OpenedSnapshot[] snapshotsField;

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int nodeId
            {
                get => this.nodeIdField;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string path
            {
                get => this.pathField;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string displayPath
            {
                get => this.displayPathField;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public Da.DatasetManagement.OpenedSnapshot[] snapshots
            {
                get => this.snapshotsField;
            }


            /// <summary>
            /// Stores all four values without checks. A null path or displayPath is accepted, and
            /// string.CompareOrdinal orders null before any string and treats two nulls as equal.
            /// </summary>
            public OpenedXerFile(int nodeId, string path, string displayPath, global::Da.DatasetManagement.OpenedSnapshot[] snapshots)
            {
                this.nodeIdField = nodeId;
                this.pathField = path;
                this.displayPathField = displayPath;
                this.snapshotsField = snapshots;
            }

            /// <summary>
            /// Prints the record with the same %+A structural format used by OpenedSnapshot,
            /// including its snapshot array.
            /// </summary>
            public override string ToString()
            {
                var format = new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<Da.DatasetManagement.OpenedXerFile, string>, global::Microsoft.FSharp.Core.Unit, string, string, Da.DatasetManagement.OpenedXerFile>("%+A");
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<Da.DatasetManagement.OpenedXerFile, string>>(format).Invoke(this);
            }

            /// <summary>
            /// Orders by nodeId, then path, then displayPath (both ordinal), then the snapshot
            /// arrays under F# generic comparison with GenericComparer. Example: two files with
            /// nodeId 7 and paths "C:\b" and "C:\a" tie on nodeId, so CompareOrdinal's positive
            /// result is returned as is.
            /// </summary>
            public int CompareTo(Da.DatasetManagement.OpenedXerFile obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int left = this.nodeIdField;
                        int right = obj.nodeIdField;
                        int order;
                        if (left < right)
                        {
                            order = -1;
                        }
                        else
                        {
                            order = ((left > right) ? 1 : 0);
                        }
                        if (order < 0)
                        {
                            return order;
                        }
                        else
                        {
                            if (order > 0)
                            {
                                return order;
                            }
                        }

                        // CompareOrdinal can return any negative or positive magnitude, not just
                        // -1 or 1, so callers must test only the sign of the result.
                        int byPath = string.CompareOrdinal(this.pathField, obj.pathField);
                        if (byPath < 0)
                        {
                            return byPath;
                        }
                        else
                        {
                            if (byPath > 0)
                            {
                                return byPath;
                            }
                        }

                        // Reached only when the paths are ordinally equal, so two records for the
                        // same file are then ordered by their display text.
                        int byDisplayPath = string.CompareOrdinal(this.displayPathField, obj.displayPathField);
                        if (byDisplayPath < 0)
                        {
                            return byDisplayPath;
                        }
                        else
                        {
                            if (byDisplayPath > 0)
                            {
                                return byDisplayPath;
                            }
                        }

                        // Last tie-breaker: F# structural comparison of the two OpenedSnapshot
                        // arrays, which compares element pairs through OpenedSnapshot's own
                        // comparison.
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.snapshotsField, obj.snapshotsField);
                    }
                    return 1;
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                }

                return 0;
            }

            /// <summary>
            /// Non-generic entry point with the same cast rules as OpenedSnapshot's: other types
            /// throw InvalidCastException, and null yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((Da.DatasetManagement.OpenedXerFile)obj);
            }

            /// <summary>
            /// Comparer-aware variant of the same four-step order. Only the final snapshot-array
            /// step uses comp; the two string steps stay ordinal whatever comparer is passed.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                Da.DatasetManagement.OpenedXerFile other = (Da.DatasetManagement.OpenedXerFile)obj;
                if (this != null)
                {
                    if (other != null)
                    {
                        int left = this.nodeIdField;
                        int right = other.nodeIdField;
                        int order;
                        if (left < right)
                        {
                            order = -1;
                        }
                        else
                        {
                            order = ((left > right) ? 1 : 0);
                        }
                        if (order < 0)
                        {
                            return order;
                        }
                        else
                        {
                            if (order > 0)
                            {
                                return order;
                            }
                        }

                        int byPath = string.CompareOrdinal(this.pathField, other.pathField);
                        if (byPath < 0)
                        {
                            return byPath;
                        }
                        else
                        {
                            if (byPath > 0)
                            {
                                return byPath;
                            }
                        }

                        int byDisplayPath = string.CompareOrdinal(this.displayPathField, other.displayPathField);
                        if (byDisplayPath < 0)
                        {
                            return byDisplayPath;
                        }
                        else
                        {
                            if (byDisplayPath > 0)
                            {
                                return byDisplayPath;
                            }
                        }

                        // Passing comp through keeps nested OpenedSnapshot comparisons under the
                        // caller's comparer, via their IStructuralComparable CompareTo.
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.snapshotsField, other.snapshotsField);
                    }
                    // other is null while this is not, so non-null sorts after null.
                    return 1;
                }
                else
                {
                    if (other != null)
                    {
                        return -1;
                    }
                }

                return 0;
            }
        }
    }
}
