using System;
using Microsoft.FSharp.Core;

namespace Drarotro
{
  /// <summary>
  /// Collection of activity data
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  [Serializable, ReferenceEquality, NoComparison]
  public sealed class Activity
  {
    internal int id;
    internal int xerId;
    internal int calendarId;
    internal int wbsId;
    internal string code;
    internal string name;
    internal ActivityType activityType;
    internal ActivityConstraint activityConstraint;
    internal PercentCompleteType percentCompleteType;
    /// <summary>
    /// Counted in working minutes of the activity calendar, not elapsed time, so converting to
    /// dates needs that calendar's shifts and exceptions.
    /// </summary>
    internal int remainingDuration;
    internal int originalDuration;
    /// <summary>
    /// Read only when the percent complete type is Physical. For other types it may hold a stale or
    /// default value.
    /// </summary>
    internal double physicalPercentComplete;
    internal FSharpValueOption<DateTime> plannedStart;
    internal FSharpValueOption<DateTime> plannedFinish;
    internal FSharpValueOption<DateTime> actualStart;
    internal FSharpValueOption<DateTime> actualFinish;
    internal FSharpValueOption<DateTime> expectedFinish;
    internal FSharpValueOption<DateTime> externalEarlyStart;
    internal FSharpValueOption<DateTime> externalLateFinish;
    /// <summary>
    /// Outer 'None' means the activity was never suspended. An outer value with an inner 'None'
    /// means it was suspended and has not resumed yet. The inner date is only meaningful after the
    /// suspend date.
    /// </summary>
    internal FSharpValueOption<(DateTime, FSharpValueOption<DateTime>)> suspendResume;

    /// <summary>
    /// Activity ID
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public int Id
    {
      get
      {
        return id;
      }
    }

    /// <summary>
    /// Corresponds to the primary key of the remote database that this dataset was imported from
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public int XerId
    {
      get
      {
        return xerId;
      }
    }

    /// <summary>
    /// Foreign key to calendar
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public int CalendarId
    {
      get
      {
        return calendarId;
      }
    }

    /// <summary>
    /// Foreign key to WBS
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public int WbsId
    {
      get
      {
        return wbsId;
      }
    }

    /// <summary>
    /// Activity ID, usually for sorting and identification
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public string Code
    {
      get
      {
        return code;
      }
    }

    /// <summary>
    /// Description of the purpose of the activity
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public string Name
    {
      get
      {
        return name;
      }
    }

    /// <summary>
    /// Type, like "Task", "Milestone", "StartMilestone", etc
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public ActivityType ActivityType
    {
      get
      {
        return activityType;
      }
    }

    /// <summary>
    /// Some types of constraints, like "Mandatory Start or Mandatory Finish", will cause the activity
    /// to not be resolved in CPM calculations
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public ActivityConstraint ActivityConstraint
    {
      get
      {
        return activityConstraint;
      }
    }

