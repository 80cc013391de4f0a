/*
 * Defines the messages the application reacts to as a closed family of immutable case classes
 * nested in Msg. Each case stores its payload in readonly fields set once by an internal
 * constructor, exposes them through read-only properties, and passes a fixed number to the base
 * Msg constructor to mark which case it is. Equality comes from Msg, which declares IEquatable and
 * IStructuralEquatable. The Proxy classes at the end wrap one case each so a debugger shows its
 * payload fields by name rather than the raw object.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Da
{
  using System.Runtime;
  using System.Collections;
  using System.Collections.Generic;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Quotations;
  
  public static partial class Program
  {
    public partial class Msg : IEquatable<Program.Msg>, IStructuralEquatable
    {
      public partial class UpdatePanes : Program.Msg
      {
        /// <summary>
        /// Returns the stored pane-state payload unchanged; nothing is computed on read.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Program.PaneStates Item1 { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item1;
        } }
        
        /// <summary>
        /// Exposes the setting name carried with the pane update; it may be null or empty, since no
        /// check is made here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string setting { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return _setting;
        } }
        
        /// <summary>
        /// Gives the screen-pane state that goes with the setting above.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Da.Shared.ScreenPaneState state { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return _state;
        } }
      }
      /// <summary>
      /// Case 4 wraps a message of the open-dataset dialog.
      /// </summary>
      public class DatasetManagement : Program.Msg
      {
        internal readonly Da.DatasetManagement.Msg item;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal DatasetManagement(Da.DatasetManagement.Msg item) : base(4)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Da.DatasetManagement.Msg Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      /// <summary>
      /// Carries a full replacement set of Gantt columns under case number 27.
      /// </summary>
      public class UpdateGanttColumns : Program.Msg
      {
        /// <summary>
        /// The array is kept by reference, not copied, so a caller that changes it after sending
        /// also changes what this message carries.
        /// </summary>
        internal readonly Da.Shared.GanttColumn[] item;
        /// <summary>
        /// Internal, so only code in this assembly can create the message; an empty or null array
        /// is passed through unchecked.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal UpdateGanttColumns(Da.Shared.GanttColumn[] item) : base(27)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Da.Shared.GanttColumn[] Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      /// <summary>
      /// Case 28 carries the reanalysed dataset after the target changed; it holds the same payload
      /// type as case 29 but is a separate case.
      /// </summary>
      public class ReanalysisCompletedAfterTargetChanged : Program.Msg
      {
        /// <summary>
        /// The partitioned result is stored as handed in; the message neither validates nor copies
        /// it.
        /// </summary>
        internal readonly DelayCalculation.PartitionedDataset item;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ReanalysisCompletedAfterTargetChanged(DelayCalculation.PartitionedDataset item) : base(28)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DelayCalculation.PartitionedDataset Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      /// <summary>
      /// Case 29 has the same shape as case 28 and is told apart only by its class and case number,
      /// so a handler can react differently to the two triggers.
      /// </summary>
      public class ReanalysisCompletedAfterNearCriticalEdit : Program.Msg
      {
        internal readonly DelayCalculation.PartitionedDataset item;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ReanalysisCompletedAfterNearCriticalEdit(DelayCalculation.PartitionedDataset item) : base(29)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DelayCalculation.PartitionedDataset Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      /// <summary>
      /// Case 30 carries a plain int node id; any value is accepted, including zero and negatives.
      /// </summary>
      public class SelectNetworkNode : Program.Msg
      {
        internal readonly int item;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SelectNetworkNode(int item) : base(30)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      /// <summary>
      /// Case 31 replaces the annotation pages with the given array.
      /// </summary>
      public class SetAnnotationPages : Program.Msg
      {
        /// <summary>
        /// Stored by reference like the Gantt columns, so later changes to the array by the sender
        /// show through the message.
        /// </summary>
        internal readonly Da.Shared.AnnotationPage[] item;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SetAnnotationPages(Da.Shared.AnnotationPage[] item) : base(31)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Da.Shared.AnnotationPage[] Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      /// <summary>
      /// Case 34 takes a value option, so it can carry either an activity id or ValueNone; as a
      /// struct option, it needs no extra allocation.
      /// </summary>
      public class GoToNetworkActivity : Program.Msg
      {
        internal readonly FSharpValueOption<int> item;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal GoToNetworkActivity(FSharpValueOption<int> item) : base(34)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public FSharpValueOption<int> Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      /// <summary>
      /// Case 35 pairs an optional activity id with a focus behaviour, which is kept even when the
      /// id is ValueNone.
      /// </summary>
      public class GoToGanttActivity : Program.Msg
      {
        internal readonly FSharpValueOption<int> item1;
        /// <summary>
        /// The public property focusBehavior below reads this field, so a rename has to change
        /// both.
        /// </summary>
        internal readonly Da.Shared.ActivityFocusBehavior _focusBehavior;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal GoToGanttActivity(FSharpValueOption<int> item1, Da.Shared.ActivityFocusBehavior focusBehavior) : base(35)
        {
          this.item1 = item1;
          this._focusBehavior = focusBehavior;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public FSharpValueOption<int> Item1 { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item1;
        } }
        
        /// <summary>
        /// Returns the focus behaviour exactly as given to the constructor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Da.Shared.ActivityFocusBehavior focusBehavior { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return _focusBehavior;
        } }
      }
      /// <summary>
      /// Case 36 names a sort key by event kind and key number and gives the new RevisionKey for
      /// it; the number's range is not checked here.
      /// </summary>
      public class ChangeRevisionSortKey : Program.Msg
      {
        internal readonly SyntheticEventKind item1;
        /// <summary>
        /// Only the middle field gets a readable name; the first and third keep positional names,
        /// so their properties read Item1 and Item3.
        /// </summary>
        internal readonly int _keyNumber;
        internal readonly Da.Shared.RevisionKey item3;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ChangeRevisionSortKey(SyntheticEventKind item1, int keyNumber, Da.Shared.RevisionKey item3) : base(36)
        {
          this.item1 = item1;
          this._keyNumber = keyNumber;
          this.item3 = item3;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SyntheticEventKind Item1 { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item1;
        } }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int keyNumber { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return _keyNumber;
        } }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Da.Shared.RevisionKey Item3 { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item3;
        } }
      }
      /// <summary>
      /// Case 37 has the same addressing as case 36 (event kind plus key number) but carries a
      /// direction instead of a key.
      /// </summary>
      public class ChangeRevisionSortKeyDirection : Program.Msg
      {
        internal readonly SyntheticEventKind item1;
        internal readonly int _keyNumber;
        internal readonly Da.Shared.RevisionKeyDirection item3;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ChangeRevisionSortKeyDirection(SyntheticEventKind item1, int keyNumber, Da.Shared.RevisionKeyDirection item3) : base(37)
        {
          this.item1 = item1;
          this._keyNumber = keyNumber;
          this.item3 = item3;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SyntheticEventKind Item1 { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item1;
        } }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int keyNumber { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return _keyNumber;
        } }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Da.Shared.RevisionKeyDirection Item3 { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item3;
        } }
      }
      /// <summary>
      /// Case 42 wraps a caught exception so an error flows through the same message path as any
      /// other event; null is not rejected.
      /// </summary>
      public class ErrorOccurred : Program.Msg
      {
        internal readonly System.Exception item;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ErrorOccurred(System.Exception item) : base(42)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public System.Exception Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      /// <summary>
      /// Case 43 bundles several messages into one, under case number 43.
      /// </summary>
      public class CompoundMsg : Program.Msg
      {
        /// <summary>
        /// The sequence is stored as is, not materialised, so a lazy sequence runs again each time
        /// Item is enumerated and may give different messages each time.
        /// </summary>
        internal readonly IEnumerable<Program.Msg> item;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CompoundMsg(IEnumerable<Program.Msg> item) : base(43)
        {
          this.item = item;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IEnumerable<Program.Msg> Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return item;
        } }
      }
      
      /// <summary>
      /// Debugger view of the DatasetManagement case, which forwards its one payload field as Item.
      /// </summary>
      internal class DatasetManagementProxy
      {
        /// <summary>
        /// Hidden from the debugger so only the forwarded properties appear, not the wrapped object
        /// again.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.Msg.DatasetManagement _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DatasetManagementProxy(Program.Msg.DatasetManagement obj)
        {
          this._obj = obj;
        }
        /// <summary>
        /// Reads the wrapped case's internal field directly, so renaming that field also breaks
        /// this proxy.
        /// </summary>
        public Da.DatasetManagement.Msg Item { [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return this._obj.item;
        } }
      }
      
      /// <summary>
      /// Debugger view that lays out the five payload fields of the DatasetInitialized case in
      /// order, as Item1 to Item5.
      /// </summary>
      internal class DatasetInitializedProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.Msg.DatasetInitialized _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DatasetInitializedProxy(Program.Msg.DatasetInitialized obj)
        {
          this._obj = obj;
        }
        /// <summary>
        /// Each getter forwards one field with no copy or conversion, so the debugger shows live
        /// values.
        /// </summary>
        public TimeSpan Item1
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item1;
          }
        }
        
        public Guid Item2
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item2;
          }
        }
        
        public string Item3
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item3;
          }
        }
        
        public DelayCalculation.ScheduleInputsOutputsCache Item4
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item4;
          }
        }
        
        public DelayCalculation.PartitionedDataset Item5
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item5;
          }
        }
      }
      
      /// <summary>
      /// Shows the restoration step carried by a CancelDatasetProcessing message.
      /// </summary>
      internal class CancelDatasetProcessingProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.Msg.CancelDatasetProcessing _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public CancelDatasetProcessingProxy(Program.Msg.CancelDatasetProcessing obj)
        {
          this._obj = obj;
        }
        public Program.RestorationStep Item
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item;
          }
        }
      }
      
      /// <summary>
      /// Shows the nested selection payload of a SelectTimelineNode message.
      /// </summary>
      internal class SelectTimelineNodeProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.Msg.SelectTimelineNode _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SelectTimelineNodeProxy(Program.Msg.SelectTimelineNode obj)
        {
          this._obj = obj;
        }
        /// <summary>
        /// The outer ValueNone means no selection at all. Otherwise the four-part value holds an
        /// optional id, a flag, an int and an offset mode, and the inner id may still be ValueNone.
        /// </summary>
        public FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>> Item
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item;
          }
        }
      }
      
      /// <summary>
      /// Shows which screen a SelectScreen message asks for.
      /// </summary>
      internal class SelectScreenProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.Msg.SelectScreen _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SelectScreenProxy(Program.Msg.SelectScreen obj)
        {
          this._obj = obj;
        }
        public Da.Shared.Screen Item
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item;
          }
        }
      }
      
      /// <summary>
      /// Shows the section id of a GoToReportSection message.
      /// </summary>
      internal class GoToReportSectionProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.Msg.GoToReportSection _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public GoToReportSectionProxy(Program.Msg.GoToReportSection obj)
        {
          this._obj = obj;
        }
        /// <summary>
        /// Named sectionId to match the wrapped field _sectionId, unlike the positional Item names
        /// elsewhere.
        /// </summary>
        public int sectionId
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj._sectionId;
          }
        }
      }
      
      internal partial class SetLabelsModeProxy
      {
        /// <summary>
        /// Hidden in the same way as the other proxies, so the debugger shows only the properties
        /// this proxy exposes.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Program.Msg.SetLabelsMode _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SetLabelsModeProxy(Program.Msg.SetLabelsMode obj)
        {
          this._obj = obj;
        }
        public Da.Shared.LabelsMode Item
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item;
          }
        }
      }
    }
  }
}
