/*
 * Tracks a multi-step import of a session file into a saved session reference. Each transaction is
 * kept under its id in a static table guarded by a reader-writer lock. Create registers a
 * transaction for the calling service session and user, and Retrieve hands it back only to that
 * session and, when a caller name is known, that user. Setting the path reads the name,
 * description, id and password blocks from the file. A password and a reference name may then be
 * given, and completing writes the reference XML to SessionReferences and drops the transaction.
 * Progress and problems are kept as flags in status.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using ComponentModel = Obnevio.QuickFields.Agent.ComponentModel;
using System.IO;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.Agent.Services
{
	internal class SessionReferenceImportTransaction
	{
		/// <summary>
		/// Shared by all service instances; Create, Retrieve and CompleteTransaction touch it only
		/// while holding transactionLock.
		/// </summary>
		private static Dictionary<String, SessionReferenceImportTransaction> transactions = new Dictionary<string, SessionReferenceImportTransaction>();
		private static ReaderWriterLockSlim transactionLock = new ReaderWriterLockSlim();
		private AgentService service;
		private SessionReferenceTransactionStatus status;
		/// <summary>
		/// Set only when the file has a non-nil sessionPassword followed by SessionData. Together
		/// with a null cipher, it raises PasswordRequired.
		/// </summary>
		private bool hasSessionPassword;
		/// <summary>
		/// Cipher of the last password passed to SetPassword, stored before validation. It becomes
		/// the reference's session password.
		/// </summary>
		private String cipher;
		private string adminPasswordCipher;
		private Obnevio.SecureString adminPassword;
		private String sessionPasswordCipher;
		private Obnevio.SecureString sessionPassword;
		private String uncpath = String.Empty;
		private String sessionName = String.Empty;
		private String referenceName = String.Empty;
		private String description = String.Empty;
		private String sessionId = String.Empty;
		private String transactionId = String.Empty;
		private String serviceSessionId = String.Empty;
		private String username = String.Empty;
		private bool temporarySession = false;
		/// <summary>
		/// These characters are rejected in reference names and replaced with '_' when a name is
		/// derived from the session name.
		/// </summary>
		private static char[] invalidFileChars = Path.GetInvalidFileNameChars ();
		
		internal SessionReferenceImportTransaction (AgentService service)
		{
			this.service = service;
			// A new transaction starts with only the Started flag and a fresh GUID as its id.
			this.status = SessionReferenceTransactionStatus.Started;
			this.transactionId = System.Guid.NewGuid ().ToString ();
		}

		public bool IsBusy { get { return HasStatus (SessionReferenceTransactionStatus.Busy); } }

		internal string TransactionId {
			get { return this.transactionId; }
			set { this.transactionId = value; }
		}
		
		internal bool TemporarySession {
			get { return this.temporarySession; }
			set { this.temporarySession = value; }
		}
		
		internal SessionReferenceTransactionStatus Status { get { return this.status; } }

		#region Internal methods

		/// <summary>
		/// The owner's service session id and caller name are recorded so Retrieve can refuse other
		/// sessions and users.
		/// </summary>
		public static SessionReferenceImportTransaction Create (AgentService service)
		{
			SessionReferenceImportTransaction transaction = new SessionReferenceImportTransaction (service);
			transaction.serviceSessionId = service.SessionId;
			transaction.username = AgentService.CallerName;
			transactionLock.EnterWriteLock ();
			try {
				transactions[transaction.transactionId] = transaction;
			} finally {
				transactionLock.ExitWriteLock ();
			}
			return transaction;
		}

		/// <summary>
		/// The lookup runs under the read lock, and the ownership checks run after the lock is
		/// released. An unknown id raises TransactionNotFound, a different session raises
		/// TransactionAccessDenied1, and a different named caller raises TransactionAccessDenied2.
		/// A null caller name skips the user check.
		/// </summary>
		public static SessionReferenceImportTransaction Retrieve (AgentService service, string transactionId)
		{
			SessionReferenceImportTransaction transaction = null;
			transactionLock.EnterReadLock ();
			try {
				transactions.TryGetValue (transactionId, out transaction);
			} finally {
				transactionLock.ExitReadLock ();
			}
			if (transaction != null) {
				// make sure session ids match
				if (transaction.serviceSessionId != service.SessionId) {
					string value = string.Format ("{0} != {1}", transaction.serviceSessionId, service.SessionId);
					throw ServiceFault.Generate (ServiceFaultCode.TransactionAccessDenied1, value, null);
				}
				// make sure that the user doing the retrieval matches the one creating the transaction
				string name = AgentService.CallerName;
				if (name != null) {
					if (name != transaction.username) {
						string value = string.Format ("{0} != {1}", name, transaction.username);
						throw ServiceFault.Generate (ServiceFaultCode.TransactionAccessDenied2, value, null);
					}
				}
			} else {
				throw ServiceFault.Generate (ServiceFaultCode.TransactionNotFound, transactionId, null);
			}
			
			return transaction;
		}

		/// <summary>
		/// True only when every flag in the argument is set; for example, asking for Busy together
		/// with ReadingSession needs both.
		/// </summary>
		public bool HasStatus (SessionReferenceTransactionStatus status)
		{
			return ((this.status & status) == status);
		}

		/// <summary>
		/// Ignores null, empty or unchanged paths and calls made while Busy. A missing file sets
		/// SessionNotFound and still stores the path, while an existing one is read at once. Any
		/// exception is swallowed, and Busy is cleared in every case.
		/// </summary>
		public void SetUNCPath (string path)
		{
			// You can't change the path if we're busy reading it
			if (!this.IsBusy && !string.IsNullOrEmpty (path) && this.uncpath != path) {
				this.SetStatus (SessionReferenceTransactionStatus.Busy, true);
				try {
					FileInfo file = new FileInfo (path);
					// Be SessionNotFound if the file doesn't exists
					this.SetStatus (SessionReferenceTransactionStatus.SessionNotFound, file.Exists == false);
					this.uncpath = path;
					if (file.Exists) {
						this.InternalReadSession ();
					}
				} catch {
					// Handle exceptions presumably caused by bad file handles
				} finally {
					this.SetStatus (SessionReferenceTransactionStatus.Busy, false);                    
				}
			}
		}

		/// <summary>
		/// Accepted when it matches the decrypted admin or session password read from the file;
		/// success clears PasswordRequired.
		/// </summary>
		public bool SetPassword (string password)
		{
			Obnevio.SecureString newPassword = new Obnevio.SecureString (password);
			this.cipher = newPassword.Cipher;
			if (this.ValidatePassword (password)) {
				this.SetStatus (SessionReferenceTransactionStatus.PasswordRequired, false);
				return true;
			}
            
			return false;
		}

		/// <summary>
		/// Sets ReferenceNameInvalid if the name holds any invalid file-name character, such as the
		/// '/' in 'a/b'. Sets ReferenceNameInUse if a reference file already has that name. The
		/// name is kept only when both flags are clear.
		/// </summary>
		public void SetReferenceName (string newReferenceName)
		{
			// Make sure that it's valid and not in use
			string name = newReferenceName;
			bool invalid = false;
			foreach (char c in invalidFileChars) {
				invalid |= name.IndexOf (c) != -1;
				if (invalid)
					break;
			}
            
			bool exists = ReferenceNameExists (newReferenceName);
			this.SetStatus (SessionReferenceTransactionStatus.ReferenceNameInvalid, invalid);
			this.SetStatus (SessionReferenceTransactionStatus.ReferenceNameInUse, exists);
			if (!invalid && !exists)
				this.referenceName = newReferenceName;
		}
		
		/// <summary>
		/// Returns null until a session name has been read from the file. The session password is
		/// rebuilt from the cipher set by SetPassword.
		/// </summary>
		public ComponentModel.SessionReference CreateReferenceFromDetails ()
		{
			if (!string.IsNullOrEmpty(sessionName)) {
				ComponentModel.SessionReference reference = new ComponentModel.SessionReference ();
				reference.SessionName = this.sessionName;
				reference.SessionFilePath = this.uncpath;
				reference.SessionId = this.sessionId;
				reference.SessionDescription = this.description;
				if (this.cipher != null)
					reference.SessionPassword = new Obnevio.SecureString (cipher, true);
				reference.Name = this.referenceName;
				reference.ImportedSession = this.temporarySession;
				return reference;
			}
			
			return null;
		}

		/// <summary>
		/// Serializes the reference to XML in memory, then targets
		/// SessionReferences/&lt;Name&gt;.xml and creates the folder if it is missing. An existing
		/// file sets ReferenceNameInUse and leaves the transaction open for another name. Otherwise
		/// the file is written, Completed is set and the transaction is removed from the table.
		/// </summary>
		public void CompleteTransaction ()
		{
			ComponentModel.SessionReference saveReference = CreateReferenceFromDetails ();
			//Save to file
			using (System.IO.StringWriter writer = new StringWriter ()) {
				// Disposing the XML writer before the text is read flushes its output into the
				// StringWriter.
				using (XmlTextWriter textWriter = new XmlTextWriter (writer)) {
					textWriter.Formatting = Formatting.Indented;
					saveReference.WriteXml (textWriter, null);
				}
                
				string filePath = AppInfo.BaseDirectory;
				filePath = System.IO.Path.Combine (filePath, "SessionReferences");
				if (!Directory.Exists(filePath)) {
					// Create the path
					try {
						Directory.CreateDirectory (filePath);
					} catch (IOException ex) {
						ServiceFault.Throw (ServiceFaultCode.FailedToCreateCriticalDirectory, filePath, ex);
					}
				}
				filePath = Path.Combine (filePath, saveReference.Name + ".xml");
				if (File.Exists(filePath)) {
					this.SetStatus (SessionReferenceTransactionStatus.ReferenceNameInUse, true);
				} else {
					try {
						File.WriteAllText (filePath, writer.ToString ());
					} catch (IOException ex) {
						ServiceFault.Throw (ServiceFaultCode.FailedToSerializeItem, filePath, ex);
					}
					
					this.SetStatus (SessionReferenceTransactionStatus.Completed, true);
					
					// Remove self from list of transactions
					transactionLock.EnterWriteLock ();
					try {
						transactions.Remove (this.transactionId);
					} finally {
						transactionLock.ExitWriteLock ();
					}
				}
			}
		}

		/// <summary>
		/// Compares against the file names, without extension, that the session reference provider
		/// lists. The comparison is case-sensitive.
		/// </summary>
		private static bool ReferenceNameExists (string suggestedName)
		{
			bool found = false;
			Runtime.AgentDirectoryReaderBase<ComponentModel.SessionReference> provider = new Runtime.SessionReferenceProvider ();
			foreach (FileInfo file in provider.Files) {
				if (Path.GetFileNameWithoutExtension (file.Name) == suggestedName) {
					found = true;
					break;
				}
			}
			
			return found;
		}

		/// <summary>
		/// Appends ' 1', ' 2' and so on to the base name until no reference file uses it. If
		/// 'Sales' and 'Sales 1' are taken, the result is 'Sales 2'.
		/// </summary>
		private string SuggestReferenceName (string referenceName)
		{
			int i = 0;
			string newName = referenceName;
			while (ReferenceNameExists (newName)) {
				newName = string.Format ("{0} {1}", referenceName, ++i);
			}
			
			return newName;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Reads the session file forward-only. It expects Name, an optional RemoteId, then the
		/// description and session id as consecutive elements, followed by optional adminPassword
		/// and sessionPassword blocks. Any cipher set earlier is cleared, so a newly read file
		/// needs its password again.
		/// </summary>
		private void InternalReadSession ()
		{
			this.adminPasswordCipher = null;
			this.cipher = null;
			this.sessionPasswordCipher = null;
			try {
				this.SetStatus (SessionReferenceTransactionStatus.ReadingSession, true);
				string oldSessionName = this.sessionName;
                
				// Read the XMl_Reader by searching for the specific elements and attributes
				// necessary
				XmlReaderSettings settings = new XmlReaderSettings ();
				settings.IgnoreComments = true;
				settings.IgnoreProcessingInstructions = true;
				settings.IgnoreWhitespace = true;
				using (XmlReader reader = XmlReader.Create (this.uncpath, settings)) {
					if (reader.ReadToFollowing ("Name")) {
						this.sessionName = reader.ReadElementContentAsString ();
                        
						if (reader.Name == "RemoteId") { // Backwards compatibility to when remote id was in session file
							reader.ReadElementContentAsString ();
						}
						
						this.description = reader.ReadElementContentAsString ();
						this.sessionId = reader.ReadElementContentAsString ();
						this.hasSessionPassword = false;
						this.cipher = null;
						// Do we have admin password set
						if (reader.ReadToFollowing ("adminPassword")) {
							if (XmlUtility.GetAttributeAsBoolean (reader, "isNil", false) == false) {
								// Moves into the element's content before handing the reader to
								// ReadXml, then steps past any node left before the end element.
								reader.Read ();
								this.adminPassword = new Obnevio.SecureString ();
								this.adminPassword.ReadXml (reader);
								if (reader.NodeType != XmlNodeType.EndElement) {
									reader.Read ();
								}
							}
						}
						// do we have session password set?
						if (reader.ReadToFollowing ("sessionPassword")) {
							bool isNil = XmlUtility.GetAttributeAsBoolean (reader, "isNil", false);
							if (!isNil) {
								reader.Read ();
								this.sessionPassword = new Obnevio.SecureString ();
								this.sessionPassword.ReadXml (reader);
								if (reader.NodeType != XmlNodeType.EndElement) {
									reader.Read ();
								}
							}
							// is the sessionpassword empty and do data exist?
							this.hasSessionPassword = (!isNil && reader.ReadToFollowing ("SessionData"));
						}
					}
					// automatically update the file name if the Session name is
					// different than what the reference was looking for.  Yet on the other
					// hand, do not wish to override the reference name if it has been
					// setup and requested changed to be kept like that.
					// Also we don't wish to override the file name if only the Save Button
					// has been called.
					if (String.IsNullOrEmpty (this.sessionName) || !string.Equals (this.sessionName, oldSessionName)) {
						// For example, session name 'Q1/Report' gives 'Q1_Report', or 'Q1_Report
						// 1' if that name is taken.
						this.referenceName = this.sessionName;
						foreach (char c in invalidFileChars)
							this.referenceName = this.referenceName.Replace (c, '_');
						this.referenceName = this.SuggestReferenceName (this.referenceName);
					}
				}
			} finally {
				// Runs even when parsing throws, so ReadingSession is always cleared.
				// PasswordRequired is set when a session password exists and no cipher has been
				// supplied since the read began.
				this.SetStatus (SessionReferenceTransactionStatus.PasswordRequired, this.hasSessionPassword && (this.cipher == null));
				this.SetStatus (SessionReferenceTransactionStatus.ReadingSession, false);
			}
		}

		private bool ValidatePassword (string pass)
		{
			// Plain string comparison against both decrypted passwords; either one unlocks the
			// import.
			return ((adminPassword != null && adminPassword.Decrypt () == pass) || (sessionPassword != null && sessionPassword.Decrypt () == pass));
		}

		/// <summary>
		/// Adds or clears only the given flags; clearing Busy, for example, leaves SessionNotFound
		/// as it was.
		/// </summary>
		private void SetStatus (SessionReferenceTransactionStatus status, bool add)
		{
			if (add)
				this.status |= status;
			else
				this.status = this.status & (~status);
		}

		#endregion

		internal string GetUNCPath ()
		{
			return this.uncpath;
		}
		
		internal Obnevio.SecureString GetSessionPassword ()
		{
			return (this.sessionPassword == null ? null : this.sessionPassword);
		}
	}
}
