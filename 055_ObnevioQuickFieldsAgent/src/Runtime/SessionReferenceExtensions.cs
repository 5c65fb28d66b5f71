using System;
using System.Xml;
using System.IO;
using System.Text;
using Obnevio.QuickFields.Agent.Services;
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.Serialization;
using Obnevio;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.QuickFields.Agent.Runtime
{
    /// <summary>
    /// Extension helpers for the session reference files kept under SessionReferences, and for
    /// reading their linked session files.
    /// </summary>
    internal static class SessionReferenceExtensions
    {
        #region Session/Reference Management Methods

        /// <summary>
        /// Deletes a session reference from the file system cache and the all dependencies (schedules)
        /// </summary>
        internal static bool Delete(this SessionReference reference)
        {
            // An imported session is deleted even if schedules still use it. Any other session is
            // refused while a schedule names it.
            if (!reference.ImportedSession)
            {
                // Unregister dependencies
                foreach (Schedule schedule in new ScheduleProvider())
                {
                    if (string.Equals(reference.Name, schedule.SessionReferenceName))
                    {
                        ServiceFault fault = new ServiceFault(ServiceFaultCode.SessionDeleteSchedulesExist);
                        // This throws on the first matching schedule, so the reference file stays
                        // in place.
                        fault.Throw();
                    }
                }
            }

            // Remove the cached session reference
            string cachedReference = Path.Combine(AppInfo.BaseDirectory, "SessionReferences");
            cachedReference = Path.Combine(cachedReference, reference.Name + ".xml");
            try
            {
                File.Delete(cachedReference);
            }
            catch (Exception ex)
            {
                ServiceFault fault = new ServiceFault(ServiceFaultCode.SessionDeleteUnknown);
                fault.Throw(ex);
            }

            // Clean up imports
            if (reference.ImportedSession)
            {
                // An imported session file is deleted as well, but only after its reference file
                // is gone. A failure here is only logged.
                try
                {
                    // Remove the session file (imports are global session files)
                    File.Delete(reference.SessionFilePath);
                }
                catch (Exception ex)
                {
                    AgentLogger.WriteDiagnosticError(ex);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns PasswordRequired while the session has a password that the reference does not
        /// already hold. It returns SessionNotFound, without throwing, when the session file is
        /// missing.
        /// </summary>
        internal static SessionReferenceTransactionStatus Update(this SessionReference reference)
        {
            // This is a good sanity check to make use of lazy evaluation.
            // If a session doesn't exist anymore, don't throw an exception, just return a special transaction code
            FileInfo sessionFile = new FileInfo(reference.SessionFilePath);
            if (sessionFile.Exists)
            {
                bool passwordRequired = false;
                // The reference is saved only if reading the session changed something.
                if (InternalReadSession(sessionFile, reference, null, out passwordRequired))
                {
                    reference.Save();
                }

                if (passwordRequired)
                {
                    return SessionReferenceTransactionStatus.PasswordRequired;
                }
                else
                {
                    return SessionReferenceTransactionStatus.Completed;
                }
            }
            else
            {
                return SessionReferenceTransactionStatus.SessionNotFound;
            }
        }

        internal static SessionReferenceTransactionStatus ChangePassword(this SessionReference reference, string newPassword)
        {
            // This is a good sanity check to make use of lazy evaluation.
            // If a session doesn't exist anymore, don't throw an exception, just return a special transaction code
            FileInfo sessionFile = new FileInfo(reference.SessionFilePath);
            if (sessionFile.Exists)
            {
                bool passwordRequired = false;
                // Same as Update, but the new password is checked against the one stored in the
                // session file.
                if (InternalReadSession(sessionFile, reference, newPassword, out passwordRequired))
                {
                    reference.Save();
                }

                if (passwordRequired)
                {
                    return SessionReferenceTransactionStatus.PasswordRequired;
                }
                else
                {
                    return SessionReferenceTransactionStatus.Completed;
                }
            }
            else
            {
                return SessionReferenceTransactionStatus.SessionNotFound;
            }
        }

        /// <summary>
        /// Saves a session reference to disk
        /// </summary>
        internal static void Save(this SessionReference reference)
        {
            // Try to create the session reference directory if it is missing
            string sessionReferencePath = AppInfo.BaseDirectory;
            sessionReferencePath = Path.Combine(sessionReferencePath, "SessionReferences");
            if (!Directory.Exists(sessionReferencePath))
            {
                try
                {
                    Directory.CreateDirectory(sessionReferencePath);
                }
                catch (IOException ex)
                {
                    // Only IOException is turned into a fault here.
                    ServiceFault.Throw(ServiceFaultCode.FailedToCreateCriticalDirectory, sessionReferencePath, ex);
                }
            }

            sessionReferencePath = Path.Combine(sessionReferencePath, reference.Name + ".xml");
            // FileMode.Create truncates any existing reference. The share flags let other readers
            // and deleters open the file while it is being written.
            using (FileStream refFile = new FileStream(sessionReferencePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete | FileShare.Read | FileShare.Write))
			using (XmlTextWriter writer = new XmlTextWriter(refFile, Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				reference.WriteXml(writer);
			}
        }

        /// <summary>
        /// Helper method for updating
        /// </summary>
        private static bool InternalReadSession(FileInfo file, SessionReference reference, string password, out bool passwordRequired)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;
            bool trustedReader = false,
                 seekPassword = false;

            SecureString sPass = null;

            // Get the mandatory properties first
            using (XmlReader reader = XmlReader.Create(reference.SessionFilePath, settings))
            {
                // The session file is read in order: Name, an optional RemoteId, then the
                // description and the id as the next elements. A change to that layout misreads
                // these fields.
                if (reader.ReadToFollowing("Name"))
                {
                    string newTitle = reader.ReadElementContentAsString();
                    if (!string.Equals(newTitle, reference.SessionName))
                    {
                        reference.SessionName = newTitle;
                        // Any field that changes marks the reference as needing a save.
                        seekPassword = true;
                    }

                    if (reader.Name == "RemoteId")
                    {
                        // Reserved for future use
                        reader.ReadElementContentAsString();
                    }

                    string newDesc = reader.ReadElementContentAsString();
                    if (!string.Equals(newDesc, reference.SessionDescription))
                    {
                        reference.SessionDescription = newDesc;
                        seekPassword = true;
                    }

                    string newId = reader.ReadElementContentAsString();
                    if (!string.Equals(newId, reference.SessionId))
                    {
                        reference.SessionId = newId;
                        seekPassword = true;
                    }

                    // Test for the password
                    if (reader.ReadToFollowing("sessionPassword"))
                    {
                        // A missing isNil attribute counts as false, meaning a password is
                        // present.
                        bool isNil = XmlUtility.GetAttributeAsBoolean(reader, "isNil", false);
                        if (!isNil)
                        {
                            reader.Read(); // SequencePassword 
                            if (reader.Name == "SecureString")
                            {
                                sPass = new SecureString();
                                sPass.ReadXml(reader);
                            }
                        }

                        // The session counts as protected only if a non-nil password is followed
                        // by SessionData.
                        trustedReader = !isNil && reader.ReadToFollowing("SessionData");
                    }
                }
            }

            passwordRequired = trustedReader;

            // We are done - no password needed
            if (!trustedReader && reference.SessionPassword != null)
            {
                // The session definitely DOESN'T need a password.
                // Just in case we had a password before and updated through settings,
                // reset it.
                reference.SessionPassword = null;
                // If the session has no password but the reference still holds one, the stored
                // password is cleared and the reference is saved.
                seekPassword = true;
                passwordRequired = false;
            }
            // We have a potential password
            else if (password != null)
            {
                // We possibly already had this password - don't process we're still updated
                if (reference.SessionPassword != null && reference.SessionPassword.Equals(sPass))
                {
                    // This branch returns false even when the name or description changed, so
                    // those field changes are not saved when a password is passed in.
                    passwordRequired = false;
                }
                // If the password matches the one in the file, store it
                else if (new SecureString(password, true).Equals(sPass))
                {
                    // The new password is stored only when it matches the one read from the
                    // session file.
                    reference.SessionPassword = new SecureString(password, true);
                    passwordRequired = false;
                    seekPassword = true;
                    return seekPassword;
                }

                // Nothing new to save
                return false;
            }
            else if (trustedReader)
            {
                // With no password passed in, the requirement is lifted only when the stored
                // password matches the file.
                if (reference.SessionPassword != null && reference.SessionPassword.Equals(sPass))
                {
                    passwordRequired = false;
                }
            }
			return seekPassword;
		}
        #endregion
    }
}
