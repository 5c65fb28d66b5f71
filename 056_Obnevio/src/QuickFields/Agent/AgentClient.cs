/*
 * Client-side proxy for the agent service that forwards each IAgentService call to a channel made
 * by its base class, reconnecting first when needed. Most calls run EnsureReady, which rebuilds
 * the channel and calls Connect whenever the channel is missing or the client or channel is
 * faulted, closing or closed. Connect caches the ConnectResult and session id, which
 * SuggestItemName, ReleaseItemName and Disconnect later reuse. Failures go to
 * HandleCommunicationException, which aborts the client and, while HandleErrors is true, throws a
 * translated exception; otherwise the caller's bare rethrow passes the original on. Dispose ends
 * the session and closes or aborts the client and channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Microsoft.ManagementConsole;
using Obnevio.QuickFields.Agent.Console;
using Obnevio.QuickFields.Agent.Server;

namespace Obnevio.QuickFields.Agent
{
	using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
	/// <summary>
	/// Implements IAgentService itself, so holders of the client call the same operations as on the
	/// raw channel, with reconnection and error translation added around each one.
	/// </summary>
	internal class AgentClient : CustomClientChannel<IAgentService>, IAgentClient, IAgentService, IDisposable
	{
		/// <summary>
		/// Channel every forwarded call uses; replaced by EnsureReady or Connect and set to null by
		/// Dispose.
		/// </summary>
		private IAgentService channel = null;
		/// <summary>
		/// Session id from the latest Connect reply; sent back as originalSessionId on the next
		/// Connect when RestoreSessionId is true.
		/// </summary>
		private string sessionId = null;
		private string serverName = null;
		private static ConnectResult reconnectWithNoSecurity = new ConnectResult();
		/// <summary>
		/// Reply of the latest server Connect: returned as is while client and channel stay open,
		/// and the source of the reservation id and of the default Disconnect argument.
		/// </summary>
		private ConnectResult connectResult = null;
		/// <summary>
		/// Default options built on the first Connect called without options, holding the snap-in's
		/// culture name; session restore also writes originalSessionId into this same object.
		/// </summary>
		private ConnectOptions connectOptions = null;
		/// <summary>
		/// True makes HandleCommunicationException throw a translated exception; false makes it
		/// only abort, so the caller's bare throw rethrows the original.
		/// </summary>
		private bool handleErrors = true;
		private bool restoreSessionId = false;
		private bool startupResultReported = false;
		private SnapIn snapin = null;

		public AgentClient(string managerClient, string configFile, string serverName, SnapIn snapin, bool secured)
			: base(managerClient, configFile, secured)
		{
			this.snapin = snapin;
			this.serverName = serverName;
			// Connects during construction; connectOptions is still null, so Connect builds the
			// defaults, and its cast requires snapin to be an AgentSnapIn.
			this.EnsureReady();
		}
		public SnapIn SnapIn { get { return this.snapin; } }
		public bool HandleErrors { get { return handleErrors; } set { handleErrors = value; } }
		public bool RestoreSessionId { get { return restoreSessionId; } set { restoreSessionId = value; } }
		public ConnectResult ConnectResult { get { return connectResult; } set { connectResult = value; } }
		public bool StartupFaultReported { get { return startupResultReported; } set { startupResultReported = value; } }

		/// <summary>
		/// The type checks run from most to least specific: EndpointNotFoundException derives from
		/// CommunicationException, and FaultException&lt;ServiceFault&gt; from FaultException,
		/// itself a CommunicationException, so moving a broader check up would hide the narrower
		/// ones.
		/// </summary>
		public void HandleCommunicationException(Exception error)
		{
			if (handleErrors)
			{
				bool reset = false;
				if (error is EndpointNotFoundException)
				{
					EndpointNotFoundException e404 = (EndpointNotFoundException)error;
					// An unreachable endpoint becomes error 204, built by ER with the server name
					// passed along.
					error = ER.NewException(204, e404, serverName);
				}
				else if (error is FaultException<ServiceFault>)
				{
					FaultException<ServiceFault> faultException = ((FaultException<ServiceFault>)error);

					ServiceFault fault = ((FaultException<ServiceFault>)error).Detail;
					// The stack reverses the innerError chain so the innermost fault is wrapped
					// first and the outermost fault ends up outermost. Example: fault A with inner
					// fault B gives Exception(A) wrapping Exception(B) wrapping the original
					// FaultException.
					Stack<ServiceFault> stack = new Stack<ServiceFault>();
					for (; fault != null; fault = fault.innerError)
					{
						stack.Push(fault);
					}

					// The original FaultException stays at the bottom of the new chain; when
					// Detail is null the stack is empty and the fault is rethrown unchanged.
					Exception failureReason = faultException;
					while (stack.Count > 0)
					{
						ServiceFault innerFault = stack.Pop();
						// assert: we have at least one iteration from a non-null fault
						if ((int)innerFault.faultCode == 0)
						{
							// it's a message
							failureReason = new Exception(innerFault.error, failureReason);
							// The server's trace is kept in Data under "trace" on each rebuilt
							// level.
							failureReason.Data["trace"] = innerFault.trace;
						}
						else
						{
							// A nonzero fault code yields text formatted from the code, and ER
							// records the code and its description on the new exception.
							failureReason = new Exception(ER.FormatErrorMessage(innerFault.faultCode), failureReason);
							failureReason.Data["trace"] = innerFault.trace;
							ER.SetExceptionData(failureReason, ER.ErrorType.Generic, (int)innerFault.faultCode);
							ER.SetExceptionDescription(failureReason, (int)innerFault.faultCode);
						}
					}
					if (failureReason != null)
					{
						error = failureReason;
					}
				}
				else if (error is FaultException)
				{
					FaultException fe = ((FaultException)error);
					error = new Exception(Errors.ServerError, fe);
				}
				else if (error is CommunicationException)
				{
					CommunicationException ce = (CommunicationException)error;
					// Connection-level failures become a generic server error wrapping the
					// original.
					error = new Exception(Errors.ServerError, ce);

					SocketException se = ce.InnerException as SocketException;
					// Walks down InnerException until a SocketException turns up or the chain
					// ends; the body is empty because the update clause does all the work.
					for (Exception inner = ce.InnerException; se == null && inner != null; se = inner.InnerException as SocketException, inner = inner.InnerException)
					{
					}

					if (se != null)
					{
						SocketError socketError = se.SocketErrorCode;
						if (socketError == SocketError.ConnectionAborted ||
							socketError == SocketError.ConnectionReset)
						{
							// An aborted or reset connection gets description 302 on the wrapped
							// error; other socket errors keep only the generic message.
							ER.SetExceptionDescription(error, 302);
						}
					}
				}
				else if (error is System.TimeoutException)
				{
					System.TimeoutException e = ((System.TimeoutException)error);
					error = new Exception(Errors.ServerError, e);
				}
				else
				{
					error = new Exception(Errors.ServerError, error);
				}
				// Aborting before the throw takes the client out of the Opened state, so the next
				// EnsureReady rebuilds the channel and reconnects.
				this.Abort();

				// reset is never set true in this method, so Retry is always false here.
				error.Data["Retry"] = reset;
				throw error;
			}
			else
			{
				// With error handling off the method returns after aborting, and the caller's bare
				// throw rethrows the untranslated exception.
				this.Abort();
			}
		}

		/// <summary>
		/// On a healthy connection nothing happens, so running this before every operation costs no
		/// round trip; any missing, faulted, closing or closed client or channel leads to a new
		/// channel and a Connect with the stored options.
		/// </summary>
		public void EnsureReady()
		{
			ICommunicationObject ic = channel as ICommunicationObject;
			if (ic == null ||
				this.State == CommunicationState.Faulted ||
				ic.State == CommunicationState.Faulted ||
				this.State == CommunicationState.Closed ||
				ic.State == CommunicationState.Closed ||
				this.State == CommunicationState.Closing ||
				ic.State == CommunicationState.Closing)
			{
				channel = this.CreateChannel();
				connectResult = this.Connect(connectOptions);
			}
		}

		public Stream RetrieveLog(OutputLogReference logReference, OutputLogPart part)
		{
			try
			{
				// Pattern shared by the forwarding methods: make the channel usable, call through,
				// and on failure let HandleCommunicationException translate and throw; the bare
				// throw below runs only when error handling is off.
				this.EnsureReady();
				return channel.RetrieveLog(logReference, part);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public string BeginImportReferenceTransaction()
		{
			try
			{
				this.EnsureReady();
				return channel.BeginImportReferenceTransaction();
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public SessionReferenceTransactionStatus CompleteImportReferenceTransaction(string transactionId)
		{
			try
			{
				this.EnsureReady();
				return channel.CompleteImportReferenceTransaction(transactionId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public SessionReferenceTransactionStatus GetImportReferenceTransactionStatus(string transactionId)
		{
			try
			{
				this.EnsureReady();
				return channel.GetImportReferenceTransactionStatus(transactionId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public string RequestImportTransactionRSAKey(string transactionId)
		{
			try
			{
				this.EnsureReady();
				return channel.RequestImportTransactionRSAKey(transactionId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public bool SetImportTransactionPassword(string transactionId, string passwordCipher)
		{
			try
			{
				this.EnsureReady();
				return channel.SetImportTransactionPassword(transactionId, passwordCipher);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public SessionReferenceTransactionStatus ChangeImportTransactionReferenceName(string transactionId, string newReferenceName)
		{
			try
			{
				this.EnsureReady();
				return channel.ChangeImportTransactionReferenceName(transactionId, newReferenceName);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public SessionReferenceTransactionStatus ChangeUNCPath(string transactionId, string uncPath)
		{
			try
			{
				this.EnsureReady();
				return channel.ChangeUNCPath(transactionId, uncPath);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public SessionReference RequestImportTransactionItem(string transactionId)
		{
			try
			{
				this.EnsureReady();
				return channel.RequestImportTransactionItem(transactionId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		/// <summary>
		/// Returns the cached connect result when the channel is already open.
		/// Otherwise sets the channel if it is null or faulted and calls Connect on it with the input options,
		/// falling back to the stored connect options if options is null.
		/// Update the sessionId whenever Connect is called.
		/// </summary>
		public ConnectResult Connect(ConnectOptions options)
		{
			try
			{
				// Returns the cached result without a round trip while the client is open. A new
				// ConnectResult is fetched only after the client or the channel has left the Opened state.
				if (this.channel != null && this.State == CommunicationState.Opened &&
					((ICommunicationObject)this.channel).State == CommunicationState.Opened && this.connectResult != null)
				{
					return this.connectResult;
				}
				// Only a missing or faulted channel is replaced here; unlike EnsureReady, this
				// check does not look at the Closed or Closing states.
				if (channel == null ||
					this.State == CommunicationState.Faulted ||
					((ICommunicationObject)(channel)).State == CommunicationState.Faulted)
				{
					channel = this.CreateChannel();
				}

				if (options == null)
				{
					if (connectOptions == null)
					{
						connectOptions = new ConnectOptions();
						connectOptions.cultureInfo = ((AgentSnapIn)this.snapin).CurrentCulture.Name;
					}
					// Passing no options reuses the one stored object, so anything written into
					// it, such as originalSessionId below, persists into later connects.
					options = this.connectOptions;
				}

				if (this.RestoreSessionId && !string.IsNullOrEmpty(this.sessionId))
				{
					if (options == null)
					{
						options = new ConnectOptions();
					}
					options.originalSessionId = this.sessionId;
				}

				this.connectResult = channel.Connect(options);
				// Kept so a later Connect with RestoreSessionId set can ask for this same session
				// again.
				this.sessionId = this.connectResult.sessionid;
				return this.connectResult;
			}
			catch (ProtocolException)
			{
				// Protocol errors bypass the handler, so they are neither translated nor followed
				// by an abort.
				throw;
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public GenericTransfer BeginTransferringItems(ItemTransferCategory itemCategory)
		{
			// Unfiltered transfer: both filters are passed as null.
			return this.BeginTransferringItems(itemCategory, null, null);
		}

		public GenericTransfer BeginTransferringItems(ItemTransferCategory itemCategory, string filter1, object filter2)
		{
			try
			{
				this.EnsureReady();
				return channel.BeginTransferringItems(itemCategory, filter1, filter2);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public GenericTransfer ContinueTransferringItems(string transferId, int index)
		{
			try
			{
				this.EnsureReady();
				return channel.ContinueTransferringItems(transferId, index);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void FinishTransferringItems(string transferId)
		{
			try
			{
				this.EnsureReady();
				channel.FinishTransferringItems(transferId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public bool DeleteItems(ItemTransferCategory itemCategory, GenericTransfer transfer)
		{
			try
			{
				this.EnsureReady();
				return channel.DeleteItems(itemCategory, transfer);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public bool DeleteAllItems(ItemTransferCategory itemCategory)
		{
			try
			{
				this.EnsureReady();
				return channel.DeleteAllItems(itemCategory);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public Schedule GetSchedule(string scheduleName)
		{
			try
			{
				this.EnsureReady();
				return channel.GetSchedule(scheduleName);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public Results GetInstanceResults(InstanceDetails instance)
		{
			try
			{
				this.EnsureReady();
				return channel.GetInstanceResults(instance);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public InstanceDetails GetInstanceDetails(string scheduleName, string instanceId)
		{
			try
			{
				this.EnsureReady();
				return channel.GetInstanceDetails(scheduleName, instanceId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public SessionReference GetSessionReference(string sessionReferenceName)
		{
			try
			{
				this.EnsureReady();
				return channel.GetSessionReference(sessionReferenceName);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public CurrentScheduleSnapshot AddSchedule(Schedule schedule)
		{
			try
			{
				this.EnsureReady();
				return channel.AddSchedule(schedule);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void EditSchedule(Schedule schedule)
		{
			try
			{
				this.EnsureReady();
				channel.EditSchedule(schedule);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public SessionReferenceTransactionStatus EditSessionReference(string sessionReferenceName, string property, string value)
		{
			try
			{
				this.EnsureReady();
				return channel.EditSessionReference(sessionReferenceName, property, value);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void SetSettings(Settings settings)
		{
			try
			{
				this.EnsureReady();
				channel.SetSettings(settings);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public string SuggestItemName(ItemTransferCategory itemCategory, string name, TimeSpan reserveTime)
		{
			try
			{
				this.EnsureReady();
				// resId starts null, so the reservation id from the last Connect is always used,
				// or null if no Connect has returned a result.
				string resId = null;
				if (resId == null && connectResult != null)
				{
					resId = connectResult.reservationId;
				}
				return channel.SuggestItemName(resId, itemCategory, name, reserveTime);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public string SuggestItemName(string reservationId, ItemTransferCategory itemCategory, string name, TimeSpan reserveTime)
		{
			try
			{
				this.EnsureReady();
				// A caller-supplied reservation id wins; only null falls back to the cached one.
				// Example: passing null after a Connect that returned reservation R sends R.
				if (reservationId == null && connectResult != null)
				{
					reservationId = connectResult.reservationId;
				}
				return channel.SuggestItemName(reservationId, itemCategory, name, reserveTime);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void ReleaseItemName(ItemTransferCategory itemCategory, string name)
		{
			try
			{
				this.EnsureReady();
				// As in SuggestItemName, the cached reservation id is always the one sent.
				string resId = null;
				if (resId == null && connectResult != null)
				{
					resId = connectResult.reservationId;
				}
				channel.ReleaseItemName(resId, itemCategory, name);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void ReleaseItemName(string reservationId, ItemTransferCategory itemCategory, string name)
		{
			try
			{
				this.EnsureReady();
				// A null reservation id falls back to the one from the last Connect.
				if (reservationId == null && connectResult != null)
				{
					reservationId = connectResult.reservationId;
				}
				channel.ReleaseItemName(reservationId, itemCategory, name);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public AgentItemBrowseInfo OpenBrowseStream(string path)
		{
			try
			{
				this.EnsureReady();
				return channel.OpenBrowseStream(path);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public CurrentScheduleSnapshot PerformScheduleAction(string schedule, CurrentScheduleAction action)
		{
			try
			{
				this.EnsureReady();
				return channel.PerformScheduleAction(schedule, action);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}
		/// <summary>
		/// Ends the session described by the cached ConnectResult; unlike most calls it skips
		/// EnsureReady and uses the channel as it stands.
		/// </summary>
		public void Disconnect()
		{
			try
			{
				channel.Disconnect(connectResult);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		/// <summary>
		/// Lets the caller end a session from a ConnectResult other than the cached one.
		/// </summary>
		public void Disconnect(ConnectResult result)
		{
			try
			{
				channel.Disconnect(result);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		/// <summary>
		/// Chooses the shutdown path by channel state: an open channel ends the server session
		/// before closing, a faulted one is aborted because Close throws on a faulted communication
		/// object, and any other state is closed directly.
		/// </summary>
		public void Dispose()
		{
			try
			{
				ICommunicationObject ic = channel as ICommunicationObject;
				if (ic != null)
				{
					if (ic.State == CommunicationState.Opened)
					{
						this.Disconnect();
						this.Close();
					}
					else if (ic.State == CommunicationState.Faulted)
					{
						ic.Abort();
						this.Abort();
					}
					else
					{
						ic.Close();
						this.Close();
					}
					// Reached only if the shutdown above did not throw; a failure leaves channel
					// set and is swallowed below.
					channel = null;
				}
			}
			catch
			{
				// ignore any exception there.
			}
		}

		/// <summary>
		/// PerformTask and the asynchronous-operation calls after it skip EnsureReady, so they rely
		/// on a channel already made ready by an earlier call.
		/// </summary>
		public string PerformTask(TaskOptions options)
		{
			try
			{
				return channel.PerformTask(options);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public AsyncOperationResult StartErrorAnalysis(Filter filter)
		{
			try
			{
				return channel.StartErrorAnalysis(filter);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}
		
		public AsyncOperationResult StartSessionValidation(string sessionName, bool isTransactionId)
		{
			try
			{
				return channel.StartSessionValidation(sessionName, isTransactionId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void FinishAsyncOperation(string transferId)
		{
			try
			{
				channel.FinishAsyncOperation(transferId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public AsyncOperationResult CheckAsyncOperationStatus(string transferId)
		{
			try
			{
				return channel.CheckAsyncOperationStatus(transferId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public Stream RetrieveAsyncOperationResult(string transferId)
		{
			try
			{
				return channel.RetrieveAsyncOperationResult(transferId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public object GetProperty(ServicePropertyCode propertyCode, object param)
		{
			try
			{
				this.EnsureReady();
				return channel.GetProperty(propertyCode, param);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void SetProperty(ServicePropertyCode propertyCode, object value, object reserved)
		{
			try
			{
				this.EnsureReady();
				channel.SetProperty(propertyCode, value, reserved);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public string OpenSessionImportStream(string name, string password, int expectedSize)
		{
			try
			{
				this.EnsureReady();
				return channel.OpenSessionImportStream(name, password, expectedSize);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void ImportSession(Stream stream)
		{
			try
			{
				this.EnsureReady();
				channel.ImportSession(stream);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public SessionReference CloseSessionImportStream(string transferId)
		{
			try
			{
				this.EnsureReady();
				return channel.CloseSessionImportStream(transferId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void SetCurrentImportStream(string transferId, bool resetStream)
		{
			try
			{
				this.EnsureReady();
				channel.SetCurrentImportStream(transferId, resetStream);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public GenericTransfer GetTaskResults(string taskName, string instanceId)
		{
			try
			{
				this.EnsureReady();
				return channel.GetTaskResults(taskName, instanceId);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}

		public void TestEmail(EmailProperties emailProperties)
		{
			try
			{
				this.EnsureReady();
				channel.TestEmail(emailProperties);
			}
			catch (Exception e)
			{
				this.HandleCommunicationException(e);
				throw;
			}
		}
	}
}
