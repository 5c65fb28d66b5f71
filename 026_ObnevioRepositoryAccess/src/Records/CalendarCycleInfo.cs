using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Properties;
using Obnevio.RepositoryAccess.Records.CompatibilityLayer;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// Holds a particular period and the description for that period.  It can represent
    /// either a monthly period, or a weekly period.
    /// </summary>
    [Serializable()]
    public sealed class PeriodAndDescription
    {
        #region Private Variables

        private Int32 dayOfWeek;
        private Int32 month;

        #endregion

        #region API Properties

        /// <summary>
        /// Gets the month of the year.
        /// </summary>
        /// <value>One of the <see cref="Common.MonthOfYear"/> enumerated values.</value>
        /// <remarks>If the period is not monthly, your variable should keep the default value.</remarks>
        public MonthOfYear Month
        {
            get { return (MonthOfYear)month; }
            // Any value is folded into 1 to 12: 13 becomes 1 and 12 stays 12; 0 gives ((-1) % 12)
            // + 1 = 0, because C# remainder keeps the sign.
            internal set { month = (((Int32)value - 1) % 12) + 1; }
        }

        /// <summary>
        /// Gets the day of the week.
        /// </summary>
        /// <value>One of the <see cref="System.DayOfWeek"/> enumerated values.</value>
        /// <remarks>If the period is not weekly, your variable should keep the default value.</remarks>
        public DayOfWeek DayOfWeek
        {
            get { return (DayOfWeek)dayOfWeek; }
            // Folds values into 0 to 6 for non-negative input: 7 becomes 0 (Sunday); a negative
            // value stays negative because C# remainder keeps the sign.
            internal set { dayOfWeek = ((Int32)value) % 7; }
        }

        /// <summary>
        /// Gets the description of the period.
        /// </summary>
        /// <value><see cref="System.String"/>  that is the description of the <see cref="PeriodAndDescription"/>.</value>
        public String Description { get; internal set; }

        #endregion
    }
}
namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// Describes the properties of a calendar cycle.  This programming object
    /// can be used to create, update, and delete cycles to/from the repository, as well
    /// as view/update a calender cycle object's properties.
    /// </summary>
    [Serializable()]
    public sealed class CalendarCycleInfo : ObnevioObject, IEnumerable<PeriodAndDescription>, ICalendarCycleInfo
    {
        #region Private Variables

        #region Nonserialized

        /// <summary>
        /// Change flags are not serialized, so a deserialized instance reports no pending
        /// modifications.
        /// </summary>
        [NonSerialized()]
        internal CalendarCycleProperties setProps;
        [NonSerialized()]
        private Boolean isComplete = false;
        #endregion

        #region Properties

        private Int32 id;
        private String code = null;
        private String description = "";
        private CalendarCycleType type = 0;
        /// <summary>
        /// Capacity 12 fits a full yearly cycle without resizing; a weekly one uses at most 7.
        /// </summary>
        private List<PeriodAndDescription> items = new List<PeriodAndDescription>(12);
        #endregion

        #region Flags

        /// <summary>
        /// One bit per property records which fields changed since the last server operation;
        /// Refresh uses it to decide which local values to keep.
        /// </summary>
        [Flags()]
        internal enum CalendarCycleProperties
        {
            /// <summary>
            /// CalendarCycleId (ulong)
            /// </summary>
            Id = 1 << 0,                                        // 0x00000001

            /// <summary>
            /// Code (string)
            /// </summary>
            Code = 1 << 1,                                      // 0x00000002

            /// <summary>
            /// CalendarCycleType (CalendarCycleType)
            /// </summary>
            Type = 1 << 2,                                      // 0x00000004

            /// <summary>
            /// Description (string)
            /// </summary>
            Description = 1 << 3,                               // 0x00000008

            /// <summary>
            /// Items (List)
            /// </summary>
            Items = 1 << 4,                                     // 0x00000010

            /// <summary>
            /// All properties that CAN be modified.
            /// </summary>
            AllWritable = Code | Type | Description | Items,       // 0x0000001E

            /// <summary>
            /// All properties.
            /// </summary>
            All = Id | AllWritable,                             // 0x0000001F
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new instance of <see cref="CalendarCycleInfo"/> describing
        /// a field.
        /// </summary>
        public CalendarCycleInfo() : base()
        {
        }

        /// <summary>
        /// Constructs a new <see cref="CalendarCycleInfo"/> object that represents a calendar cycle on
        /// a repository connected to with <paramref name="session"/>.
        /// </summary>
        /// <param name="session">The session to operate on.</param>
        public CalendarCycleInfo(ISession session) : base(session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
        }

        /// <summary>
        /// Constructs a new <see cref="CalendarCycleInfo"/> object that represents a known calendar cycle.
        /// on a repository connected to with <paramref name="session"/>.
        /// </summary>
        /// <param name="cycleId">The id of the calendar cycle to represent.</param>
        /// <param name="session">The session to operate on.</param>
        public CalendarCycleInfo(Int32 cycleId, ISession session) : base(session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.id = cycleId;
        }

        internal CalendarCycleInfo(String code, ISession session) : base(session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.code = code;
        }

        /// <summary>
        /// Constructs a new <see cref="CalendarCycleInfo"/> object as a copy of <paramref name="info"/>
        /// with no associated session, including the code but not the id.
        /// </summary>
        /// <param name="info">Existing <see cref="CalendarCycleInfo"/> object.</param>
        public CalendarCycleInfo(CalendarCycleInfo info)
            : base()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Copying goes through the property setters so each copied field is flagged as
            // modified; an empty code or description is skipped, leaving the defaults.
            if (!String.IsNullOrEmpty(info.code))
            {
                this.Code = info.code;
            }
            if (!String.IsNullOrEmpty(info.description))
            {
                this.Description = info.description;
            }
            // The type is set before items because changing type clears the item list.
            this.CalendarCycleType = info.CalendarCycleType;
            if (info.items != null)
            {
                foreach (PeriodAndDescription i in info.items)
                {
                    // Items are added one by one, which rejects duplicates and keeps order; the
                    // same PeriodAndDescription objects are shared with the source, not cloned.
                    this.Add(i);
                }
            }
        }
        #endregion

        #region API Properties

        /// <summary>
        /// Returns a value indicating whether this calendar cycle has been completely filled.
        /// </summary>
        public Boolean IsComplete { get { return this.isComplete; } }

        /// <summary>
        /// Gets the unique id of this calendar cycle.
        /// </summary>
        /// <value>Unique id of the item.</value>
        /// <remarks>Do not set this property--it is reserved for internal use. </remarks> 
        public Int32 Id { get { return this.id; } }

        /// <summary>
        /// Gets or sets the code for this calendar cycle.
        /// </summary>
        /// <remarks>
        /// <see cref="Code"/> cannot be null, empty, or longer than 3 characters.
        /// </remarks>
        /// <exception cref="ArgumentException">code is invalid.</exception>
        public String Code
        {
            // The getter never returns null, so an unset code reads as an empty string.
            get { return this.code ?? ""; }
            set
            {
                if (String.IsNullOrEmpty(value) || value.Length > 3)
                {
                    throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
                }
                // Assigning the current value leaves the modification flag unset, so it does not
                // cause a needless save.
                if (value != this.code)
                {
                    this.code = value;
                    this.NoteModification(CalendarCycleProperties.Code);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value><see cref="System.String"/> that is the Description.</value>
        /// <remarks> <see cref="Description"/> cannot be null.</remarks>
        /// <exception cref="ArgumentNullException">The specified value is <see langword="null"/>.</exception>
        public String Description
        {
            get { return this.description; }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != this.description)
                {
                    this.description = value;
                    this.NoteModification(CalendarCycleProperties.Description);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of calendar cycle this object represents.
        /// </summary>
        /// <value><see cref="CalendarCycleType"/> sets the type of calendar cycle.</value>
        public CalendarCycleType CalendarCycleType
        {
            get { return this.type; }

            set
            {
                if (value != this.type)
                {
                    this.type = value;
                    this.NoteModification(CalendarCycleProperties.Type);
                    // Items are cleared on a type change because months and weekdays cannot share
                    // one list, and IndexOf would throw for the other kind.
                    this.ClearItems();
                }
            }
        }

        /// <summary>
        /// Gets the number of items in the calendar cycle.
        /// </summary>
        /// <value><see cref="System.Int32"/> that is the number of items in this <see cref="CalendarCycleInfo"/></value>
        public Int32 ItemCount { get { return this.items.Count; } }

        /// <summary>
        /// Gets a value indicating whether any property has been modified since the last server operation.
        /// </summary>
        public override Boolean IsModified { get { return this.setProps != 0; } }

        /// <summary>
        /// Gets a value indicating whether this calendar cycle does not yet exist on the server.
        /// </summary>
        public override Boolean IsNew
        {
            // A cycle is new when it has no id and either no code or a code set locally; a code
            // that came from the server marks an existing cycle.
            get { return this.id == 0 && (String.IsNullOrEmpty(this.code) || this.IsPropertyModified(CalendarCycleProperties.Code)); }
        }
        #endregion

        #region API Methods
        /// <summary>
        /// Adds a <see cref="PeriodAndDescription"/> to the end of the list of items in the <see cref="CalendarCycleInfo"/>.
        /// </summary>
        /// <param name="month">The <see cref="MonthOfYear"/> that specifies the month for this period.</param>
        /// <param name="description">The description for this period.</param>
        /// <exception cref="ArgumentOutOfRangeException"> <paramref name="month"/> item is already in this <see cref="CalendarCycleInfo"/>.</exception>
        /// <exception cref="ArgumentNullException">description parameter is <see langword="null"/>.</exception>
        public void Add(MonthOfYear month, String description)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            // IndexOf throws InvalidOperationException when the cycle is not yearly, so a month
            // cannot be added to a weekly cycle.
            if (IndexOf(month) != -1)
            {
                throw new ArgumentOutOfRangeException("month",
                                                      ObnevioResource.LookupObnevioErrorMessage(9002));
            }

            // Items are kept sorted by month, so despite the summary the new entry goes to its
            // ordered slot, not the end.
            this.items.Insert(GetInsertPosition(month), new PeriodAndDescription() { Month = month, Description = description });
            this.NoteModification(CalendarCycleProperties.Items);
        }

        /// <summary>
        /// Adds a <see cref="PeriodAndDescription"/> to the end of the list of items in the <see cref="CalendarCycleInfo"/>.
        /// </summary>
        /// <param name="dow">The <see cref="DayOfWeek"/> that specifies the day of week for this period.</param>
        /// <param name="description">The description for this period.</param>
        /// <exception cref="ArgumentException"> <paramref name="dow"/> item is already in this <see cref="CalendarCycleInfo"/>.</exception>
        /// <exception cref="ArgumentNullException">description parameter is <see langword="null"/>.</exception>
        public void Add(DayOfWeek dow, String description)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            if (IndexOf(dow) != -1)
            {
                throw new ArgumentException(ObnevioResource.LookupObnevioErrorMessage(9002), "dow");
            }

            // Items are kept sorted by weekday, Sunday (0) first.
            this.items.Insert(GetInsertPosition(dow), new PeriodAndDescription() { DayOfWeek = dow, Description = description });
            this.NoteModification(CalendarCycleProperties.Items);
        }

        /// <summary>
        /// Adds a <see cref="PeriodAndDescription"/> to the end of the list of items in the <see cref="CalendarCycleInfo"/>.
        /// </summary>
        /// <param name="period">The <see cref="PeriodAndDescription"/> object that specifies the month or day of week
        /// and description for this period.</param>
        /// <exception cref="ArgumentException"> <paramref name="period"/> item is already in this <see cref="CalendarCycleInfo"/>.</exception>
        /// <exception cref="ArgumentNullException"> <paramref name="period"/> item is <see langword="null"/>.</exception>
        public void Add(PeriodAndDescription period)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }
            Int32 index = 0;
            // The current type decides which field of period is used; for a weekly cycle the Month
            // field is ignored, and for a yearly one DayOfWeek is.
            if (this.type == CalendarCycleType.Yearly)
            {
                index = IndexOf(period.Month);
            }
            else
            {
                index = IndexOf(period.DayOfWeek);
            }
            if (index != -1)
            {
                throw new ArgumentException(ObnevioResource.LookupObnevioErrorMessage(9002), "period");
            }
            if (this.type == CalendarCycleType.Yearly)
            {
                index = GetInsertPosition(period.Month);
            }
            else
            {
                index = GetInsertPosition(period.DayOfWeek);
            }

            // The period object itself is stored, so later changes to it through its internal
            // setters show up in this cycle.
            this.items.Insert(index, period);
            this.NoteModification(CalendarCycleProperties.Items);
        }

        /// <summary>
        /// Sets the description for the specified month in this <see cref="CalendarCycleInfo"/>.
        /// </summary>
        /// <param name="month">Resets the <see cref="PeriodAndDescription.Description"/> for this <see cref="MonthOfYear"/></param>
        /// <param name="description">The <see cref="String"/> to set as the new description</param>
        /// <exception cref="ArgumentNullException">The description parameter is <see langword="null"/>.</exception>
        public void SetItemDescription(MonthOfYear month, String description)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            // An absent month is inserted in order rather than reported, so this also acts as an
            // add.
            Int32 itemIndex = IndexOf(month);
            if (itemIndex == -1)
            {
                items.Insert(GetInsertPosition(month), new PeriodAndDescription() { Month = month, Description = description });
            }
            else
            {
                // The description is changed on the shared item object in place; the Items flag is
                // set even when the text is unchanged.
                items[itemIndex].Description = description;
            }
            this.NoteModification(CalendarCycleProperties.Items);
        }

        /// <summary>
        /// Sets the description for the specified <see cref="DayOfWeek"/> in this <see cref="CalendarCycleInfo"/>.
        /// </summary>
        /// <param name="dow">Resets the <see cref="PeriodAndDescription.Description"/> for this <see cref="DayOfWeek"/></param>
        /// <param name="description">The <see cref="String"/> to set as the new description</param>
        /// <exception cref="ArgumentNullException"> The description parameter is <see langword="null"/>.</exception>
        public void SetItemDescription(DayOfWeek dow, String description)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            Int32 itemIndex = IndexOf(dow);
            if (itemIndex == -1)
            {
                items.Insert(GetInsertPosition(dow), new PeriodAndDescription() { DayOfWeek = dow, Description = description });
            }
            else
            {
                items[itemIndex].Description = description;
            }
            this.NoteModification(CalendarCycleProperties.Items);
        }

        /// <summary>
        /// Sets the description for a <see cref="PeriodAndDescription"/> at the specified position in this <see cref="CalendarCycleInfo"/>.
        /// </summary>
        /// <param name="index">Index of the <see cref="PeriodAndDescription"/> that wants to reset its description.</param>
        /// <param name="description">The new description</param>
        /// <exception cref="ArgumentOutOfRangeException">The index parameter is negative.</exception> 
        /// <exception cref="ArgumentNullException">The description parameter is <see langword="null"/>.</exception>
        public void SetItemDescriptionAt(Int32 index, String description)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only negative indexes are checked here; an index at or past ItemCount throws
            // ArgumentOutOfRangeException from the list.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            items[index].Description = description;
            this.NoteModification(CalendarCycleProperties.Items);
        }

        /// <summary>
        /// Removes the item associated with the specified <see cref="MonthOfYear"/> object from
        /// this <see cref="CalendarCycleInfo"/>.
        /// </summary>
        /// <param name="month"><see cref="MonthOfYear"/> object that represents the month to remove the
        /// <see cref="PeriodAndDescription"/> for.</param>
        /// <returns><see langword="true"/> if the item was successfully removed, <see langword="false"/> otherwise
        /// (this could mean that this <see cref="CalendarCycleInfo"/> doesn't have an entry in the specified month).</returns>
        public Boolean Remove(MonthOfYear month)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Int32 itemIndex = IndexOf(month);
            if (itemIndex == -1)
            {
                // Wasn't there already
                return false;
            }
            this.items.RemoveAt(itemIndex);
            this.NoteModification(CalendarCycleProperties.Items);
            return true;
        }

        /// <summary>
        /// Removes the item associated with the specified <see cref="DayOfWeek"/> object from
        /// this <see cref="CalendarCycleInfo"/>.
        /// </summary>
        /// <param name="dow"><see cref="DayOfWeek"/> object that represents the day of week to remove the
        /// <see cref="PeriodAndDescription"/> for.</param>
        /// <returns><see langword="true"/> if the item was successfully removed, <see langword="false"/> otherwise
        /// (this could mean that this <see cref="CalendarCycleInfo"/> doesn't have an entry in the specified day of week).</returns>
        public Boolean Remove(DayOfWeek dow)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Int32 itemIndex = IndexOf(dow);
            if (itemIndex == -1)
            {
                // Wasn't there already
                return false;
            }
            this.items.RemoveAt(itemIndex);
            this.NoteModification(CalendarCycleProperties.Items);
            return true;
        }

        /// <summary>
        /// Removes the object from this <see cref="CalendarCycleInfo"/> at the specified index.
        /// </summary>
        /// <param name="index">Index of item to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is negative.</exception>
        public void RemoveAt(Int32 index)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            this.items.RemoveAt(index);
            this.NoteModification(CalendarCycleProperties.Items);
        }

        /// <summary>
        /// Removes all items from this <see cref="CalendarCycleInfo"/>.
        /// </summary>
        public void ClearItems()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The flag is set only when something is removed, so clearing an empty list does not
            // mark the cycle modified.
            if (this.items.Count > 0)
            {
                this.NoteModification(CalendarCycleProperties.Items);
            }
            this.items.Clear();
        }

        /// <summary>
        /// Gets the zero based index of the first entry for the given <see cref="MonthOfYear"/>.
        /// </summary>
        /// <param name="month">The Month to look for in this <see cref="CalendarCycleInfo"/> object.</param>
        /// <returns>Zero based index of the first <see cref="PeriodAndDescription"/> whose <see cref="PeriodAndDescription.Month"/> is
        /// <paramref name="month"/>, or -1 if no such item exists in this <see cref="CalendarCycleInfo"/> object.</returns>
        /// <exception cref="InvalidOperationException">type is <see cref="CalendarCycleType.Weekly"/>.</exception>
        public Int32 IndexOf(MonthOfYear month)
        {
            // Month lookups are valid only on yearly cycles; on weekly ones every Month reads as
            // 0, so a search there would mean nothing.
            if (this.CalendarCycleType != CalendarCycleType.Yearly)
            {
                throw new InvalidOperationException(Resources.EIC_CYCLE_WRONG_TYPE);
            }
            for (Int32 ii = 0, e = items.Count; ii < e; ii++)
            {
                if (items[ii].Month == month)
                {
                    return ii;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the zero based index of the first entry for the given <see cref="DayOfWeek"/>.
        /// </summary>
        /// <param name="dow">The <see cref="DayOfWeek"/> to look for in this <see cref="CalendarCycleInfo"/> object.</param>
        /// <returns>Zero based index of the first <see cref="PeriodAndDescription"/> whose <see cref="PeriodAndDescription.DayOfWeek"/> is
        /// <paramref name="dow"/>, or -1 if no such item exists in this <see cref="CalendarCycleInfo"/> object.</returns>
        /// <exception cref="InvalidOperationException"> type is <see cref="CalendarCycleType.Yearly"/>.</exception>
        public Int32 IndexOf(DayOfWeek dow)
        {
            if (this.CalendarCycleType != CalendarCycleType.Weekly)
            {
                throw new InvalidOperationException(Resources.EIC_CYCLE_WRONG_TYPE);
            }
            for (Int32 ii = 0, e = this.items.Count; ii < e; ii++)
            {
                if (this.items[ii].DayOfWeek == dow)
                {
                    return ii;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the <see cref="PeriodAndDescription"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero based index of the <see cref="PeriodAndDescription"/> to retrieve. The index parameter is zero based. The index of the first
        /// <see cref="PeriodAndDescription"/> in a <see cref="CalendarCycleInfo"/> is 0.  The index of the last <see cref="PeriodAndDescription"/> in a 
        /// <see cref="CalendarCycleInfo"/> is the <see cref="ItemCount"/> -1.</param>
        /// <returns>The <see cref="PeriodAndDescription"/> at the given index.</returns>
        public PeriodAndDescription this[Int32 index]
        {
            get { return this.items[index]; }
        }

        /// <summary>
        /// Delete this calendar cycle on the server.
        /// </summary>
        /// <remarks>
        /// After calling <see cref="Delete"/> on an instance of <see cref="CalendarCycleInfo"/>, all methods
        /// and properties should raise exceptions, as this instance will no longer represent an existing
        /// object in the repository.
        /// 
        /// The object is not removed until <see cref="Save"/> is called.
        /// </remarks>
        /// <exception cref="InvalidOperationException">this is a new calendar cycle.</exception>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A cycle not yet on the server cannot be deleted; only the flag is set here, and Save
            // sends the DELETE.
            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            //Mark this object as pending deletion, not completely delete it out.
            WillDelete = true;

        }
        #endregion

        #region Compatibility API Methods

        /// <summary>
        /// Gets the calendar properties from the server. 
        /// </summary>
        /// <param name="keepChanges">Flag of whether the changes since the last server operation will be kept.</param>
        public override void Refresh(Boolean keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // The server copy is fetched into a separate object so fields with local changes can
            // be kept selectively.
            CalendarCycleInfo newVersion = new CalendarCycleInfo(this.Id, (ISession)this.Session);
            CalendarCycle.GetFromServer(newVersion, GetUri(), (ISession)this.Session);

            // Without keepChanges, pending deletion and all change flags are dropped first, so
            // every field below takes the server value.
            if (!keepChanges)
            {
                WillDelete = false;
                this.setProps = 0;
            }

            if (!this.IsPropertyModified(CalendarCycleProperties.Type))
            {
                this.type = newVersion.type;
            }
            if (!this.IsPropertyModified(CalendarCycleProperties.Code))
            {
                this.code = newVersion.code;
            }
            if (!this.IsPropertyModified(CalendarCycleProperties.Description))
            {
                this.description = newVersion.description;
            }
            if (!this.IsPropertyModified(CalendarCycleProperties.Items))
            {
                // The server's list replaces the local one by reference; newVersion is discarded,
                // so nothing else shares it.
                this.items = newVersion.items;
            }

            this.id = newVersion.id;
            // The pending state is cleared only when nothing local remains to send, so Save still
            // sees kept changes.
            if (!WillDelete && this.setProps == 0)
            {
                // Clear the pending change notification flag only if everything has been sent to the server.
                ClearPending();
            }
            isComplete = true;
        }

        /// <summary>
        /// Changes all the modified properties to the repository, or delete the calendar cycle from the repository 
        /// when this instance has been marked as pending deletion.  It will do nothing if there is nothing modified.
        /// </summary>
        /// <remarks> 
        /// If the related changes are applied successfully, this calendar cycle will be marked as
        /// loaded rather than modified.
        /// </remarks>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // Deletion takes priority over other changes; afterwards id is 0 and all flags are
            // set, so the instance reads as new and a later Save would create it again.
            if (WillDelete)
            {
                CalendarCycle.DeleteFromServer(GetUri(), (ISession)this.Session);
                this.id = 0;
                this.setProps = CalendarCycleProperties.All;
            }
            else if (this.IsNew || this.IsModified)
            {
                // IsNew is read before setProps is reset, so a new cycle sends a POST and takes
                // its id from the response.
                CalendarCycle.SaveToServer(this, GetUri(), IsNew, (ISession)this.Session);
                this.setProps = 0;
            }
            else
            {
                return;
            }
            this.ClearPending();
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Prefers the id; next the code as stored on the server; a code changed locally or set on
        /// a new cycle targets the collection, which fits a POST.
        /// </summary>
        private HttpUrl GetUri()
        {
            if (this.id > 0)
            {
                return CalendarCycle.GetUri(this.id);
            }
            else if (!String.IsNullOrEmpty(this.code) && !this.IsPropertyModified(CalendarCycleProperties.Code))
            {
                return CalendarCycle.GetUri(this.code);
            }
            else if (!String.IsNullOrEmpty(this.code))
            {
                // A modified code on a cycle without an id addresses the collection, so an
                // existing cycle renamed this way is saved through the collection path.
                return CalendarCycle.GetUri();
            }
            throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
        }

        private Int32 GetInsertPosition(MonthOfYear month)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Int32 ix;
            for (ix = 0; ix < items.Count; ix++)
            {
                // The search stops at the first larger month, so the insert keeps ascending order;
                // e.g. items Jan, Mar and adding Feb gives index 1.
                if (items[ix].Month > month)
                {
                    break;
                }
            }
            return ix;
        }

        private Int32 GetInsertPosition(DayOfWeek dow)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Int32 ix;
            for (ix = 0; ix < items.Count; ix++)
            {
                if (items[ix].DayOfWeek > dow)
                {
                    break;
                }
            }
            return ix;
        }

        /// <summary>
        /// Every change is recorded both in the local flags and, through SetPending, in the base
        /// object's pending state.
        /// </summary>
        private void NoteModification(CalendarCycleProperties property)
        {
            this.setProps |= property;
            SetPending();
        }

        private Boolean IsPropertyModified(CalendarCycleProperties property)
        {
            return (this.setProps & property) != 0;
        }

        #endregion

        #region Xml I/O Methods

        internal void ToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement(XmlUtil.LF_PREFIX, "calcycle", XmlUtil.NS_LF);
            // The DAV namespace prefix is declared on the root so it is in scope for the whole
            // document.
            writer.WriteAttributeString("xmlns", XmlUtil.NS_D_PREFIX, null, XmlUtil.NS_DAV);
            // Any type other than Yearly is written as "W".
            writer.WriteAttributeString("type", ((this.CalendarCycleType == CalendarCycleType.Yearly) ? "Y" : "W"));
            writer.WriteAttributeString("code", Code);
            writer.WriteElementString("descrip", XmlUtil.NS_LF, Description);
            writer.WriteStartElement("calperiods", XmlUtil.NS_LF);
            if (this.CalendarCycleType == CalendarCycleType.Yearly)
            {
                foreach (PeriodAndDescription entry in this.items)
                {
                    writer.WriteStartElement("calperiod", XmlUtil.NS_LF);
                    // Months are written as their enum numbers in invariant culture, so the output
                    // does not depend on the current locale.
                    writer.WriteAttributeString("ord", ((Int32)entry.Month).ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString("descrip", XmlUtil.NS_LF, entry.Description);
                    writer.WriteEndElement();
                }
            }
            else
            {
                foreach (PeriodAndDescription entry in this.items)
                {
                    writer.WriteStartElement("calperiod", XmlUtil.NS_LF);
                    writer.WriteAttributeString("ord", ((Int32)entry.DayOfWeek).ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString("descrip", XmlUtil.NS_LF, entry.Description);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Attributes are read first, so the type is known before periods are parsed.
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "type")  // Yes, that's intentional... we do not want the namespace checked.
                {
                    // Any value other than "Y", including a missing one, gives Weekly.
                    this.type = ((reader.Value == "Y") ? CalendarCycleType.Yearly : CalendarCycleType.Weekly);
                }
                else if (reader.LocalName == "code")
                {
                    this.code = reader.Value;
                }
                else if (reader.LocalName == "id")
                {
                    this.id = XmlConvert.ToInt32(reader.Value);
                }
            }
            // A self-closing calcycle has no children, and reading on would run into following
            // content.
            if (reader.MoveToElement() && reader.IsEmptyElement)
            {
                return;
            }
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement &&
                    reader.NamespaceURI == XmlUtil.NS_LF &&
                    reader.LocalName == "calcycle")
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.NamespaceURI == XmlUtil.NS_LF)
                    {
                        if (reader.LocalName == "descrip")
                        {
                            this.description = reader.ReadString();
                        }
                        else if (reader.LocalName == "calperiods")
                        {
                            // The list is replaced, not merged, so stale local items cannot
                            // survive a load.
                            this.items.Clear();
                            if (!reader.IsEmptyElement)
                            {
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement &&
                                        reader.LocalName == "calperiods" &&
                                        reader.NamespaceURI == XmlUtil.NS_LF)
                                    {
                                        break;
                                    }
                                    if (reader.NodeType == XmlNodeType.Element &&
                                        reader.LocalName == "calperiod" &&
                                        reader.NamespaceURI == XmlUtil.NS_LF)
                                    {
                                        // A calperiod without an "ord" attribute makes XmlConvert
                                        // throw on null.
                                        Int32 ordinal = XmlConvert.ToInt32(reader.GetAttribute("ord"));
                                        String description = "";
                                        // This searches forward to the next descrip in the
                                        // namespace, which may lie beyond this calperiod if it has
                                        // none.
                                        if (reader.ReadToFollowing("descrip", XmlUtil.NS_LF))
                                        {
                                            description = reader.ReadString();
                                        }
                                        if (this.CalendarCycleType == CalendarCycleType.Weekly)
                                        {
                                            // Items are appended in document order without the
                                            // ordering or duplicate checks Add applies; ordinals
                                            // are folded by the PeriodAndDescription setters.
                                            this.items.Add(new PeriodAndDescription() { DayOfWeek = (DayOfWeek)ordinal, Description = description });
                                        }
                                        else
                                        {
                                            this.items.Add(new PeriodAndDescription() { Month = (MonthOfYear)ordinal, Description = description });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region IEnumerable Implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<PeriodAndDescription>)this).GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the items of this <see cref="CalendarCycleInfo"/>.
        /// </summary>
        public IEnumerator<PeriodAndDescription> GetEnumerator()
        {
            // The list's own enumerator is returned, so changing items while enumerating throws
            // InvalidOperationException.
            return this.items.GetEnumerator();
        }
        #endregion

    }
}
