using Obnevio.RepositoryAccess.Properties; // access resources
using System;
using System.Data;                     // for DataRow
using System.Runtime.Serialization;    // for deserialization
#if NETFRAMEWORK
using System.Security.Permissions;     // for security tag
#endif
using System.Security;               // for security tag
using System.IO;                       // for MemoryStream
using System.Collections;              // access internal class
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Base class for all Obnevio objects that have security. Deriving from this class
    /// is how new types of objects are declared to have security settings.
    /// </summary>
    public abstract class SecureObnevioObject : ObnevioObject, ISerializable
    {
        #region Members

        /// <summary>
        /// Storage for the Security object of this Repository Access object. 
        /// </summary>
        [NonSerialized]
        internal ObnevioObjectSecurity security;

        /// <summary>
        /// Switch indicating whether the security object has changed since it was initialized.
        /// </summary>
        [NonSerialized]
        internal bool securityChanged;

        /// <summary>
        /// Variable indicating whether the security object needs to be updated from the server.
        /// </summary>
        [NonSerialized]
        internal bool updateSecurity = true;

        /// <summary>
        /// Variable indicating whether the effective rights need to be updated from the server.
        /// </summary>
        [NonSerialized]
        internal bool updateEffectiveRights = true;

        #endregion

        #region Constructors and Deserialization

        /// <summary>
        /// This constructor is used by derived classes when not connected
        /// </summary>
        protected internal SecureObnevioObject()
        {
            this.security = this.CreateNewSecurity();
        }

        /// <summary>
        /// This constructor is used by derived classes when connected
        /// </summary>
        /// <param name="session"></param>
        protected internal SecureObnevioObject( ISession session )
            : base( session )
        {
            this.security = this.CreateNewSecurity();
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityCritical]
        protected SecureObnevioObject( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
            this.security = (ObnevioObjectSecurity)info.GetValue( "ObnevioObjectSecurity", typeof( ObnevioObjectSecurity ) );
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Serialize the repository object so it could be saved
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityCritical]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
            info.AddValue( "ObnevioObjectSecurity", this.security );
        }

        #endregion

        #region Virtual and Abstract Methods

        /// <summary>
        /// Create a new empty Security object. Defined in each derived class.
        /// </summary>
        /// <returns></returns>
        internal abstract ObnevioObjectSecurity CreateNewSecurity();

        /// <summary>
        /// Get appropriate URL for object's security
        /// </summary>
        /// <returns>an HttpUrl for this object's security settings if connected.
        /// Null if new or disconnected</returns>
        internal abstract HttpUrl GetSecurityUri();

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Returns whether this SecureObnevioObject has been modified.
        /// <list type="bullet">
        /// <item>Virtual members of derived classes should also check IsModified before re-requesting data from the server.</item>
        /// <item>In particular, the Security property getter should not access the REST server if this returns true.</item>
        /// </list>
        /// </summary>
        public override bool IsModified
        {
            get
            {
                return this.securityChanged;
            }
        }

        #endregion

        #region Internal Methods and Properties

        /// <summary>
        /// Get effective mask for object (client/user)
        /// Throws an exception if not connected or new
        /// </summary>
        /// <returns>effective mask</returns>
        internal int GetEffectiveMask()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException( Resources.EIC_NOT_IDENTIFIED );
            }

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (this.updateEffectiveRights)
            {
                ObnevioObjectSecurity.GetSecurityFromServer(
                    this.security,
                    this.GetSecurityUri(),
                    LFRightsSections.CurrentUserRights,
                    this.Session );
                this.updateEffectiveRights = false;
            }

            return (int)this.security.EffectiveRightsMask;
        }

        /// <summary>
        /// Get effective rights for display in ACL column for given user
        /// Pass in an AccountReference that represents the account (user or group)
        /// to show the acl display. Actually, the acl display column both consults the ACL
        /// and also includes folder privilege propagation. This is done on the server.
        /// </summary>
        /// <param name="lfAcct">target user/group</param>
        /// <returns>mask of rights</returns>
        internal int GetAclDisplayMask( AccountReference lfAcct )
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException( Resources.EIC_NOT_IDENTIFIED );
            }

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (lfAcct == null)
            {
                throw new ArgumentNullException( "lfAcct" );
            }

            return ObnevioObjectSecurity.GetOtherTrusteeRights(
                this.security,
                this.GetSecurityUri(),
                lfAcct,
                true,
                this.Session );
        }

		internal int GetAclDisplayMask(MileVia.Security.Principal.LFIdentityReference ident)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();

			if( this.IsNew )
			{
				throw new InvalidOperationException( Resources.EIC_NOT_IDENTIFIED );
			}

			if( !this.IsConnected )
			{
				throw new NoConnectionException();
			}

            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            var sid = (MileVia.Security.Principal.LFSecurityIdentifier)ident.Translate(typeof(MileVia.Security.Principal.LFSecurityIdentifier));
            return this.GetAclDisplayMask(new AccountReference(sid, this.Session));
		}

		internal int GetEffectiveMask(MileVia.Security.Principal.LFIdentityReference ident)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();

			if (this.IsNew)
			{
				throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
			}

			if (!this.IsConnected)
			{
				throw new NoConnectionException();
			}

			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}

			var sid = (MileVia.Security.Principal.LFSecurityIdentifier)ident.Translate(typeof(MileVia.Security.Principal.LFSecurityIdentifier));
			return this.GetEffectiveMask(new AccountReference(sid, this.Session));
		}

        /// <summary>
        /// Get effective rights for user (used by Search). Complicated way to get
        /// effective rights. The server computes effective mask for any user.
        /// </summary>
        /// <param name="lfAcct">target user/group</param>
        /// <returns>mask of rights</returns>
        internal int GetEffectiveMask( AccountReference lfAcct )
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException( Resources.EIC_NOT_IDENTIFIED );
            }

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (lfAcct == null)
            {
                throw new ArgumentNullException( "lfAcct" );
            }

            return ObnevioObjectSecurity.GetOtherTrusteeRights(
                this.security,
                this.GetSecurityUri(),
                lfAcct,
                false,
                this.Session );
        }

        /// <summary>
        /// Get my security settings copy. I don't want callers to modify the contents
        /// of the wrapper without changing the wrapper properties.
        /// This forces GetSecurity to be used to preserve encapsulation.
        /// <list type="bullet">
        /// <item>Connected: gets common rights, does not get effective rights</item>
        /// <item>New: leaves security unset except for propagation</item>
        /// <item>Unconnected: gives default</item>
        /// </list>
        /// </summary>
        /// <returns>ObnevioObjectSecurity</returns>
        internal ObnevioObjectSecurity GetSecurity()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsNew || !this.IsConnected)
            {
                return this.security;
            }

            if (this.updateSecurity)
            {
                this.security = this.CreateNewSecurity();

                ObnevioObjectSecurity.GetSecurityFromServer(
                    this.security,
                    this.GetSecurityUri(),
                    LFRightsSections.Common,
                    this.Session );

                this.updateSecurity = this.updateEffectiveRights = false;
            }

            return this.security;
        }

        /// <summary>
        /// Set object security
        /// </summary>
        /// <param name="newSecurity">Not Null</param>
        internal void SetSecurity(ObnevioObjectSecurity newSecurity)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (newSecurity == null)
            {
                throw new ArgumentNullException( "newSecurity" );
            }

            this.security = newSecurity;
            this.updateSecurity = false;
            this.updateEffectiveRights = true;
            this.securityChanged = true;
        }

        /// <summary>
        /// Discards current values and forces values in this repository access object to be refreshed from the obnevio server.
        /// </summary>
        /// <param name="keepChanges">if <c>true</c> do not discard unsaved changes. Otherwise discard unsaved changes</param>
        public override void Refresh( bool keepChanges )
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            this.updateEffectiveRights = true;

            // Check if changes should be discarded
            if (!keepChanges)
            {
                this.securityChanged = false;
            }

            // Update values on the next GetSecurity if there are no changes to keep
            this.updateSecurity = !this.securityChanged;
        }

        /// <summary>
        /// Save changes to object security settings on the Obnevio Server
        /// if security has changed.
        /// </summary>
        public override void Save()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.securityChanged)
            {
                ObnevioObjectSecurity.SaveSecurityToServer(
                    this.security,
                    this.GetSecurityUri(),
                    this.GetToken(),
                    this.Session );

                this.updateSecurity = this.updateEffectiveRights = true;
                this.securityChanged = false;
            }
        }

        /// <summary>
        /// Override this method in derived classes to add impersonation token to the Save.
        /// </summary>
        /// <returns></returns>
        internal virtual string GetToken()
        {
            return null;
        }

        #endregion
    }
}
