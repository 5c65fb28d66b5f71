using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;

using Constants = Obnevio.RepositoryAccess.LegacyConstants;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Abstract class designed to encapsulate common functionalities among all
    /// Obnevio objects.
    /// </summary>
    [Serializable()]
    public abstract class ObnevioObject : MarshalByRefObject, ISerializable, IObnevioObject
    {
        /// <summary>
        /// The session and pending state live on the object; the ISerializable members below write
        /// them out again.
        /// </summary>
        [NonSerialized()]
        internal ISession mySession;
        [NonSerialized()]
        private bool pending = false;
        [NonSerialized]
        private bool _willDelete;

        #region Abstract methods

        /// <summary>
        /// Returns true if the object has been modified locally since it was last refreshed or saved on the
        /// server.
        /// </summary>
        public abstract bool IsModified
        {
            get;
        }

        /// <summary>
        /// Returns true if the object has not been committed on the remote data source.
        /// </summary>
        public abstract bool IsNew
        {
            get;
        }

        /// <summary>
        /// Ensures the object reflects the remote data source.
        /// </summary>
        /// <param name="keepChanges">When true, preserves any local modifications to this <c>ObnevioObject</c> 
        /// when retrieving the object on the remote data source.</param>
        public abstract void Refresh(bool keepChanges);

        /// <summary>
        /// Commits all changes to the data source.
        /// </summary>
        public abstract void Save();

        #endregion

        private IObnevioObject Interface
        {
            get
            {
                return this as IObnevioObject;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this object is connected to a data source.
        /// </summary>
        public bool IsConnected
        {
            get { return this.mySession != null && this.mySession.IsAuthenticated; }
        }

        /// <summary>
        /// Returns true if pending updates are made.
        /// </summary>
        public bool IsPending
        {
            get
            {
                return this.pending;
            }
        }

        /// <summary>
        /// Setting this to true also registers the object as pending; setting it to false does not
        /// clear the pending state.
        /// </summary>
        protected bool WillDelete
        {
            get
            {
                return this._willDelete;
            }
            set
            {
                if (value)
                {
                    this.SetPending();
                }

                this._willDelete = value;
            }
        }

        public Session Session
        {
            // The cast requires the stored session to be the concrete Session type; any other
            // ISession implementation throws here.
            get { return (Session)Interface.Session; }
            set { Interface.Session = value; }
        }

        /// <summary>
        /// Gets or sets the session used to communicate with the remote data store.
        /// </summary>
        ISession IObnevioObject.Session
        {
            get { return this.mySession; }
            set
            {
                // Assigning the same session again does nothing, so a pending object is not
                // registered twice.
                if (value == this.mySession)
                    return;
                if (null != this.mySession)
                {
                    // A pending object moves its registration from the old session to the new one,
                    // so exactly one session tracks it.
                    if (this.pending)
                    {
                        SessionHelper.RemovePendingObject(this.mySession, this);
                    }
                }

                this.mySession = value;

                if (null != value)
                {
                    if (this.pending)
                    {
                        SessionHelper.AddPendingObject(this.mySession, this);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of a <c>ObnevioObject</c>.
        /// </summary>
        protected internal ObnevioObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of a <c>ObnevioObject</c> with a <c>Session</c>.
        /// </summary>
        /// <param name="session">
        /// Sets the session of this <c>ObnevioObject</c>.
        /// </param>
        protected internal ObnevioObject(ISession session)
        {
            // The cast requires a concrete Session; the setter also registers the object if it is
            // already pending.
            this.Session = (Session)session;
        }

        /// <summary>
        /// Initializes a new instance of a <c>ObnevioObject</c> with a <c>Session</c>.
        /// </summary>
        /// <param name="session">
        /// Sets the session of this <c>ObnevioObject</c>.
        /// </param>
        protected internal ObnevioObject(Session session)
        {
            this.Session = session;
        }

        /// <summary>
        /// Deserializes and initializes a new instance of a <c>ObnevioObject</c>.
        /// </summary>
        /// <param name="info">The <c>SerializationInfo</c>.</param>
        /// <param name="context">The <c>StreamingContext</c>.</param>
        protected ObnevioObject(SerializationInfo info, StreamingContext context)
        {
            // Restores the fields directly without going through the Session setter, so the
            // pending object is not registered again with the session.
            this.mySession = (Session)info.GetValue(Constants.INFO_SESSION, typeof(Session));
            this.pending = (bool)info.GetValue(Constants.INFO_PENDING, typeof(bool));
            this._willDelete = (bool)info.GetValue(Constants.INFO_WILL_DELETE, typeof(bool));
        }

        /// <summary>
        /// Serializes this <c>ObnevioObject</c>.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityCritical]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(Constants.INFO_SESSION, this.mySession);
            info.AddValue(Constants.INFO_PENDING, this.pending);
            info.AddValue(Constants.INFO_WILL_DELETE, this._willDelete);
        }

        /// <summary>
        /// Marks the object as new so that it will be committed on the next call to
        /// <c>Save</c>.
        /// </summary>
        protected void SetPending()
        {
            // Idempotent: only the first call registers the object with the session.
            if (false == pending)
            {
                // With no session yet, the object is only flagged; the Session setter registers it
                // when a session is assigned.
                if (null != this.Session)
                {
                    SessionHelper.AddPendingObject(this.Session, this);
                }
                this.pending = true;
            }
        }

        /// <summary>
        /// Clears the pending state of this object.
        /// </summary>
        protected void ClearPending()
        {
            // Removes the registration only if one was made, matching SetPending.
            if (true == pending)
            {
                if (null != this.Session)
                {
                    SessionHelper.RemovePendingObject(this.Session, this);
                }
                this.pending = false;
            }
        }
    }
}