    /// <summary>
    /// Type of the percentage value assigned
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 8)]
    public PercentCompleteType PercentCompleteType
    {
      get
      {
        return percentCompleteType;
      }
    }

    /// <summary>
    /// Remaining scheduled working time in minutes, does not include any work time that has elapsed
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 9)]
    public int RemainingDuration
    {
      get
      {
        return remainingDuration;
      }
    }

    /// <summary>
    /// Planned scheduled working time in minutes
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 10)]
    public int OriginalDuration
    {
      get
      {
        return originalDuration;
      }
    }

    /// <summary>
    /// Percentage value used if 'PercentCompleteType.Physical' is specified
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 11)]
    public double PhysicalPercentComplete
    {
      get
      {
        return physicalPercentComplete;
      }
    }

    /// <summary>
    /// Early start when the project was planned
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 12)]
    public FSharpValueOption<DateTime> PlannedStart
    {
      get
      {
        return plannedStart;
      }
    }

    /// <summary>
    /// Early finish when the project was planned
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 13)]
    public FSharpValueOption<DateTime> PlannedFinish
    {
      get
      {
        return plannedFinish;
      }
    }

    /// <summary>
    /// Start date after taking constraints into account and performing early start estimates
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 14)]
    public FSharpValueOption<DateTime> ActualStart
    {
      get
      {
        return actualStart;
      }
    }

    /// <summary>
    /// Finish date after taking constraints into account and performing early start estimates
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 15)]
    public FSharpValueOption<DateTime> ActualFinish
    {
      get
      {
        return actualFinish;
      }
    }

    /// <summary>
    /// Ignores constraints, only considers logical relationships between predecessors. Useful
    /// for waiting on something such as submittal approvals. Would be preferred over a relationship
    /// constraint since it will be conditionally applied to auto-planning activities
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 16)]
    public FSharpValueOption<DateTime> ExpectedFinish
    {
      get
      {
        return expectedFinish;
      }
    }

    /// <summary>
    /// Ignore all normal constraints to this activity, but use the date as a constraint to successors
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 17)]
    public FSharpValueOption<DateTime> ExternalEarlyStart
    {
      get
      {
        return externalEarlyStart;
      }
    }

    /// <summary>
    /// Ignore all normal constraints to this activity, but use the date as a constraint to predecessors
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 18)]
    public FSharpValueOption<DateTime> ExternalLateFinish
    {
      get
      {
        return externalLateFinish;
      }
    }

    /// <summary>
    /// Date interval to suspend work and when work resumed, and corresponding effects
    /// on remaining duration. Effectively subtracts from the overall float of the activity
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 19)]
    public FSharpValueOption<(DateTime, FSharpValueOption<DateTime>)> SuspendResume
    {
      get
      {
        return suspendResume;
      }
    }

    /// <summary>
    /// Every value is stored as given. No ordering between planned, actual or external dates is
    /// checked, and no duration or percentage is range-checked, so these rules belong to whoever
    /// builds the activity.
    /// </summary>
    public Activity(int id, int xerId, int calendarId, int wbsId, string code, string name, ActivityType activityType, ActivityConstraint activityConstraint, PercentCompleteType percentCompleteType, int remainingDuration, int originalDuration, double physicalPercentComplete, FSharpValueOption<DateTime> plannedStart, FSharpValueOption<DateTime> plannedFinish, FSharpValueOption<DateTime> actualStart, FSharpValueOption<DateTime> actualFinish, FSharpValueOption<DateTime> expectedFinish, FSharpValueOption<DateTime> externalEarlyStart, FSharpValueOption<DateTime> externalLateFinish, FSharpValueOption<(DateTime, FSharpValueOption<DateTime>)> suspendResume)
    {
      this.id = id;
      this.xerId = xerId;
      this.calendarId = calendarId;
      this.wbsId = wbsId;
      this.code = code;
      this.name = name;
      this.activityType = activityType;
      this.activityConstraint = activityConstraint;
      this.percentCompleteType = percentCompleteType;
      this.remainingDuration = remainingDuration;
      this.originalDuration = originalDuration;
      this.physicalPercentComplete = physicalPercentComplete;
      this.plannedStart = plannedStart;
      this.plannedFinish = plannedFinish;
      this.actualStart = actualStart;
      this.actualFinish = actualFinish;
      this.expectedFinish = expectedFinish;
      this.externalEarlyStart = externalEarlyStart;
      this.externalLateFinish = externalLateFinish;
      this.suspendResume = suspendResume;
    }

    /// <summary>
    /// Text for debugging and logging only. The layout comes from the F# printer and is not a
    /// stable format to parse.
    /// </summary>
    public override string ToString()
    {
      // The "%+A" format prints every field, private ones included, through F# structural
      // formatting. Output grows with the data, and for 'ActivityCode' it includes the whole
      // values array.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Activity, string>>(new PrintfFormat<FSharpFunc<Activity, string>, Unit, string, string, Activity>("%+A")).Invoke(this);
    }
  }

  /// <summary>
  /// Corresponds to 'Activity' above, this contains
  /// information generated by CPM calculations
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  [Serializable, ReferenceEquality, NoComparison]
  public sealed class ActivityCalculatedFields
  {
    /// <summary>
    /// Each field is optional because an activity may not be resolved by the CPM calculation, for
    /// example under a mandatory constraint. Callers must handle 'None' rather than assume a date.
    /// </summary>
    internal FSharpValueOption<DateTime> remStart;
    internal FSharpValueOption<DateTime> remFinish;
    internal FSharpValueOption<DateTime> start;
    internal FSharpValueOption<DateTime> finish;
    /// <summary>
    /// Float values are whole counts held as ints, kept apart from the date fields, so mixing them
    /// with DateTime arithmetic needs an explicit unit conversion.
    /// </summary>
    internal FSharpValueOption<int> freeFloat;
    internal FSharpValueOption<int> totalFloat;
    /// <summary>
    /// 'None' here, like the other fields, means the CPM pass produced no value for this activity.
    /// It is not the same as 'false'.
    /// </summary>
    internal FSharpValueOption<bool> isOnLongestPath;

    /// <summary>
    /// Start date of any remaining work after taking out elapsed time and constraints
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public FSharpValueOption<DateTime> RemStart
    {
      get
      {
        return remStart;
      }
    }

    /// <summary>
    /// Finish date of any remaining work after taking out elapsed time and constraints
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpValueOption<DateTime> RemFinish
    {
      get
      {
        return remFinish;
      }
    }

    /// <summary>
    /// Start date as last calculated: the actual start, else the early start
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public FSharpValueOption<DateTime> Start
    {
      get
      {
        return start;
      }
    }

    /// <summary>
    /// Finish date as last calculated: the actual finish, else the early finish
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public FSharpValueOption<DateTime> Finish
    {
      get
      {
        return finish;
      }
    }

    /// <summary>
    /// How far the start of this activity can be delayed without affecting any successor activity
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public FSharpValueOption<int> FreeFloat
    {
      get
      {
        return freeFloat;
      }
    }

    /// <summary>
    /// How far the start of this activity can be delayed without affecting the overall project finish
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public FSharpValueOption<int> TotalFloat
    {
      get
      {
        return totalFloat;
      }
    }

    /// <summary>
    /// Indicates whether the total float is the minimum value in the CPM network
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public FSharpValueOption<bool> IsOnLongestPath
    {
      get
      {
        return isOnLongestPath;
      }
    }

    /// <summary>
    /// Holds no reference back to its 'Activity'. Callers pair the two by their own indexing, so
    /// both collections must keep the same order.
    /// </summary>
    public ActivityCalculatedFields(FSharpValueOption<DateTime> remStart, FSharpValueOption<DateTime> remFinish, FSharpValueOption<DateTime> start, FSharpValueOption<DateTime> finish, FSharpValueOption<int> freeFloat, FSharpValueOption<int> totalFloat, FSharpValueOption<bool> isOnLongestPath)
    {
      this.remStart = remStart;
      this.remFinish = remFinish;
      this.start = start;
      this.finish = finish;
      this.freeFloat = freeFloat;
      this.totalFloat = totalFloat;
      this.isOnLongestPath = isOnLongestPath;
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActivityCalculatedFields, string>>(new PrintfFormat<FSharpFunc<ActivityCalculatedFields, string>, Unit, string, string, ActivityCalculatedFields>("%+A")).Invoke(this);
    }
  }

  /// <summary>
  /// Corresponds to 'Activity', activities are arranged via Work Breakdown Structure (WBS)
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  [Serializable, ReferenceEquality, NoComparison]
  public sealed class WbsNode
  {
    internal int id;
    internal int xerId;
    /// <summary>
    /// A parent id pointing at a node that is not in the set is treated the same as 'None', as the
    /// top level. Lookups must therefore tolerate missing parents instead of failing.
    /// </summary>
    internal FSharpValueOption<int> parentNodeId;
    internal string shortCode;
    internal string name;
    /// <summary>
    /// Orders siblings under the same parent. It is not a unique key, so equal values can occur and
    /// need a tie-break when sorting.
    /// </summary>
    internal int seqNum;

    /// <summary>
    /// WBS ID number
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public int Id
    {
      get
      {
        return id;
      }
    }

    /// <summary>
    /// Corresponds to the primary key of the remote database that this dataset was imported from
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public int XerId
    {
      get
      {
        return xerId;
      }
    }

    /// <summary>
    /// ID of the parent node. If this is 'None' or doesn't exist,
    /// then it's the top level node
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public FSharpValueOption<int> ParentNodeId
    {
      get
      {
        return parentNodeId;
      }
    }

    /// <summary>
    /// Short shorthand label
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public string ShortCode
    {
      get
      {
        return shortCode;
      }
    }

    /// <summary>
    /// Full name of the WBS node
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public string Name
    {
      get
      {
        return name;
      }
    }

    /// <summary>
    /// Sequence number
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public int SeqNum
    {
      get
      {
        return seqNum;
      }
    }

    /// <summary>
    /// Takes no parent node reference, only its id, so cycles or dangling parents are not detected
    /// here.
    /// </summary>
    public WbsNode(int id, int xerId, FSharpValueOption<int> parentNodeId, string shortCode, string name, int seqNum)
    {
      this.id = id;
      this.xerId = xerId;
      this.parentNodeId = parentNodeId;
      this.shortCode = shortCode;
      this.name = name;
      this.seqNum = seqNum;
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WbsNode, string>>(new PrintfFormat<FSharpFunc<WbsNode, string>, Unit, string, string, WbsNode>("%+A")).Invoke(this);
    }
  }

  /// <summary>
  /// Corresponds to 'ActivityCode', a value is assigned to an activity via 'ActivityCodeAssignment', linking them together
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  [Serializable, ReferenceEquality, NoComparison]
  public sealed class ActivityCodeValue
  {
    internal int id;
    /// <summary>
    /// Builds a tree of values inside one activity code. A value with a parent is nested under
    /// another value of the same code.
    /// </summary>
    internal FSharpValueOption<int> parentId;
    internal string name;
    internal string shortName;
    internal int seqNum;
    /// <summary>
    /// Held as a packed int. Channel order is not enforced here.
    /// </summary>
    internal int color;

    /// <summary>
    /// Activity Code Value ID
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public int Id
    {
      get
      {
        return id;
      }
    }

    /// <summary>
    /// Foreign key to 'ActivityCodeValue'. Will be 'None' if this value
    /// is not a top level value of the corresponding Activity Code
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpValueOption<int> ParentId
    {
      get
      {
        return parentId;
      }
    }

    /// <summary>
    /// Full name of the activity code value
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public string Name
    {
      get
      {
        return name;
      }
    }

    /// <summary>
    /// Short shorthand label
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public string ShortName
    {
      get
      {
        return shortName;
      }
    }

    /// <summary>
    /// Sequence number
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public int SeqNum
    {
      get
      {
        return seqNum;
      }
    }

    /// <summary>
    /// RGB color value
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public int Color
    {
      get
      {
        return color;
      }
    }

    public ActivityCodeValue(int id, FSharpValueOption<int> parentId, string name, string shortName, int seqNum, int color)
    {
      this.id = id;
      this.parentId = parentId;
      this.name = name;
      this.shortName = shortName;
      this.seqNum = seqNum;
      this.color = color;
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActivityCodeValue, string>>(new PrintfFormat<FSharpFunc<ActivityCodeValue, string>, Unit, string, string, ActivityCodeValue>("%+A")).Invoke(this);
    }
  }

  /// <summary>
  /// Corresponds to 'ActivityCodeValue', these can be assigned to arbitrary activities
  /// for filtering, reporting, and extra identification purposes
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  [Serializable, ReferenceEquality, NoComparison]
  public sealed class ActivityCode
  {
    internal int id;
    internal int seqNum;
    internal string name;
    /// <summary>
    /// The values belong to this code alone, and 'ActivityCodeValue.ParentId' refers only to ids
    /// within this collection.
    /// </summary>
    internal UtilFs.Collections.TypedIndexArray<ActivityCodeValue> values;

    /// <summary>
    /// Id of the corresponding activity code
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public int Id
    {
      get
      {
        return id;
      }
    }

    /// <summary>
    /// Sequence number
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public int SeqNum
    {
      get
      {
        return seqNum;
      }
    }

    /// <summary>
    /// Full name of the activity code
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public string Name
    {
      get
      {
        return name;
      }
    }

    /// <summary>
    /// Possible values for this code
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public UtilFs.Collections.TypedIndexArray<ActivityCodeValue> Values
    {
      get
      {
        return values;
      }
    }

    public ActivityCode(int id, int seqNum, string name, UtilFs.Collections.TypedIndexArray<ActivityCodeValue> values)
    {
      this.id = id;
      this.seqNum = seqNum;
      this.name = name;
      this.values = values;
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActivityCode, string>>(new PrintfFormat<FSharpFunc<ActivityCode, string>, Unit, string, string, ActivityCode>("%+A")).Invoke(this);
    }
  }

  /// <summary>
  /// Represents a portion of a shift, the individual piece
  /// that gets grouped together to make the CalendarShift
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  [Serializable, Struct, NoEquality, NoComparison]
  public struct WorkShift
  {
    /// <summary>
    /// Minutes from midnight. Comparing or summing shifts assumes both ends share that same
    /// day-based origin.
    /// </summary>
    internal int startMinute;
    internal int finishMinute;

    /// <summary>
    /// Start time of shift measured in minutes from midnight
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public int StartMinute
    {
      get
      {
        return startMinute;
      }
    }

    /// <summary>
    /// End time of shift measured in minutes from midnight
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public int FinishMinute
    {
      get
      {
        return finishMinute;
      }
    }

    /// <summary>
    /// Stores both minutes as given without checking order or range, so any validation of
    /// overlapping or inverted shifts has to happen where the shifts are built.
    /// </summary>
    public WorkShift(int startMinute, int finishMinute)
    {
      this.startMinute = startMinute;
      this.finishMinute = finishMinute;
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkShift, string>>(new PrintfFormat<FSharpFunc<WorkShift, string>, Unit, string, string, WorkShift>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Length of time in minutes
    /// </summary>
    public int Length
    {
      get
      {
        // No clamping here: a shift whose finish precedes its start yields a negative length, and
        // a shift running to midnight needs a finish of 1440 (24 * 60), not 0. Example: 480 to
        // 1020 gives 540 minutes, a nine-hour shift from 08:00 to 17:00.
        return finishMinute - startMinute;
      }
    }
  }

  /// <summary>
  /// Contains information about a specific date and workshifts during that date
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  [Serializable, ReferenceEquality, NoComparison]
  public sealed class CalendarException
  {
    internal DateTime date;
    /// <summary>
    /// An empty array means the date is a holiday, with no working time. It is not the same as "no
    /// exception", where the calendar's normal week applies. The array is exposed directly, so
    /// callers can mutate it in place.
    /// </summary>
    internal WorkShift[] shifts;
    /// <summary>
    /// True when the entry comes from a parent calendar. This lets a calendar's own entries be told
    /// apart from copied ones when both exist for the same date.
    /// </summary>
    internal bool isInherited;

    /// <summary>
    /// Corresponding date for this exception entry
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public DateTime Date
    {
      get
      {
        return date;
      }
    }

    /// <summary>
    /// List of shifts for this date, if empty then it's considered a holiday
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public WorkShift[] Shifts
    {
      get
      {
        return shifts;
      }
    }

    /// <summary>
    /// Whether this CalendarException entry is coming from a parent calendar
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public bool IsInherited
    {
      get
      {
        return isInherited;
      }
    }

    /// <summary>
    /// The array is stored by reference, not copied. Later changes to the caller's array show
    /// through 'Shifts'.
    /// </summary>
    public CalendarException(DateTime date, WorkShift[] shifts, bool isInherited)
    {
      this.date = date;
      this.shifts = shifts;
      this.isInherited = isInherited;
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CalendarException, string>>(new PrintfFormat<FSharpFunc<CalendarException, string>, Unit, string, string, CalendarException>("%+A")).Invoke(this);
    }
  }
}
