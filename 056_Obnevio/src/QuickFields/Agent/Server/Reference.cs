namespace Obnevio.QuickFields.Agent.Server {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Trigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.StartableTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.RunOnceTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.WeeklyTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.MonthlyTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.DailyTrigger))]
    public class Trigger : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int beginDayField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int beginMonthField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int beginYearField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool disabledField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int durationField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int endDayField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int endDurationField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int endHourField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int endMinuteField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int endMonthField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int endYearField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int intervalField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool killProcessAtEndField;
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.TriggerType typeField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>The trigger's version: the agent's triggers are [Serializable], whose fields are all required, this one included.</summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Version>k__BackingField")]
        public string version { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int beginDay {
            get {
                return this.beginDayField;
            }
            set {
                if ((this.beginDayField.Equals(value) != true)) {
                    this.beginDayField = value;
                    this.RaisePropertyChanged("beginDay");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int beginMonth {
            get {
                return this.beginMonthField;
            }
            set {
                if ((this.beginMonthField.Equals(value) != true)) {
                    this.beginMonthField = value;
                    this.RaisePropertyChanged("beginMonth");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int beginYear {
            get {
                return this.beginYearField;
            }
            set {
                if ((this.beginYearField.Equals(value) != true)) {
                    this.beginYearField = value;
                    this.RaisePropertyChanged("beginYear");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool disabled {
            get {
                return this.disabledField;
            }
            set {
                if ((this.disabledField.Equals(value) != true)) {
                    this.disabledField = value;
                    this.RaisePropertyChanged("disabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int duration {
            get {
                return this.durationField;
            }
            set {
                if ((this.durationField.Equals(value) != true)) {
                    this.durationField = value;
                    this.RaisePropertyChanged("duration");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int endDay {
            get {
                return this.endDayField;
            }
            set {
                if ((this.endDayField.Equals(value) != true)) {
                    this.endDayField = value;
                    this.RaisePropertyChanged("endDay");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int endDuration {
            get {
                return this.endDurationField;
            }
            set {
                if ((this.endDurationField.Equals(value) != true)) {
                    this.endDurationField = value;
                    this.RaisePropertyChanged("endDuration");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int endHour {
            get {
                return this.endHourField;
            }
            set {
                if ((this.endHourField.Equals(value) != true)) {
                    this.endHourField = value;
                    this.RaisePropertyChanged("endHour");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int endMinute {
            get {
                return this.endMinuteField;
            }
            set {
                if ((this.endMinuteField.Equals(value) != true)) {
                    this.endMinuteField = value;
                    this.RaisePropertyChanged("endMinute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int endMonth {
            get {
                return this.endMonthField;
            }
            set {
                if ((this.endMonthField.Equals(value) != true)) {
                    this.endMonthField = value;
                    this.RaisePropertyChanged("endMonth");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int endYear {
            get {
                return this.endYearField;
            }
            set {
                if ((this.endYearField.Equals(value) != true)) {
                    this.endYearField = value;
                    this.RaisePropertyChanged("endYear");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int interval {
            get {
                return this.intervalField;
            }
            set {
                if ((this.intervalField.Equals(value) != true)) {
                    this.intervalField = value;
                    this.RaisePropertyChanged("interval");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool killProcessAtEnd {
            get {
                return this.killProcessAtEndField;
            }
            set {
                if ((this.killProcessAtEndField.Equals(value) != true)) {
                    this.killProcessAtEndField = value;
                    this.RaisePropertyChanged("killProcessAtEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.TriggerType type {
            get {
                return this.typeField;
            }
            set {
                if ((this.typeField.Equals(value) != true)) {
                    this.typeField = value;
                    this.RaisePropertyChanged("type");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StartableTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.RunOnceTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.WeeklyTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.MonthlyTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Obnevio.QuickFields.Agent.Server.DailyTrigger))]
    public class StartableTrigger : Obnevio.QuickFields.Agent.Server.Trigger {
        
        [System.Runtime.Serialization.OptionalField()]
        private int startHourField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int startMinuteField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int startHour {
            get {
                return this.startHourField;
            }
            set {
                if ((this.startHourField.Equals(value) != true)) {
                    this.startHourField = value;
                    this.RaisePropertyChanged("startHour");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int startMinute {
            get {
                return this.startMinuteField;
            }
            set {
                if ((this.startMinuteField.Equals(value) != true)) {
                    this.startMinuteField = value;
                    this.RaisePropertyChanged("startMinute");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RunOnceTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    public class RunOnceTrigger : Obnevio.QuickFields.Agent.Server.StartableTrigger {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WeeklyTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    public class WeeklyTrigger : Obnevio.QuickFields.Agent.Server.StartableTrigger {
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.DaysOfTheWeek daysOfWeekField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool isWeekdaysField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int weeklyIntervalField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.DaysOfTheWeek daysOfWeek {
            get {
                return this.daysOfWeekField;
            }
            set {
                if ((this.daysOfWeekField.Equals(value) != true)) {
                    this.daysOfWeekField = value;
                    this.RaisePropertyChanged("daysOfWeek");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool isWeekdays {
            get {
                return this.isWeekdaysField;
            }
            set {
                if ((this.isWeekdaysField.Equals(value) != true)) {
                    this.isWeekdaysField = value;
                    this.RaisePropertyChanged("isWeekdays");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int weeklyInterval {
            get {
                return this.weeklyIntervalField;
            }
            set {
                if ((this.weeklyIntervalField.Equals(value) != true)) {
                    this.weeklyIntervalField = value;
                    this.RaisePropertyChanged("weeklyInterval");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MonthlyTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    public class MonthlyTrigger : Obnevio.QuickFields.Agent.Server.StartableTrigger {
        
        [System.Runtime.Serialization.OptionalField()]
        private int dayOfMonthField;
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.DaysOfTheWeek dayOfWeekField;
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.MonthsOfTheYear monthsOfTheYearField;
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.WhichWeek whichWeekField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int dayOfMonth {
            get {
                return this.dayOfMonthField;
            }
            set {
                if ((this.dayOfMonthField.Equals(value) != true)) {
                    this.dayOfMonthField = value;
                    this.RaisePropertyChanged("dayOfMonth");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.DaysOfTheWeek dayOfWeek {
            get {
                return this.dayOfWeekField;
            }
            set {
                if ((this.dayOfWeekField.Equals(value) != true)) {
                    this.dayOfWeekField = value;
                    this.RaisePropertyChanged("dayOfWeek");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.MonthsOfTheYear monthsOfTheYear {
            get {
                return this.monthsOfTheYearField;
            }
            set {
                if ((this.monthsOfTheYearField.Equals(value) != true)) {
                    this.monthsOfTheYearField = value;
                    this.RaisePropertyChanged("monthsOfTheYear");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.WhichWeek whichWeek {
            get {
                return this.whichWeekField;
            }
            set {
                if ((this.whichWeekField.Equals(value) != true)) {
                    this.whichWeekField = value;
                    this.RaisePropertyChanged("whichWeek");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DailyTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    public class DailyTrigger : Obnevio.QuickFields.Agent.Server.StartableTrigger {
        
        [System.Runtime.Serialization.OptionalField()]
        private int daysIntervalField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int daysInterval {
            get {
                return this.daysIntervalField;
            }
            set {
                if ((this.daysIntervalField.Equals(value) != true)) {
                    this.daysIntervalField = value;
                    this.RaisePropertyChanged("daysInterval");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Schedule", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Compo" +
        "nentModel")]
    public class Schedule : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool isTaskField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string nameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.ScheduleOptionFlags optionsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int schedulePriorityField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string sessionReferenceNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.Trigger triggerField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool isTask {
            get {
                return this.isTaskField;
            }
            set {
                if ((this.isTaskField.Equals(value) != true)) {
                    this.isTaskField = value;
                    this.RaisePropertyChanged("isTask");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                if ((object.ReferenceEquals(this.nameField, value) != true)) {
                    this.nameField = value;
                    this.RaisePropertyChanged("name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.ScheduleOptionFlags options {
            get {
                return this.optionsField;
            }
            set {
                if ((this.optionsField.Equals(value) != true)) {
                    this.optionsField = value;
                    this.RaisePropertyChanged("options");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int schedulePriority {
            get {
                return this.schedulePriorityField;
            }
            set {
                if ((this.schedulePriorityField.Equals(value) != true)) {
                    this.schedulePriorityField = value;
                    this.RaisePropertyChanged("schedulePriority");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sessionReferenceName {
            get {
                return this.sessionReferenceNameField;
            }
            set {
                if ((object.ReferenceEquals(this.sessionReferenceNameField, value) != true)) {
                    this.sessionReferenceNameField = value;
                    this.RaisePropertyChanged("sessionReferenceName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.Trigger trigger {
            get {
                return this.triggerField;
            }
            set {
                if ((object.ReferenceEquals(this.triggerField, value) != true)) {
                    this.triggerField = value;
                    this.RaisePropertyChanged("trigger");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Results", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Compo" +
        "nentModel")]
    public class Results : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string instanceIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string[] resultIdsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string[] resultValuesField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string scheduleIdField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string instanceId {
            get {
                return this.instanceIdField;
            }
            set {
                if ((object.ReferenceEquals(this.instanceIdField, value) != true)) {
                    this.instanceIdField = value;
                    this.RaisePropertyChanged("instanceId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] resultIds {
            get {
                return this.resultIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.resultIdsField, value) != true)) {
                    this.resultIdsField = value;
                    this.RaisePropertyChanged("resultIds");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] resultValues {
            get {
                return this.resultValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.resultValuesField, value) != true)) {
                    this.resultValuesField = value;
                    this.RaisePropertyChanged("resultValues");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string scheduleId {
            get {
                return this.scheduleIdField;
            }
            set {
                if ((object.ReferenceEquals(this.scheduleIdField, value) != true)) {
                    this.scheduleIdField = value;
                    this.RaisePropertyChanged("scheduleId");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CurrentScheduleSnapshot", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Compo" +
        "nentModel")]
    public class CurrentScheduleSnapshot : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string lastInstanceField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Nullable<System.DateTime> lastRunField;
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.LastRunStatusCode lastRunStatusCodeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private long lastStatusRunDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Nullable<System.DateTime> nextRunField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int numberOfErrorsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int numberOfStorageErrorsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int numberOfUnidentifiedField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int numberOfUnstoredDocsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int placeInQueueField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool scheduleEnabledField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string scheduleIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private ScheduleStatus scheduleStatusField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string sessionIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime startTimeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private Obnevio.QuickFields.Agent.Server.TriggerType triggerTypeField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string lastInstance {
            get {
                return this.lastInstanceField;
            }
            set {
                if ((object.ReferenceEquals(this.lastInstanceField, value) != true)) {
                    this.lastInstanceField = value;
                    this.RaisePropertyChanged("lastInstance");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> lastRun {
            get {
                return this.lastRunField;
            }
            set {
                if ((this.lastRunField.Equals(value) != true)) {
                    this.lastRunField = value;
                    this.RaisePropertyChanged("lastRun");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.LastRunStatusCode lastRunStatusCode {
            get {
                return this.lastRunStatusCodeField;
            }
            set {
                if ((this.lastRunStatusCodeField.Equals(value) != true)) {
                    this.lastRunStatusCodeField = value;
                    this.RaisePropertyChanged("lastRunStatusCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long lastStatusRunData {
            get {
                return this.lastStatusRunDataField;
            }
            set {
                if ((this.lastStatusRunDataField.Equals(value) != true)) {
                    this.lastStatusRunDataField = value;
                    this.RaisePropertyChanged("lastStatusRunData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> nextRun {
            get {
                return this.nextRunField;
            }
            set {
                if ((this.nextRunField.Equals(value) != true)) {
                    this.nextRunField = value;
                    this.RaisePropertyChanged("nextRun");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int numberOfErrors {
            get {
                return this.numberOfErrorsField;
            }
            set {
                if ((this.numberOfErrorsField.Equals(value) != true)) {
                    this.numberOfErrorsField = value;
                    this.RaisePropertyChanged("numberOfErrors");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int numberOfStorageErrors {
            get {
                return this.numberOfStorageErrorsField;
            }
            set {
                if ((this.numberOfStorageErrorsField.Equals(value) != true)) {
                    this.numberOfStorageErrorsField = value;
                    this.RaisePropertyChanged("numberOfStorageErrors");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int numberOfUnidentified {
            get {
                return this.numberOfUnidentifiedField;
            }
            set {
                if ((this.numberOfUnidentifiedField.Equals(value) != true)) {
                    this.numberOfUnidentifiedField = value;
                    this.RaisePropertyChanged("numberOfUnidentified");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int numberOfUnstoredDocs {
            get {
                return this.numberOfUnstoredDocsField;
            }
            set {
                if ((this.numberOfUnstoredDocsField.Equals(value) != true)) {
                    this.numberOfUnstoredDocsField = value;
                    this.RaisePropertyChanged("numberOfUnstoredDocs");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int placeInQueue {
            get {
                return this.placeInQueueField;
            }
            set {
                if ((this.placeInQueueField.Equals(value) != true)) {
                    this.placeInQueueField = value;
                    this.RaisePropertyChanged("placeInQueue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool scheduleEnabled {
            get {
                return this.scheduleEnabledField;
            }
            set {
                if ((this.scheduleEnabledField.Equals(value) != true)) {
                    this.scheduleEnabledField = value;
                    this.RaisePropertyChanged("scheduleEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string scheduleId {
            get {
                return this.scheduleIdField;
            }
            set {
                if ((object.ReferenceEquals(this.scheduleIdField, value) != true)) {
                    this.scheduleIdField = value;
                    this.RaisePropertyChanged("scheduleId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.ScheduleStatus scheduleStatus {
            get {
                return this.scheduleStatusField;
            }
            set {
                if ((this.scheduleStatusField.Equals(value) != true)) {
                    this.scheduleStatusField = value;
                    this.RaisePropertyChanged("scheduleStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sessionId {
            get {
                return this.sessionIdField;
            }
            set {
                if ((object.ReferenceEquals(this.sessionIdField, value) != true)) {
                    this.sessionIdField = value;
                    this.RaisePropertyChanged("sessionId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime startTime {
            get {
                return this.startTimeField;
            }
            set {
                if ((this.startTimeField.Equals(value) != true)) {
                    this.startTimeField = value;
                    this.RaisePropertyChanged("startTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Obnevio.QuickFields.Agent.Server.TriggerType triggerType {
            get {
                return this.triggerTypeField;
            }
            set {
                if ((this.triggerTypeField.Equals(value) != true)) {
                    this.triggerTypeField = value;
                    this.RaisePropertyChanged("triggerType");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AgentItemBrowseInfo", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Compo" +
        "nentModel")]
    public class AgentItemBrowseInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private AgentItemBrowseInfo[] childrenField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime createDateField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string labelField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime modifiedDateField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string nameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private long sizeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private AgentItemBrowseType typeField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AgentItemBrowseInfo[] children {
            get {
                return this.childrenField;
            }
            set {
                if ((object.ReferenceEquals(this.childrenField, value) != true)) {
                    this.childrenField = value;
                    this.RaisePropertyChanged("children");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime createDate {
            get {
                return this.createDateField;
            }
            set {
                if ((this.createDateField.Equals(value) != true)) {
                    this.createDateField = value;
                    this.RaisePropertyChanged("createDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string label {
            get {
                return this.labelField;
            }
            set {
                if ((object.ReferenceEquals(this.labelField, value) != true)) {
                    this.labelField = value;
                    this.RaisePropertyChanged("label");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime modifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                if ((this.modifiedDateField.Equals(value) != true)) {
                    this.modifiedDateField = value;
                    this.RaisePropertyChanged("modifiedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                if ((object.ReferenceEquals(this.nameField, value) != true)) {
                    this.nameField = value;
                    this.RaisePropertyChanged("name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long size {
            get {
                return this.sizeField;
            }
            set {
                if ((this.sizeField.Equals(value) != true)) {
                    this.sizeField = value;
                    this.RaisePropertyChanged("size");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AgentItemBrowseType type {
            get {
                return this.typeField;
            }
            set {
                if ((this.typeField.Equals(value) != true)) {
                    this.typeField = value;
                    this.RaisePropertyChanged("type");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
