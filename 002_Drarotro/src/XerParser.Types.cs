/*
 * Defines the option, result, statistics and error types for parsing XER schedule text, plus small
 * helpers the parser uses. The cell helpers slice one entry out of a record line through an offset
 * table and turn it into an optional bool, int, double or DateTime, treating an empty cell as no
 * value. ParseSchedule creates a fresh RunningStatistics and passes it, with the token, Options
 * and ProjectInfo, to parseScheduleInternal. It then freezes the counters into
 * AdvancedScheduleFeatureStats and pairs them with the schedule in an Output. Exceptions other
 * than cancellation come back as a ParseScheduleError, taken from a ParseScheduleErrorException
 * when one is thrown. The remaining function objects test header maps for an index of -1, convert
 * hours to rounded minutes, collect or look up calendar ids, and pick keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using ExtraTopLevelOperators = Microsoft.FSharp.Core.ExtraTopLevelOperators;
using PrintfModule = Microsoft.FSharp.Core.PrintfModule;

namespace Drarotro
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class XerParser
    {
        /// <summary>
        /// Returns one cell of a record line without copying. entryOffsets holds the start index of
        /// each entry, and the next entry's start minus one marks where this one ends. The table
        /// must therefore hold one more offset than there are entries, and entryIndex + 1 must be a
        /// valid index into it, or the array read throws IndexOutOfRangeException.
        /// </summary>
        internal static ReadOnlySpan<char> getRecordEntryUsingOffsetTable(
          int[] entryOffsets,
          ReadOnlySpan<char> recordLine,
          int entryIndex)
        {
            int start = entryOffsets[entryIndex];
            // The trailing minus one drops the single separator character between entries. With
            // offsets {0, 3, 6}, entry 1 is Slice(3, 6 - 3 - 1), the two characters at positions 3
            // and 4. If the line ends without a separator, the closing offset must be the line
            // length plus one to get the whole last entry. A range beyond the line makes Slice
            // throw ArgumentOutOfRangeException.
            return recordLine.Slice(start, entryOffsets[entryIndex + 1] - start - 1);
        }

        /// <summary>
        /// Maps a flag cell to an optional bool: an empty cell gives ValueNone, "Y" gives true and
        /// "N" gives false.
        /// </summary>
        internal static FSharpValueOption<bool> parseOptionalBool(ReadOnlySpan<char> entry)
        {
            if (entry.Length == 0)
                return FSharpValueOption<bool>.ValueNone;
            if (entry.Equals("Y".AsSpan(), StringComparison.Ordinal))
                return FSharpValueOption<bool>.NewValueSome(true);
            // The comparisons are ordinal and exact, so "y", "Yes" or a padded " N" all fall
            // through to this throw with the message "invalid flag value" rather than yielding a
            // value.
            return entry.Equals("N".AsSpan(), StringComparison.Ordinal) ? FSharpValueOption<bool>.NewValueSome(false) : throw new Exception("invalid flag value");
        }

        /// <summary>
        /// An empty cell gives ValueNone without calling parseId. Any other text, whitespace
        /// included, goes to parseId, and any exception it raises reaches the caller.
        /// </summary>
        internal static FSharpValueOption<int> parseOptionalId(ReadOnlySpan<char> entry) => entry.IsEmpty ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(parseId(entry));

        /// <summary>
        /// int.Parse without a format provider uses the current culture and integer style.
        /// Surrounding whitespace and a leading sign are accepted, empty text throws
        /// FormatException, and a value beyond the int range throws OverflowException.
        /// </summary>
        internal static int parseInt(ReadOnlySpan<char> entry) => int.Parse(entry);

        /// <summary>
        /// Only a zero-length cell counts as absent. A cell holding spaces is passed to int.Parse
        /// and throws FormatException, so "" gives ValueNone while "  " fails.
        /// </summary>
        internal static FSharpValueOption<int> parseOptionalInt(ReadOnlySpan<char> entry) => entry.Length == 0 ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(int.Parse(entry));

        /// <summary>
        /// XER numbers always use '.' as the decimal separator, so they are parsed with the invariant
        /// culture whatever the thread culture is.
        /// </summary>
        internal static double parseDouble(ReadOnlySpan<char> entry) => double.Parse(entry, NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>
        /// Empty means absent, as in parseOptionalInt. NumberStyles.Float accepts a sign, a decimal
        /// point and an exponent but no group separators, so "8.5" gives 8.5 and "1.5E2" gives 150,
        /// while "1,000" throws FormatException.
        /// </summary>
        internal static FSharpValueOption<double> parseOptionalDouble(ReadOnlySpan<char> entry) => entry.Length == 0 ? FSharpValueOption<double>.ValueNone : FSharpValueOption<double>.NewValueSome(double.Parse(entry, NumberStyles.Float, CultureInfo.InvariantCulture));

        /// <summary>
        /// The pattern demands a four-digit year, then two-digit month, day, 24-hour hour and
        /// minute, separated exactly as shown and with no seconds. Any other layout, including a
        /// trailing seconds field or surrounding spaces, throws FormatException. The resulting
        /// DateTime has Kind Unspecified.
        /// </summary>
        internal static FSharpValueOption<DateTime> parseOptionalDateTime(ReadOnlySpan<char> entry) => entry.Length == 0 ? FSharpValueOption<DateTime>.ValueNone : FSharpValueOption<DateTime>.NewValueSome(DateTime.ParseExact(entry, "yyyy-MM-dd HH:mm".AsSpan(), (IFormatProvider)CultureInfo.InvariantCulture));

        /// <summary>
        /// Reads Helpers.exceptionDayBaseDate on each access instead of holding a copy, so
        /// XerParser code and Helpers always see the same base date.
        /// </summary>
        internal static DateTime exceptionDayBaseDate => Helpers.exceptionDayBaseDate;

        /// <summary>
        /// Field-by-field equality used by AdvancedScheduleFeatureStats.Equals(object,
        /// IEqualityComparer). It returns false for null or any object of another type, and
        /// otherwise requires all eight fields to match. The Unit argument is not read.
        /// </summary>
        internal static bool statsEqualObject(
          XerParser.AdvancedScheduleFeatureStats _this,
          object obj,
          Unit unitVar)
        {
            return obj is XerParser.AdvancedScheduleFeatureStats advancedScheduleFeatureStats && _this.numResourceDependentActivities == advancedScheduleFeatureStats.numResourceDependentActivities && _this.numExternalRelationships == advancedScheduleFeatureStats.numExternalRelationships && _this.numActivitiesWithExternalStartOrFinish == advancedScheduleFeatureStats.numActivitiesWithExternalStartOrFinish && _this.numSuspendedActivities == advancedScheduleFeatureStats.numSuspendedActivities && _this.usesNonstandardProgressedSchedulingMode == advancedScheduleFeatureStats.usesNonstandardProgressedSchedulingMode && _this.usesNonstandardStartToStartLagMode == advancedScheduleFeatureStats.usesNonstandardStartToStartLagMode && _this.usesNonstandardLagCalendarMode == advancedScheduleFeatureStats.usesNonstandardLagCalendarMode && _this.usesExternalRelationships == advancedScheduleFeatureStats.usesExternalRelationships;
        }

        /// <summary>
        /// Takes a snapshot of RunningStatistics once parsing has finished. Eight of its twelve
        /// counters are copied; the WBS summary, LOE, ALAP and expected-finish counts stay in
        /// RunningStatistics and do not appear in the result. Later changes to running do not
        /// affect the returned object, since its int and bool fields are copied by value.
        /// </summary>
        internal static XerParser.AdvancedScheduleFeatureStats freezeStats(
          XerParser.RunningStatistics running)
        {
            return new XerParser.AdvancedScheduleFeatureStats(running._numResourceDependentActivities, running._numExternalRelationships, running._numActivitiesWithExternalStartOrFinish, running._numSuspendedActivities, running._usesNonstandardProgressedSchedulingMode, running._usesNonstandardStartToStartLagMode, running._usesNonstandardLagCalendarMode, running._usesExternalRelationships);
        }

        /// <summary>
        /// Public entry point that reports parse failures as a result value instead of throwing.
        /// Each call builds its own RunningStatistics, so repeated calls do not share counters.
        /// </summary>
        [CompilationSourceName("parseSchedule")]
        public static FSharpResult<XerParser.Output, XerParser.ParseScheduleError> ParseSchedule(
          System.Threading.CancellationToken token,
          XerParser.Options options,
          ProjectInfo projectInfo)
        {
            XerParser.RunningStatistics running = new XerParser.RunningStatistics();
            try
            {
                // C# evaluates arguments left to right, so parseScheduleInternal has finished
                // filling running before freezeStats copies it. Reversing the two would capture
                // the initial zero and false values. If parseScheduleInternal throws, freezeStats
                // never runs and no partial statistics are returned.
                return FSharpResult<XerParser.Output, XerParser.ParseScheduleError>.NewOk(new XerParser.Output(XerParser.parseScheduleInternal(token, running, options, projectInfo), XerParser.freezeStats(running)));
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                // A ParseScheduleErrorException already carries a specific error, such as
                // BadCalendarData, and that error is returned as is. Every other exception is
                // wrapped as Unknown. This includes a bare FileNotFoundException, which becomes
                // the FileNotFound case only if it arrives wrapped.
                XerParser.ParseScheduleError error = ex is XerParser.ParseScheduleErrorException scheduleErrorException ? scheduleErrorException.Data0 : XerParser.ParseScheduleError.NewUnknown(ex);
                return FSharpResult<XerParser.Output, XerParser.ParseScheduleError>.NewError(error);
            }
        }

        /// <summary>
        /// Error result with two cases, FileNotFound and Unknown, each holding the exception that
        /// caused it. The cases are nested subclasses, and the internal constructor keeps code
        /// outside this assembly from adding more. Equality and hashing depend on the case and on
        /// the held exception.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ParseProjectInfosError : IEquatable<XerParser.ParseProjectInfosError>, IStructuralEquatable
        {
            [DebuggerNonUserCode]
            internal ParseProjectInfosError()
            {
            }

            /// <summary>
            /// Factory for case 0. It stores item as given, null included, and returns a new object
            /// on each call, so two calls with the same exception give distinct but equal errors.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static XerParser.ParseProjectInfosError NewFileNotFound(
              FileNotFoundException item)
            {
                return new XerParser.ParseProjectInfosError.FileNotFound(item);
            }

            /// <summary>
            /// Tests the runtime subclass, not a stored tag.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsFileNotFound
            {
                [DebuggerNonUserCode] get => this is XerParser.ParseProjectInfosError.FileNotFound;
            }

            /// <summary>
            /// Factory for case 1; it wraps any exception, with no filtering by type.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static XerParser.ParseProjectInfosError NewUnknown(Exception item)
            {
                return new XerParser.ParseProjectInfosError.Unknown(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsUnknown
            {
                [DebuggerNonUserCode] get => this is XerParser.ParseProjectInfosError.Unknown;
            }

            /// <summary>
            /// Case number derived from the runtime type rather than stored in a field.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int tag;
                    // Only Unknown is tested, so every instance that is not Unknown reports 0.
                    // This matches the case numbers 0 and 1 on the two factories.
                    if (this is XerParser.ParseProjectInfosError.Unknown)
                        tag = 1;
                    else
                        tag = 0;
                    return tag;
                }
            }

            /// <summary>
            /// Backs the DebuggerDisplay attribute on the class, where ",nq" drops the quotes
            /// around the returned text. F# printf's %A structured format renders the case name
            /// together with its payload.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.ParseProjectInfosError, string>>(new PrintfFormat<FSharpFunc<XerParser.ParseProjectInfosError, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

            /// <summary>
            /// Uses the same structured printing as the debugger view, through the "%+A" format.
            /// </summary>
            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.ParseProjectInfosError, string>>(new PrintfFormat<FSharpFunc<XerParser.ParseProjectInfosError, string>, Unit, string, string, XerParser.ParseProjectInfosError>("%+A")).Invoke(this);

            /// <summary>
            /// Combines the case and the held exception. The seed before mixing is 0 for
            /// FileNotFound and 1 for Unknown, so the two cases hash apart even when they hold the
            /// same exception.
            /// </summary>
            public virtual int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    FileNotFoundException exception;
                    Exception unknownException;
                    if (this is XerParser.ParseProjectInfosError.FileNotFound)
                    {
                        // With seed 0 both shift terms are 0, so this case's hash is the
                        // exception's hash plus -1640531527, wrapping on overflow in the default
                        // unchecked context.
                        exception = ((XerParser.ParseProjectInfosError.FileNotFound)this).item;
                        // The -1640531527 constant and the (hash << 6) + (hash >> 2) mix are the
                        // same combining step used in every hash in this file. Keep it identical
                        // so hashes stay consistent with equality.
                        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FileNotFoundException>(comp, exception) + ((hash << 6) + (hash >> 2)));
                    }
                    else
                    {
                        unknownException = ((XerParser.ParseProjectInfosError.Unknown)this).item;
                        // Seeding with 1 adds (1 << 6) + (1 >> 2) = 64 + 0 = 64 before the
                        // constant. For an exception hash h the result is h + 64 - 1640531527,
                        // which is 64 more than a FileNotFound holding the same exception.
                        hash = 1;
                        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, unknownException) + ((hash << 6) + (hash >> 2)));
                    }
                    return hash;
                }
                return 0;
            }

            /// <summary>
            /// Routes through F#'s generic equality comparer. For an exception type that does not
            /// override GetHashCode this is its reference-identity hash, so errors wrapping two
            /// distinct exceptions with the same message normally hash differently.
            /// </summary>
            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// obj must be a ParseProjectInfosError of the same case, tested through the Unknown
            /// flag, before the items are compared. That check is what makes the later casts to the
            /// matching subclass valid. The items are compared through comp, which for exception
            /// types without an Equals override comes down to reference equality.
            /// </summary>
            public virtual bool Equals(object obj, IEqualityComparer comp)
            {
                return this != null ? obj is XerParser.ParseProjectInfosError parseProjectInfosError && (this is XerParser.ParseProjectInfosError.Unknown ? 1 : 0) == (parseProjectInfosError is XerParser.ParseProjectInfosError.Unknown ? 1 : 0) && (!(this is XerParser.ParseProjectInfosError.FileNotFound) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, ((XerParser.ParseProjectInfosError.Unknown)this).item, ((XerParser.ParseProjectInfosError.Unknown)parseProjectInfosError).item) : LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FileNotFoundException>(comp, ((XerParser.ParseProjectInfosError.FileNotFound)this).item, ((XerParser.ParseProjectInfosError.FileNotFound)parseProjectInfosError).item)) : obj == null;
            }

            /// <summary>
            /// Follows the same case-then-item order, but uses F#'s default equality instead of a
            /// supplied comparer. A null argument gives false.
            /// </summary>
            public bool Equals(XerParser.ParseProjectInfosError obj)
            {
                return this != null ? obj != null && (this is XerParser.ParseProjectInfosError.Unknown ? 1 : 0) == (obj is XerParser.ParseProjectInfosError.Unknown ? 1 : 0) && (!(this is XerParser.ParseProjectInfosError.FileNotFound) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Exception>(((XerParser.ParseProjectInfosError.Unknown)this).item, ((XerParser.ParseProjectInfosError.Unknown)obj).item) : LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FileNotFoundException>(((XerParser.ParseProjectInfosError.FileNotFound)this).item, ((XerParser.ParseProjectInfosError.FileNotFound)obj).item)) : obj == null;
            }

            /// <summary>
            /// Any obj that is not a ParseProjectInfosError, null included, gives false before the
            /// typed overload runs.
            /// </summary>
            public sealed override bool Equals(object obj) => obj is XerParser.ParseProjectInfosError other && this.Equals(other);

            /// <summary>
            /// Case 0, holding the FileNotFoundException.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(XerParser.ParseProjectInfosError.FileNotFoundDebugTypeProxy))]
            public class FileNotFound : XerParser.ParseProjectInfosError
            {
                /// <summary>
                /// Hidden from the debugger; the proxy class below shows it as Item instead.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FileNotFoundException item;

                /// <summary>
                /// Internal, so code elsewhere builds this case through NewFileNotFound.
                /// </summary>
                [DebuggerNonUserCode]
                internal FileNotFound(FileNotFoundException item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public FileNotFoundException Item
                {
                    [DebuggerNonUserCode] get => this.item;
                }
            }

            /// <summary>
            /// Case 1, holding an arbitrary exception.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(XerParser.ParseProjectInfosError.UnknownDebugTypeProxy))]
            public class Unknown : XerParser.ParseProjectInfosError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Exception item;

                [DebuggerNonUserCode]
                internal Unknown(Exception item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public Exception Item
                {
                    [DebuggerNonUserCode] get => this.item;
                }
            }

            /// <summary>
            /// Debugger view for FileNotFound, named by the DebuggerTypeProxy attribute on that
            /// class. It exposes the hidden item field as a browsable Item property.
            /// </summary>
            [SpecialName]
            internal class FileNotFoundDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseProjectInfosError.FileNotFound _obj;

                [DebuggerNonUserCode]
                public FileNotFoundDebugTypeProxy(XerParser.ParseProjectInfosError.FileNotFound obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public FileNotFoundException Item
                {
                    [DebuggerNonUserCode] get => this._obj.item;
                }
            }

            /// <summary>
            /// Debugger view for Unknown, built the same way as FileNotFoundDebugTypeProxy.
            /// </summary>
            [SpecialName]
            internal class UnknownDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseProjectInfosError.Unknown _obj;

                [DebuggerNonUserCode]
                public UnknownDebugTypeProxy(XerParser.ParseProjectInfosError.Unknown obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public Exception Item
                {
                    [DebuggerNonUserCode] get => this._obj.item;
                }
            }
        }

        /// <summary>
        /// Exception used to carry a ParseProjectInfosError through a throw. Data0 returns the
        /// payload, and equality and hashing look only at that payload, not at the message or stack
        /// trace.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Exception)]
        internal class ParseProjectInfosErrorException : Exception, IStructuralEquatable
        {
            /// <summary>
            /// Not readonly. The parameterless and serialization constructors leave it null, so
            /// Data0 is null for such instances.
            /// </summary>
            internal XerParser.ParseProjectInfosError item;

            internal ParseProjectInfosErrorException(XerParser.ParseProjectInfosError data0) => this.item = data0;

            internal ParseProjectInfosErrorException()
            {
            }

            /// <summary>
            /// Restores only the base Exception state from info; the payload is not read back.
            /// </summary>
            protected ParseProjectInfosErrorException(
              SerializationInfo info,
              StreamingContext context)
              : base(info, context)
            {
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            internal XerParser.ParseProjectInfosError Data0 => this.item;

            public virtual int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    // With hash starting at 0 the shift terms vanish, so the result is the
                    // payload's hash plus -1640531527.
                    hash = -1640531527 + (this.Data0.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Matches only another ParseProjectInfosErrorException, then defers to the payloads'
            /// structural Equals with the same comparer.
            /// </summary>
            public virtual bool Equals(object obj, IEqualityComparer comp)
            {
                return this != null ? obj is Exception exception && exception is XerParser.ParseProjectInfosErrorException && this.Data0.Equals(((ParseProjectInfosErrorException)exception).Data0, comp) : obj == null;
            }

            /// <summary>
            /// Typed counterpart used by Equals(object); any other Exception type gives false.
            /// </summary>
            internal bool Equals(Exception obj)
            {
                return this != null ? obj != null && obj is XerParser.ParseProjectInfosErrorException && this.Data0.Equals(((ParseProjectInfosErrorException)obj).Data0) : obj == null;
            }

            public sealed override bool Equals(object obj) => obj is Exception other && this.Equals(other);
        }

        /// <summary>
        /// Function object that raises an error naming a missing PROJECT column. Invoke formats the
        /// key into the message and fails through F#'s PrintFormatToStringThenFail, which throws an
        /// Exception, so the Unit return is never reached. The int value of the pair is ignored.
        /// </summary>
        [Serializable]
        internal sealed class FailOnMissingProjectField : FSharpFunc<KeyValuePair<string, int>, Unit>
        {
            [DebuggerNonUserCode]
            internal FailOnMissingProjectField()
            {
            }

            public override Unit Invoke(KeyValuePair<string, int> kvp) => PrintfModule.PrintFormatToStringThenFail<FSharpFunc<string, Unit>, Unit>(new PrintfFormat<FSharpFunc<string, Unit>, Unit, string, Unit, string>("%s field missing from PROJECT fields line")).Invoke(kvp.Key);

            /// <summary>
            /// A single shared instance is enough because the class holds no state.
            /// </summary>
            internal static readonly XerParser.FailOnMissingProjectField Instance = new XerParser.FailOnMissingProjectField();
        }

        /// <summary>
        /// Predicate over pairs of a field name and an int position.
        /// </summary>
        [Serializable]
        internal sealed class IsMissingProjectField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal IsMissingProjectField()
            {
            }

            /// <summary>
            /// Returns true only for -1; 0 and every other value, other negative numbers included,
            /// give false.
            /// </summary>
            public override bool Invoke(KeyValuePair<string, int> kvp) => kvp.Value == -1;

            internal static readonly XerParser.IsMissingProjectField Instance = new XerParser.IsMissingProjectField();
        }

        /// <summary>
        /// Projects a calendar exception onto its Date, so exceptions can be sorted or keyed by
        /// it.
        /// </summary>
        [Serializable]
        internal sealed class CalendarExceptionDate : FSharpFunc<CalendarException, DateTime>
        {
            [DebuggerNonUserCode]
            internal CalendarExceptionDate()
            {
            }

            /// <summary>
            /// Reads only Date, so two calendar exceptions on the same day yield equal keys.
            /// </summary>
            public override DateTime Invoke(CalendarException exn) => exn.Date;

            internal static readonly XerParser.CalendarExceptionDate Instance = new XerParser.CalendarExceptionDate();
        }

        /// <summary>
        /// Predicate that reports a WorkShift array as missing.
        /// </summary>
        [Serializable]
        internal sealed class IsMissingWorkShifts : FSharpFunc<WorkShift[], bool>
        {
            [DebuggerNonUserCode]
            internal IsMissingWorkShifts()
            {
            }

            /// <summary>
            /// Only a null reference counts. An empty array with no shifts returns false and is
            /// treated as present.
            /// </summary>
            public override bool Invoke(WorkShift[] value) => value == null;

            internal static readonly XerParser.IsMissingWorkShifts Instance = new XerParser.IsMissingWorkShifts();
        }

        /// <summary>
        /// Three-valued setting with cases NoCalendarData, BasicCalendarData and FullCalendarData,
        /// tagged 0, 1 and 2. Each case is one shared instance held in a static field. Equality,
        /// hashing and ordering go by the tag, so an instance built through the internal
        /// constructor with the same tag behaves identically.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class CalendarMode : IEquatable<XerParser.CalendarMode>, IStructuralEquatable, IComparable<XerParser.CalendarMode>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The only state; it alone drives equality, hashing and ordering.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly XerParser.CalendarMode _unique_NoCalendarData = new XerParser.CalendarMode(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly XerParser.CalendarMode _unique_BasicCalendarData = new XerParser.CalendarMode(1);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly XerParser.CalendarMode _unique_FullCalendarData = new XerParser.CalendarMode(2);

            /// <summary>
            /// No range check is made; a tag outside 0 to 2 would match none of the Is properties.
            /// </summary>
            [DebuggerNonUserCode]
            internal CalendarMode(int _tag) => this._tag = _tag;

            /// <summary>
            /// Returns the shared instance rather than a new one, so values taken from these
            /// properties can also be compared by reference.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static XerParser.CalendarMode NoCalendarData
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                [DebuggerNonUserCode]
                get => XerParser.CalendarMode._unique_NoCalendarData;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsNoCalendarData
            {
                [DebuggerNonUserCode] get => this.Tag == 0;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static XerParser.CalendarMode BasicCalendarData
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                [DebuggerNonUserCode]
                get => XerParser.CalendarMode._unique_BasicCalendarData;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsBasicCalendarData
            {
                [DebuggerNonUserCode] get => this.Tag == 1;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static XerParser.CalendarMode FullCalendarData
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                [DebuggerNonUserCode]
                get => XerParser.CalendarMode._unique_FullCalendarData;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsFullCalendarData
            {
                [DebuggerNonUserCode] get => this.Tag == 2;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode] get => this._tag;
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.CalendarMode, string>>(new PrintfFormat<FSharpFunc<XerParser.CalendarMode, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.CalendarMode, string>>(new PrintfFormat<FSharpFunc<XerParser.CalendarMode, string>, Unit, string, string, XerParser.CalendarMode>("%+A")).Invoke(this);

            /// <summary>
            /// Orders by tag: NoCalendarData, then BasicCalendarData, then FullCalendarData.
            /// FullCalendarData against NoCalendarData gives 2 - 0 = 2, so callers should rely only
            /// on the sign. A null argument sorts first, giving 1.
            /// </summary>
            public int CompareTo(XerParser.CalendarMode obj)
            {
                if (this != null)
                    return obj != null ? this._tag - obj._tag : 1;
                return obj != null ? -1 : 0;
            }

            /// <summary>
            /// The direct cast throws InvalidCastException for an argument that is not a
            /// CalendarMode. null passes the cast and compares as above.
            /// </summary>
            public int CompareTo(object obj) => this.CompareTo((XerParser.CalendarMode)obj);

            public int CompareTo(object obj, IComparer comp)
            {
                // A non-null obj that is not a CalendarMode makes the cast in the null test throw
                // InvalidCastException, so other is read only when obj is a CalendarMode.
                XerParser.CalendarMode other = obj as XerParser.CalendarMode;
                // comp is not used; the order depends only on the tags.
                if (this != null)
                    return (XerParser.CalendarMode)obj != null ? this._tag - other._tag : 1;
                return (XerParser.CalendarMode)obj != null ? -1 : 0;
            }

            /// <summary>
            /// The hash is the tag itself (0, 1 or 2), which agrees with the tag-based Equals.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                return this != null ? this._tag : 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Any obj that is not a CalendarMode, null included, is unequal; comp is not used.
                return this != null ? obj is XerParser.CalendarMode calendarMode && this._tag == calendarMode._tag : obj == null;
            }

            public bool Equals(XerParser.CalendarMode obj)
            {
                return this != null ? obj != null && this._tag == obj._tag : obj == null;
            }

            public sealed override bool Equals(object obj) => obj is XerParser.CalendarMode other && this.Equals(other);
        }

        /// <summary>
        /// Settings record passed to ParseSchedule, made of two flags and a CalendarMode. Equality,
        /// hashing and ordering are structural over all three fields.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Options : IEquatable<XerParser.Options>, IStructuralEquatable, IComparable<XerParser.Options>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Internal and not readonly; the public properties below only read them.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool parseActivityCalculatedFields;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool parseActivityAssignedResourceCounts;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal XerParser.CalendarMode calendarMode;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool ParseActivityCalculatedFields => this.parseActivityCalculatedFields;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public bool ParseActivityAssignedResourceCounts => this.parseActivityAssignedResourceCounts;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public XerParser.CalendarMode CalendarMode => this.calendarMode;

            /// <summary>
            /// calendarMode is stored without a null check. A null value makes later comparison,
            /// hashing and equality throw NullReferenceException when they reach it.
            /// </summary>
            public Options(
              bool parseActivityCalculatedFields,
              bool parseActivityAssignedResourceCounts,
              XerParser.CalendarMode calendarMode)
            {
                this.parseActivityCalculatedFields = parseActivityCalculatedFields;
                this.parseActivityAssignedResourceCounts = parseActivityAssignedResourceCounts;
                this.calendarMode = calendarMode;
            }

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.Options, string>>(new PrintfFormat<FSharpFunc<XerParser.Options, string>, Unit, string, string, XerParser.Options>("%+A")).Invoke(this);

            /// <summary>
            /// Lexicographic order: the calculated-fields flag first, then the resource-counts
            /// flag, then the calendar mode, with false before true. For example, an instance whose
            /// first flag is false sorts before one whose first flag is true, whatever the other
            /// two fields hold.
            /// </summary>
            public int CompareTo(XerParser.Options obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int calculatedFieldsOrder = LanguagePrimitives.GenericComparer.Compare(this.parseActivityCalculatedFields, obj.parseActivityCalculatedFields);
                        if (calculatedFieldsOrder < 0)
                            return calculatedFieldsOrder;
                        if (calculatedFieldsOrder > 0)
                            return calculatedFieldsOrder;
                        int resourceCountsOrder = LanguagePrimitives.GenericComparer.Compare(this.parseActivityAssignedResourceCounts, obj.parseActivityAssignedResourceCounts);
                        // Reached only when both flags tie; the calendar mode then decides by tag
                        // difference.
                        return resourceCountsOrder < 0 ? resourceCountsOrder : (resourceCountsOrder > 0 ? resourceCountsOrder : this.calendarMode.CompareTo(obj.calendarMode, LanguagePrimitives.GenericComparer));
                    }
                    return 1;
                }
                return obj != null ? -1 : 0;
            }

            public int CompareTo(object obj) => this.CompareTo((XerParser.Options)obj);

            /// <summary>
            /// The cast throws InvalidCastException for an obj that is not Options. The flags are
            /// compared with bool.CompareTo, and comp is passed to the calendar mode, which ignores
            /// it.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                XerParser.Options options = (XerParser.Options)obj;
                if (this != null)
                {
                    if (options != null)
                    {
                        int calculatedFieldsOrder = this.parseActivityCalculatedFields.CompareTo(options.parseActivityCalculatedFields);
                        if (calculatedFieldsOrder < 0)
                            return calculatedFieldsOrder;
                        if (calculatedFieldsOrder > 0)
                            return calculatedFieldsOrder;
                        int resourceCountsOrder = this.parseActivityAssignedResourceCounts.CompareTo(options.parseActivityAssignedResourceCounts);
                        return resourceCountsOrder < 0 ? resourceCountsOrder : (resourceCountsOrder > 0 ? resourceCountsOrder : this.calendarMode.CompareTo(options.calendarMode, comp));
                    }
                    return 1;
                }
                return options != null ? -1 : 0;
            }

            /// <summary>
            /// Mixes the fields in reverse declaration order, the calendar mode first and the
            /// calculated-fields flag last, with each flag as 0 or 1. Any change here must stay in
            /// step with Equals so that equal options keep equal hashes.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    // Starting from 0, this first step is the calendar mode's tag plus
                    // -1640531527; for FullCalendarData that is -1640531525.
                    hash = -1640531527 + (this.calendarMode.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((this.parseActivityAssignedResourceCounts ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((this.parseActivityCalculatedFields ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // obj must be an Options. The two flags are compared directly and the calendar
                // mode through comp.
                return this != null ? obj is XerParser.Options options && this.parseActivityCalculatedFields == options.parseActivityCalculatedFields && this.parseActivityAssignedResourceCounts == options.parseActivityAssignedResourceCounts && this.calendarMode.Equals(options.calendarMode, comp) : obj == null;
            }

            public bool Equals(XerParser.Options obj)
            {
                return this != null ? obj != null && this.parseActivityCalculatedFields == obj.parseActivityCalculatedFields && this.parseActivityAssignedResourceCounts == obj.parseActivityAssignedResourceCounts && this.calendarMode.Equals(obj.calendarMode) : obj == null;
            }

            public sealed override bool Equals(object obj) => obj is XerParser.Options other && this.Equals(other);
        }

        /// <summary>
        /// Read-only view of eight RunningStatistics values, produced by freezeStats. Equality and
        /// hashing cover all eight fields.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class AdvancedScheduleFeatureStats : 
      IEquatable<XerParser.AdvancedScheduleFeatureStats>,
      IStructuralEquatable,
      IComparable<XerParser.AdvancedScheduleFeatureStats>,
      IComparable,
      IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int numResourceDependentActivities;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int numExternalRelationships;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int numActivitiesWithExternalStartOrFinish;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int numSuspendedActivities;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool usesNonstandardProgressedSchedulingMode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool usesNonstandardStartToStartLagMode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool usesNonstandardLagCalendarMode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool usesExternalRelationships;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int NumResourceDependentActivities => this.numResourceDependentActivities;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int NumExternalRelationships => this.numExternalRelationships;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int NumActivitiesWithExternalStartOrFinish => this.numActivitiesWithExternalStartOrFinish;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int NumSuspendedActivities => this.numSuspendedActivities;

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public bool UsesNonstandardProgressedSchedulingMode => this.usesNonstandardProgressedSchedulingMode;

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public bool UsesNonstandardStartToStartLagMode => this.usesNonstandardStartToStartLagMode;

            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public bool UsesNonstandardLagCalendarMode => this.usesNonstandardLagCalendarMode;

            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public bool UsesExternalRelationships => this.usesExternalRelationships;

            /// <summary>
            /// The arguments are stored as given, with no check that counts are non-negative.
            /// </summary>
            public AdvancedScheduleFeatureStats(
              int numResourceDependentActivities,
              int numExternalRelationships,
              int numActivitiesWithExternalStartOrFinish,
              int numSuspendedActivities,
              bool usesNonstandardProgressedSchedulingMode,
              bool usesNonstandardStartToStartLagMode,
              bool usesNonstandardLagCalendarMode,
              bool usesExternalRelationships)
            {
                this.numResourceDependentActivities = numResourceDependentActivities;
                this.numExternalRelationships = numExternalRelationships;
                this.numActivitiesWithExternalStartOrFinish = numActivitiesWithExternalStartOrFinish;
                this.numSuspendedActivities = numSuspendedActivities;
                this.usesNonstandardProgressedSchedulingMode = usesNonstandardProgressedSchedulingMode;
                this.usesNonstandardStartToStartLagMode = usesNonstandardStartToStartLagMode;
                this.usesNonstandardLagCalendarMode = usesNonstandardLagCalendarMode;
                this.usesExternalRelationships = usesExternalRelationships;
            }

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.AdvancedScheduleFeatureStats, string>>(new PrintfFormat<FSharpFunc<XerParser.AdvancedScheduleFeatureStats, string>, Unit, string, string, XerParser.AdvancedScheduleFeatureStats>("%+A")).Invoke(this);

            /// <summary>
            /// Null sorts first: a non-null instance compared with null gives 1, and null against a
            /// non-null instance gives -1.
            /// </summary>
            public int CompareTo(XerParser.AdvancedScheduleFeatureStats obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int firstFieldOrder = LanguagePrimitives.GenericComparer.Compare(this.numResourceDependentActivities, obj.numResourceDependentActivities);
                        // Only the first field is compared here. Ties are passed on to compareStatsAfterFirstField, which
                        // handles the rest of the fields.
                        return firstFieldOrder != 0 ? firstFieldOrder : XerParser.compareStatsAfterFirstField(this, obj, null);
                    }
                    return 1;
                }
                return obj != null ? -1 : 0;
            }

            /// <summary>
            /// The direct cast throws InvalidCastException for an argument that is not an
            /// AdvancedScheduleFeatureStats.
            /// </summary>
            public int CompareTo(object obj) => this.CompareTo((XerParser.AdvancedScheduleFeatureStats)obj);

            public int CompareTo(object obj, IComparer comp)
            {
                XerParser.AdvancedScheduleFeatureStats advancedScheduleFeatureStats = obj as XerParser.AdvancedScheduleFeatureStats;
                if (this != null)
                {
                    // As in CalendarMode, the cast here throws InvalidCastException for a non-null
                    // obj of another type, so advancedScheduleFeatureStats is non-null whenever it
                    // is read below.
                    if ((XerParser.AdvancedScheduleFeatureStats)obj != null)
                    {
                        int firstFieldOrder = LanguagePrimitives.GenericComparer.Compare(this.numResourceDependentActivities, advancedScheduleFeatureStats.numResourceDependentActivities);
                        // Unlike CompareTo(AdvancedScheduleFeatureStats), a positive first-field
                        // result is also passed on to compareStatsGivenFirstFieldOrder, as
                        // firstFieldOrder, rather than being returned right away.
                        return firstFieldOrder < 0 ? firstFieldOrder : XerParser.compareStatsGivenFirstFieldOrder(this, advancedScheduleFeatureStats, firstFieldOrder, null);
                    }
                    return 1;
                }
                return (XerParser.AdvancedScheduleFeatureStats)obj != null ? -1 : 0;
            }

            /// <summary>
            /// Uses the same reverse-order mix as Options: the external-relationships flag goes in
            /// first and numResourceDependentActivities last, with each flag as 0 or 1. For an
            /// all-zero, all-false instance the first step gives -1640531527.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    hash = -1640531527 + ((this.usesExternalRelationships ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((this.usesNonstandardLagCalendarMode ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((this.usesNonstandardStartToStartLagMode ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((this.usesNonstandardProgressedSchedulingMode ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (this.numSuspendedActivities + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (this.numActivitiesWithExternalStartOrFinish + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (this.numExternalRelationships + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (this.numResourceDependentActivities + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Shares its field test with statsEqualObject. comp is not passed on; all fields are
            /// ints and bools compared directly.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                return this != null ? XerParser.statsEqualObject(this, obj, null) : obj == null;
            }

            /// <summary>
            /// True when every count is 0 and every nonstandard flag is false.
            /// numExternalRelationships matters only while usesExternalRelationships is true. With
            /// the flag false and a count of 5 the stats are still empty, and with the flag true
            /// and a count of 0 they are also empty, so the flag alone never makes them non-empty.
            /// </summary>
            public bool IsEmpty => this.numResourceDependentActivities == 0 && (!this.usesExternalRelationships || this.numExternalRelationships == 0) && this.numActivitiesWithExternalStartOrFinish == 0 && this.numSuspendedActivities == 0 && !this.usesNonstandardProgressedSchedulingMode && !this.usesNonstandardStartToStartLagMode && !this.usesNonstandardLagCalendarMode;

            public bool Equals(XerParser.AdvancedScheduleFeatureStats obj)
            {
                return this != null ? obj != null && this.numResourceDependentActivities == obj.numResourceDependentActivities && this.numExternalRelationships == obj.numExternalRelationships && this.numActivitiesWithExternalStartOrFinish == obj.numActivitiesWithExternalStartOrFinish && this.numSuspendedActivities == obj.numSuspendedActivities && this.usesNonstandardProgressedSchedulingMode == obj.usesNonstandardProgressedSchedulingMode && this.usesNonstandardStartToStartLagMode == obj.usesNonstandardStartToStartLagMode && this.usesNonstandardLagCalendarMode == obj.usesNonstandardLagCalendarMode && this.usesExternalRelationships == obj.usesExternalRelationships : obj == null;
            }

            public sealed override bool Equals(object obj) => obj is XerParser.AdvancedScheduleFeatureStats other && this.Equals(other);
        }

        /// <summary>
        /// Successful parse result that pairs the built Schedule with its feature statistics.
        /// Equality and hashing cover both; the Schedule goes through F#'s generic equality and
        /// hashing, so it follows whatever equality Schedule defines.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Output : IEquatable<XerParser.Output>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Schedule schedule;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal XerParser.AdvancedScheduleFeatureStats advancedFeatureStats;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Schedule Schedule => this.schedule;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public XerParser.AdvancedScheduleFeatureStats AdvancedFeatureStats => this.advancedFeatureStats;

            /// <summary>
            /// Neither argument is checked. A null stats object makes GetHashCode and Equals throw
            /// when they reach it.
            /// </summary>
            public Output(Schedule schedule, XerParser.AdvancedScheduleFeatureStats advancedFeatureStats)
            {
                this.schedule = schedule;
                this.advancedFeatureStats = advancedFeatureStats;
            }

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.Output, string>>(new PrintfFormat<FSharpFunc<XerParser.Output, string>, Unit, string, string, XerParser.Output>("%+A")).Invoke(this);

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    // The stats are mixed first and the schedule second, so the schedule's hash
                    // feeds the final step.
                    hash = -1640531527 + (this.advancedFeatureStats.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Schedule>(comp, this.schedule) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return this != null ? obj is XerParser.Output output && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Schedule>(comp, this.schedule, output.schedule) && this.advancedFeatureStats.Equals(output.advancedFeatureStats, comp) : obj == null;
            }

            public bool Equals(XerParser.Output obj)
            {
                return this != null ? obj != null && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Schedule>(this.schedule, obj.schedule) && this.advancedFeatureStats.Equals(obj.advancedFeatureStats) : obj == null;
            }

            public sealed override bool Equals(object obj) => obj is XerParser.Output other && this.Equals(other);
        }

        /// <summary>
        /// Mutable counters that ParseSchedule creates for each call and hands to
        /// parseScheduleInternal; freezeStats copies eight of them afterwards. All start at 0 or
        /// false, and the properties are plain accessors with no locking or validation.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class RunningStatistics
        {
            /// <summary>
            /// freezeStats maps these fields by name into the stats constructor. A new field added
            /// here reaches the output only if freezeStats and AdvancedScheduleFeatureStats are
            /// extended as well.
            /// </summary>
            internal int _numResourceDependentActivities;
            /// <summary>
            /// This counter and the next three are kept only here; freezeStats does not copy them.
            /// </summary>
            internal int _numWbsSummaryActivities;
            internal int _numLoeActivities;
            internal int _numAlapActivities;
            internal int _numActivitiesWithExpectedFinish;
            internal int _numExternalRelationships;
            internal int _numActivitiesWithExternalStartOrFinish;
            internal int _numSuspendedActivities;
            internal bool _usesNonstandardProgressedSchedulingMode;
            internal bool _usesNonstandardStartToStartLagMode;
            internal bool _usesNonstandardLagCalendarMode;
            internal bool _usesExternalRelationships;

            /// <summary>
            /// Each property carries the backing field's name without the underscore, and reads and
            /// writes go straight to that field.
            /// </summary>
            internal int numResourceDependentActivities
            {
                get => this._numResourceDependentActivities;
                set => this._numResourceDependentActivities = value;
            }

            internal int numWbsSummaryActivities
            {
                get => this._numWbsSummaryActivities;
                set => this._numWbsSummaryActivities = value;
            }

            internal int numLoeActivities
            {
                get => this._numLoeActivities;
                set => this._numLoeActivities = value;
            }

            internal int numAlapActivities
            {
                get => this._numAlapActivities;
                set => this._numAlapActivities = value;
            }

            internal int numActivitiesWithExpectedFinish
            {
                get => this._numActivitiesWithExpectedFinish;
                set => this._numActivitiesWithExpectedFinish = value;
            }

            internal int numExternalRelationships
            {
                get => this._numExternalRelationships;
                set => this._numExternalRelationships = value;
            }

            internal int numActivitiesWithExternalStartOrFinish
            {
                get => this._numActivitiesWithExternalStartOrFinish;
                set => this._numActivitiesWithExternalStartOrFinish = value;
            }

            internal int numSuspendedActivities
            {
                get => this._numSuspendedActivities;
                set => this._numSuspendedActivities = value;
            }

            internal bool usesNonstandardProgressedSchedulingMode
            {
                get => this._usesNonstandardProgressedSchedulingMode;
                set => this._usesNonstandardProgressedSchedulingMode = value;
            }

            internal bool usesNonstandardStartToStartLagMode
            {
                get => this._usesNonstandardStartToStartLagMode;
                set => this._usesNonstandardStartToStartLagMode = value;
            }

            internal bool usesNonstandardLagCalendarMode
            {
                get => this._usesNonstandardLagCalendarMode;
                set => this._usesNonstandardLagCalendarMode = value;
            }

            internal bool usesExternalRelationships
            {
                get => this._usesExternalRelationships;
                set => this._usesExternalRelationships = value;
            }
        }

        /// <summary>
        /// Error result with three cases: FileNotFound (tag 0), BadCalendarData carrying a calendar
        /// name and an exception (tag 1), and Unknown (tag 2). ParseSchedule returns it through the
        /// error side of its result.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ParseScheduleError : IEquatable<XerParser.ParseScheduleError>, IStructuralEquatable
        {
            [DebuggerNonUserCode]
            internal ParseScheduleError()
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static XerParser.ParseScheduleError NewFileNotFound(FileNotFoundException item)
            {
                return new XerParser.ParseScheduleError.FileNotFound(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsFileNotFound
            {
                [DebuggerNonUserCode] get => this is XerParser.ParseScheduleError.FileNotFound;
            }

            /// <summary>
            /// The name is stored as given; null is allowed and contributes 0 to the hash.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static XerParser.ParseScheduleError NewBadCalendarData(
              string _calendarName,
              Exception item2)
            {
                return new XerParser.ParseScheduleError.BadCalendarData(_calendarName, item2);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsBadCalendarData
            {
                [DebuggerNonUserCode] get => this is XerParser.ParseScheduleError.BadCalendarData;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static XerParser.ParseScheduleError NewUnknown(Exception item)
            {
                return new XerParser.ParseScheduleError.Unknown(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsUnknown
            {
                [DebuggerNonUserCode] get => this is XerParser.ParseScheduleError.Unknown;
            }

            /// <summary>
            /// Unknown and BadCalendarData are tested explicitly; every other instance reports 0.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int tag;
                    if (this is XerParser.ParseScheduleError.Unknown)
                        tag = 2;
                    else if (this is XerParser.ParseScheduleError.BadCalendarData)
                        tag = 1;
                    else
                        tag = 0;
                    return tag;
                }
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.ParseScheduleError, string>>(new PrintfFormat<FSharpFunc<XerParser.ParseScheduleError, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<XerParser.ParseScheduleError, string>>(new PrintfFormat<FSharpFunc<XerParser.ParseScheduleError, string>, Unit, string, string, XerParser.ParseScheduleError>("%+A")).Invoke(this);

            /// <summary>
            /// Each case seeds the mix with its tag. BadCalendarData mixes its exception and then
            /// its name, so both affect the hash.
            /// </summary>
            public virtual int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    switch (this)
                    {
                        case XerParser.ParseScheduleError.BadCalendarData badCalendarData:
                            hash = 1;
                            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, badCalendarData.item2) + ((hash << 6) + (hash >> 2)));
                            // string.GetHashCode ignores comp, and its value is not guaranteed to
                            // be the same across processes, so this hash should not be persisted.
                            hash = -1640531527 + ((badCalendarData._calendarName != null ? badCalendarData._calendarName.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
                            return hash;
                        case XerParser.ParseScheduleError.Unknown unknown:
                            // Seed 2 adds (2 << 6) + (2 >> 2) = 128 + 0 = 128, giving h + 128 -
                            // 1640531527 for an exception hash h.
                            hash = 2;
                            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, unknown.item) + ((hash << 6) + (hash >> 2)));
                            return hash;
                        default:
                            // Any instance that is neither BadCalendarData nor Unknown is cast to
                            // FileNotFound here.
                            FileNotFoundException exception = ((XerParser.ParseScheduleError.FileNotFound)this).item;
                            hash = 0;
                            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FileNotFoundException>(comp, exception) + ((hash << 6) + (hash >> 2)));
                            return hash;
                    }
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public virtual bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    // Matching tags first is what makes the casts to the other instance's subclass
                    // below valid; different cases are never equal.
                    if (obj is XerParser.ParseScheduleError parseScheduleError && this.Tag == parseScheduleError.Tag)
                    {
                        switch (this)
                        {
                            case XerParser.ParseScheduleError.BadCalendarData badCalendarData:
                                XerParser.ParseScheduleError.BadCalendarData otherBadCalendarData = (XerParser.ParseScheduleError.BadCalendarData)parseScheduleError;
                                // string.Equals compares the names ordinally and case-sensitively,
                                // and two null names count as equal.
                                return string.Equals(badCalendarData._calendarName, otherBadCalendarData._calendarName) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, badCalendarData.item2, otherBadCalendarData.item2);
                            case XerParser.ParseScheduleError.Unknown unknown:
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, unknown.item, ((XerParser.ParseScheduleError.Unknown)parseScheduleError).item);
                            default:
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FileNotFoundException>(comp, ((XerParser.ParseScheduleError.FileNotFound)this).item, ((XerParser.ParseScheduleError.FileNotFound)parseScheduleError).item);
                        }
                    }
                    return false;
                }
                return obj == null;
            }

            public bool Equals(XerParser.ParseScheduleError obj)
            {
                if (this != null)
                {
                    // Uses the same case-then-fields order as the comparer overload, but the items
                    // use F#'s default equality.
                    if (obj != null && this.Tag == obj.Tag)
                    {
                        switch (this)
                        {
                            case XerParser.ParseScheduleError.BadCalendarData badCalendarData:
                                XerParser.ParseScheduleError.BadCalendarData otherBadCalendarData = (XerParser.ParseScheduleError.BadCalendarData)obj;
                                return string.Equals(badCalendarData._calendarName, otherBadCalendarData._calendarName) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Exception>(badCalendarData.item2, otherBadCalendarData.item2);
                            case XerParser.ParseScheduleError.Unknown unknown:
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Exception>(unknown.item, ((XerParser.ParseScheduleError.Unknown)obj).item);
                            default:
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FileNotFoundException>(((XerParser.ParseScheduleError.FileNotFound)this).item, ((XerParser.ParseScheduleError.FileNotFound)obj).item);
                        }
                    }
                    return false;
                }
                return obj == null;
            }

            public sealed override bool Equals(object obj) => obj is XerParser.ParseScheduleError other && this.Equals(other);

            /// <summary>
            /// Case 0, holding the FileNotFoundException.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(XerParser.ParseScheduleError.FileNotFoundDebugTypeProxy))]
            public class FileNotFound : XerParser.ParseScheduleError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FileNotFoundException item;

                [DebuggerNonUserCode]
                internal FileNotFound(FileNotFoundException item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public FileNotFoundException Item
                {
                    [DebuggerNonUserCode] get => this.item;
                }
            }

            /// <summary>
            /// Case 1. The name and the exception are fixed at construction, which goes through
            /// NewBadCalendarData.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(XerParser.ParseScheduleError.BadCalendarDataDebugTypeProxy))]
            public class BadCalendarData : XerParser.ParseScheduleError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _calendarName;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Exception item2;

                [DebuggerNonUserCode]
                internal BadCalendarData(string _calendarName, Exception item2)
                {
                    this._calendarName = _calendarName;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string calendarName
                {
                    [DebuggerNonUserCode] get => this._calendarName;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public Exception Item2
                {
                    [DebuggerNonUserCode] get => this.item2;
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(XerParser.ParseScheduleError.UnknownDebugTypeProxy))]
            public class Unknown : XerParser.ParseScheduleError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Exception item;

                [DebuggerNonUserCode]
                internal Unknown(Exception item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public Exception Item
                {
                    [DebuggerNonUserCode] get => this.item;
                }
            }

            /// <summary>
            /// Debugger view for FileNotFound; this and the two proxies below expose each case's
            /// hidden fields as browsable properties.
            /// </summary>
            [SpecialName]
            internal class FileNotFoundDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseScheduleError.FileNotFound _obj;

                [DebuggerNonUserCode]
                public FileNotFoundDebugTypeProxy(XerParser.ParseScheduleError.FileNotFound obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public FileNotFoundException Item
                {
                    [DebuggerNonUserCode] get => this._obj.item;
                }
            }

            [SpecialName]
            internal class BadCalendarDataDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseScheduleError.BadCalendarData _obj;

                [DebuggerNonUserCode]
                public BadCalendarDataDebugTypeProxy(XerParser.ParseScheduleError.BadCalendarData obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string calendarName
                {
                    [DebuggerNonUserCode] get => this._obj._calendarName;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public Exception Item2
                {
                    [DebuggerNonUserCode] get => this._obj.item2;
                }
            }

            [SpecialName]
            internal class UnknownDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseScheduleError.Unknown _obj;

                [DebuggerNonUserCode]
                public UnknownDebugTypeProxy(XerParser.ParseScheduleError.Unknown obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public Exception Item
                {
                    [DebuggerNonUserCode] get => this._obj.item;
                }
            }
        }

        /// <summary>
        /// Exception that carries a ParseScheduleError out of the parsing code. ParseSchedule's
        /// catch returns Data0 unchanged instead of wrapping the exception as Unknown.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Exception)]
        internal class ParseScheduleErrorException : Exception, IStructuralEquatable
        {
            /// <summary>
            /// Null when built with the parameterless or serialization constructor, and Data0 then
            /// returns null.
            /// </summary>
            internal XerParser.ParseScheduleError item;

            internal ParseScheduleErrorException(XerParser.ParseScheduleError data0) => this.item = data0;

            internal ParseScheduleErrorException()
            {
            }

            protected ParseScheduleErrorException(
              SerializationInfo info,
              StreamingContext context)
              : base(info, context)
            {
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            internal XerParser.ParseScheduleError Data0 => this.item;

            public virtual int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    // Starting from 0, the result is the payload's hash plus -1640531527.
                    hash = -1640531527 + (this.Data0.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public virtual bool Equals(object obj, IEqualityComparer comp)
            {
                // Equal only to another ParseScheduleErrorException whose payload is structurally
                // equal under comp.
                return this != null ? obj is Exception exception && exception is XerParser.ParseScheduleErrorException && this.Data0.Equals(((ParseScheduleErrorException)exception).Data0, comp) : obj == null;
            }

            internal bool Equals(Exception obj)
            {
                return this != null ? obj != null && obj is XerParser.ParseScheduleErrorException && this.Data0.Equals(((ParseScheduleErrorException)obj).Data0) : obj == null;
            }

            public sealed override bool Equals(object obj) => obj is Exception other && this.Equals(other);
        }

        /// <summary>
        /// IsMissingCalendarField through IsMissingResourceAssignmentField are the same -1 missing-column test, one
        /// for each table header that is checked.
        /// </summary>
        [Serializable]
        internal sealed class IsMissingCalendarField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal IsMissingCalendarField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp) => kvp.Value == -1;

            internal static readonly XerParser.IsMissingCalendarField Instance = new XerParser.IsMissingCalendarField();
        }

        /// <summary>
        /// Converts hours to whole minutes. 60 × hrs is rounded with Math.Round's default to-even
        /// rule before the cast, so 0.375 h (22.5 min) gives 22, 0.625 h (37.5 min) gives 38, and
        /// 7.5 h gives 450.
        /// </summary>
        [Serializable]
        internal sealed class HoursToMinutes : FSharpFunc<double, int>
        {
            [DebuggerNonUserCode]
            internal HoursToMinutes()
            {
            }

            public override int Invoke(double hrs) => (int)Math.Round(60.0 * hrs);

            internal static readonly XerParser.HoursToMinutes Instance = new XerParser.HoursToMinutes();
        }

        /// <summary>
        /// Uses the same conversion as HoursToMinutes, as a separate shared instance.
        /// </summary>
        [Serializable]
        internal sealed class DurationHoursToMinutes : FSharpFunc<double, int>
        {
            [DebuggerNonUserCode]
            internal DurationHoursToMinutes()
            {
            }

            public override int Invoke(double hrs) => (int)Math.Round(60.0 * hrs);

            internal static readonly XerParser.DurationHoursToMinutes Instance = new XerParser.DurationHoursToMinutes();
        }

        [Serializable]
        internal sealed class IsMissingWbsField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal IsMissingWbsField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp) => kvp.Value == -1;

            internal static readonly XerParser.IsMissingWbsField Instance = new XerParser.IsMissingWbsField();
        }

        /// <summary>
        /// Uses the same formula again. Negative values round the same way, so -1.5 h gives -90 and
        /// -0.375 h (-22.5 min) gives -22.
        /// </summary>
        [Serializable]
        internal sealed class LagHoursToMinutes : FSharpFunc<double, int>
        {
            [DebuggerNonUserCode]
            internal LagHoursToMinutes()
            {
            }

            public override int Invoke(double hrs) => (int)Math.Round(60.0 * hrs);

            internal static readonly XerParser.LagHoursToMinutes Instance = new XerParser.LagHoursToMinutes();
        }

        [Serializable]
        internal sealed class IsMissingTaskField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal IsMissingTaskField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp) => kvp.Value == -1;

            internal static readonly XerParser.IsMissingTaskField Instance = new XerParser.IsMissingTaskField();
        }

        /// <summary>
        /// Function object that appends each id it receives to the list it was built with.
        /// Duplicates are kept, and the order follows the calls.
        /// </summary>
        [Serializable]
        internal sealed class AddBaseCalendarId : FSharpFunc<int, Unit>
        {
            public List<int> baseCalendarIds;

            [DebuggerNonUserCode]
            internal AddBaseCalendarId(List<int> baseCalendarIds)
            {
                this.baseCalendarIds = baseCalendarIds;
            }

            /// <summary>
            /// Changes the caller's list in place. Returning null is how F# represents the unit
            /// value.
            /// </summary>
            public override Unit Invoke(int calendarId)
            {
                this.baseCalendarIds.Add(calendarId);
                return null;
            }
        }

        [Serializable]
        internal sealed class IsMissingRelationshipField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal IsMissingRelationshipField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp) => kvp.Value == -1;

            internal static readonly XerParser.IsMissingRelationshipField Instance = new XerParser.IsMissingRelationshipField();
        }

        /// <summary>
        /// Projects a WBS node onto its Id, used as its key or ordering value.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeSelector : FSharpFunc<WbsNode, int>
        {
            [DebuggerNonUserCode]
            internal WbsNodeSelector()
            {
            }

            /// <summary>
            /// Returns only Id, so nodes with equal Ids map to the same key.
            /// </summary>
            public override int Invoke(WbsNode node) => node.Id;

            internal static readonly XerParser.WbsNodeSelector Instance = new XerParser.WbsNodeSelector();
        }

        [Serializable]
        internal sealed class IsMissingActivityCodeField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal IsMissingActivityCodeField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp) => kvp.Value == -1;

            internal static readonly XerParser.IsMissingActivityCodeField Instance = new XerParser.IsMissingActivityCodeField();
        }

        /// <summary>
        /// Function object that translates an id through calendarXerIdToId.dictionary.
        /// </summary>
        [Serializable]
        internal sealed class CalendarIdLookup : FSharpFunc<int, int>
        {
            public Helpers.AutoIncrementDictionary<int> calendarXerIdToId;

            [DebuggerNonUserCode]
            internal CalendarIdLookup(Helpers.AutoIncrementDictionary<int> calendarXerIdToId)
            {
                this.calendarXerIdToId = calendarXerIdToId;
            }

            /// <summary>
            /// Only reads by key and never adds an entry. For an id that was never added, the
            /// caller gets whatever that dictionary's indexer does for a missing key.
            /// </summary>
            public override int Invoke(int xerId) => this.calendarXerIdToId.dictionary[xerId];
        }

        [Serializable]
        internal sealed class IsMissingResourceAssignmentField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal IsMissingResourceAssignmentField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp) => kvp.Value == -1;

            internal static readonly XerParser.IsMissingResourceAssignmentField Instance = new XerParser.IsMissingResourceAssignmentField();
        }
    }
}
