/*
 * Abstract base for module operations bound to one RunningTask. InitializeTaskModuleOperation must
 * be called first to bind the task. Setting ModuleLicense rebuilds a set of normalized LFS server
 * serials. Opening an LFS session first checks the target server's serial against that set, then
 * logs in, and any failure is logged as a terminating task error. LogError records errors on the
 * task config and the log writer, and it refuses to run before initialization.
 */
using Obnevio.DistributedComputingCluster.Modules.RepositoryAccessDTO;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.ModuleHost;
using Obnevio.RepositoryAccess;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Obnevio.DistributedComputingCluster.Common.Modules
{
    /// <summary>
    /// Base class for module functionality.  Provides helper functions and
    /// interface definition.  The functions that require resources from the
    /// DCC module system will call AssertThatMembersWereInitialized() first to
    /// check that all required resources have been initialized.  That method
    /// will fail if these resources are not present or valid.
    /// </summary>
    public abstract class ModuleTaskOperation
    {
        /// <summary>
        /// Set only by InitializeTaskModuleOperation. Among these methods, only LogError checks it,
        /// via AssertThatMembersWereInitialized.
        /// </summary>
        private Boolean initialized = false;
        protected ClassLogWriter2 logWriter;
        protected RunningTask task;
        /// <summary>
        /// Holds the license's serials after trimming and lowercasing, so " ABC-1 " and "abc-1"
        /// count as one entry.
        /// </summary>
        private ISet<string> santizedAllowedLfsSerials = new HashSet<string>();
        private Obnevio.DistributedProcessing.Common.Modules.ModuleLicense moduleLicense;

        /// <summary>
        /// The setter reads value.LfsSerials, so the license must not be null. A null serial list
        /// is treated as empty, and the set is cleared and rebuilt on every assignment.
        /// </summary>
        protected Obnevio.DistributedProcessing.Common.Modules.ModuleLicense ModuleLicense
        {
            get
            {
                return moduleLicense;
            }
            set
            {
                moduleLicense = value;
                this.santizedAllowedLfsSerials.Clear();
                foreach( var serial in ( moduleLicense.LfsSerials ?? new List<string>() ) )
                {
                    this.santizedAllowedLfsSerials.Add( SanitizeServerSerial( serial ) );
                }
            }
        }

        public ModuleTaskOperation()
        {
            // Uses the runtime type, so log entries carry the concrete subclass's name.
            logWriter = new ClassLogWriter2( this.GetType() );
        }

        public virtual Boolean ShouldBeSkipped
        {
            get { return false; }
        }

        public virtual Boolean IsCurrentlyMakingProgress
        {
            get { return true; }
        }

        /// <summary>
        /// All task module operations need to know about the task they
        /// will operate on.  Call this method before calling any other
        /// methods.  Resources that are mean to be initialized after instantiation
        /// are accessed in methods that call AssertThatMembersWereInitialized().
        /// </summary>
        /// <param name="task"></param>
        public void InitializeTaskModuleOperation( RunningTask task )
        {
            // The task is stored as given, with no null check.
            this.task = task;
            this.initialized = true;
        }

        /// <summary>
        /// Should be returning the custom task type
        /// that this operation modifies.  This method 
        /// should have a concrete implementation for each
        /// module executor.
        /// </summary>
        public abstract TaskType TaskType { get;  }

        #region protected methods
        /// <summary>
        /// This method will fail if the task has not been initialized.
        /// </summary>
        protected void LogError( Exception ex = null, string contextMessage = null, Boolean isTerminatingError = false, [CallerMemberName]string callingMethod = "" )
        {
            // This check sits outside the try, so an uninitialized call throws
            // InvalidOperationException to the caller, while later failures are swallowed.
            AssertThatMembersWereInitialized();

            try
            {
                var taskError = new TaskError( contextMessage ?? ( ex != null ? ex.Message : String.Empty ), task.Id, task.TaskType, ex );
                if( isTerminatingError )
                {
                    task.Config.TerminatingTaskErrors.Add( taskError );
                }
                else
                {
                    task.Config.NonTerminatingTaskErrors.Add( taskError );
                }
                logWriter.WriteTaskException( callingMethod, ex, contextMessage, task.Id, task.TaskType, 0, null, EventLevel.Error );
            }
            catch( Exception )
            { }
        }

        /// <summary>
        /// This method will fail if the task has not been initialized.
        /// </summary>
        protected void LogDebug( string message, [CallerMemberName]string callingMethod = "" )
        {
            // No initialization check is made here: a null task throws NullReferenceException.
            logWriter.WriteTaskEvent( callingMethod, EventOutcome.Success, message, EventLevel.Debug, task.Id, task.TaskType, 0, null );
        }

        /// <summary>
        /// Returns false with a null session on any failure, including a license rejection, after
        /// logging it as terminating. LogError needs initialization, so an uninitialized operation
        /// throws InvalidOperationException out of the catch.
        /// </summary>
        protected Boolean TryCreateLfsSession( DccLfsConnectionArgs connectionArgs, out Session session )
        {
            session = null;
            try
            {
                session = CreateLfsSession( connectionArgs );
                return true;
            }
            catch( Exception ex )
            {
                var contextMessage = String.Format( "Creating a Obnevio session failed.  Server: {0}; Repository: {1}",
                    connectionArgs.ServerHostName, connectionArgs.RepositoryName );
                LogError( ex, contextMessage, isTerminatingError: true );
            }
            return false;
        }

        /// <summary>
        /// A null session is ignored, and a failure to close is logged as non-terminating.
        /// </summary>
        protected void CloseLfsSession( Session session )
        {
            if( session == null )
            {
                return;
            }

            try
            {
                session.Close();
            }
            catch( Exception ex )
            {
                LogError( ex );
            }
        }

        private string SanitizeServerSerial( string serial )
        {
            // A null serial becomes an empty string.
            return serial?.Trim().ToLowerInvariant() ?? string.Empty;
        }

        private Session CreateLfsSession( DccLfsConnectionArgs connectionArgs )
        {
            int port = connectionArgs.Port > 0 ? connectionArgs.Port : 80;
            int securePort = connectionArgs.SecurePort > 0 ? connectionArgs.SecurePort : 443;
            // The license check runs before any session exists and uses the port that will
            // actually be used: with UseSecureConnection set and SecurePort 0, it checks port 443.
            AssertThatServerSerialIsInLicense( connectionArgs.ServerHostName, connectionArgs.UseSecureConnection ? securePort : port, connectionArgs.UseSecureConnection );
            var session = new Session();
            session.ApplicationName = "$APP_ID_PLACEHOLDER$Obnevio Distributed Computing Cluster";
            var repoReg = new RepositoryRegistration( connectionArgs.ServerHostName, connectionArgs.RepositoryName, port, securePort );
            if( connectionArgs.UseSecureConnection )
            {
                session.IsSecure = true;
            }
            session.LogIn( connectionArgs.DelegatedAccessTokenUserName, connectionArgs.DelegatedAccessTokenPassword, repoReg );
            return session;
        }

        /// <summary>
        /// Needs ModuleLicense to be set. The server is accepted when serial limiting is off, when
        /// its serial is blank or "serial", or when the serial is in the normalized set. Otherwise
        /// it throws DpsException with a descriptive message.
        /// </summary>
        private void AssertThatServerSerialIsInLicense( string serverHostName, Int32 port, Boolean isSecurePort )
        {
            if( !ModuleLicense.ShouldLimitLfsConnectionsBySerials )
            {
                return;
            }

            var serverSerial = GetServerSerial( serverHostName, port, isSecurePort );
            if( string.IsNullOrWhiteSpace( serverSerial ) ||
                serverSerial == "serial" || // DCC's implementation of this can return "serial" for older versions of LFS
                this.santizedAllowedLfsSerials.Contains( serverSerial ) )
            {
                return;
            }

            var stringBuilder = new StringBuilder( "The license that this cluster is using does not permit connections to the Obnevio Server." );
            // When the license lists no serials, the message says so instead of listing the
            // requested server and its serial.
            if( this.santizedAllowedLfsSerials.Count == 0 )
            {
                stringBuilder.Append( "The license does not contain any Obnevio Server serial numbers." );
            }
            else
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat( "Requested Obnevio Server: \"{0}\"", serverHostName );
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat( "Obnevio Server's serial number: \"{0}\"", serverSerial );
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat( "Allowed serial numbers defined in DCC's license:" );
                stringBuilder.AppendLine();
                foreach( var serial in this.santizedAllowedLfsSerials )
                {
                    stringBuilder.AppendFormat( "- \"{0}\"", serial );
                }
            }

            throw new DpsException( stringBuilder.ToString() );
        }

        /// <summary>
        /// Fetches serverinfo XML over http or https from host:port and returns the normalized
        /// serial attribute of the first "server" element in the given namespace. The result is ""
        /// when there is no such element. Any exception switches to the repository Server lookup,
        /// whose own failures propagate to the caller.
        /// </summary>
        protected virtual string GetServerSerial( string serverHostName, Int32 port, Boolean isSecure )
        {
            try
            {
                var request = System.Net.WebRequest.Create( $"http{( isSecure ? "s" : "" )}://{serverHostName}:{port}/lf/+LF/serverinfo" );
                // Asks for no client or server authentication on this request.
                request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.None;
                using( var response = request.GetResponse() )
                {
                    var responseStream = response.GetResponseStream();
                    var xmlReader = System.Xml.XmlReader.Create( responseStream );
                    if( xmlReader.ReadToFollowing( "server", "http://obnevio.com/namespaces/cr/" ) )
                    {
                        return SanitizeServerSerial( xmlReader.GetAttribute( "serial" ) );
                    }

                    return "";
                }
            }
            catch
            {
                // The same port is given as both plain and secure port, and IsConnectionSecure
                // decides which one applies.
                var server = new RepositoryAccess.Server( serverHostName, port, port ) { IsConnectionSecure = isSecure };
                server.Refresh();
                return SanitizeServerSerial( server.Serial );
            }
        }

        private void AssertThatMembersWereInitialized()
        {
            if( initialized )
            {
                return;
            }

            throw new InvalidOperationException( "This operation is using state that has not been initialized.  Call InitializeTaskModuleOperation() first." );
        }
        #endregion

        public override string ToString()
        {
            return new DebugSerializer().Serialize( this );
        }

        /// <summary>
        /// Compares the bound task's type with the subclass's TaskType and throws ArgumentException
        /// on mismatch. A task must already be bound.
        /// </summary>
        protected void AssertTaskIsOfTheCorrectType()
        {
            if( !task.TaskType.Equals( TaskType ) )
            {
                throw new ArgumentException( String.Format( "Cannot operate on given task.  Given task is of type, {0}, while this operation can only run on tasks of type, {1}.",
                    task.TaskType, TaskType ) );
            }
        }
    }
}
