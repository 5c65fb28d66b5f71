/*
 * Wraps lock, persistent-lock, version-control and check-in/check-out calls for a single
 * repository entry, skipping any call whose cached security state already says it is unnecessary
 * or not allowed. The security object passed to the constructor is shared state: most methods
 * change its Flags in place, so any holder of the same object sees the new state.
 * AddPersistentLock and Checkout reread security from the server and treat an "already done by me"
 * error as success, and RemoveAllLocks drops the temporary lock before the persistent one.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using System;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// Each method is a no-op when there is no connector. After a server call succeeds, the cached
    /// security flags are updated locally, except after a persistent lock, when they are read again from the server.
    /// </summary>
    public class OperationWrapper
    {        
        private IOPConnector connector;
        private CommonEntrySecurity security;
        private int _EntryId;
        /// <summary>
        /// With no connector every method does nothing: AddPersistentLock returns an empty
        /// CommonPLockData and SetEntryComment returns false.
        /// </summary>
        public OperationWrapper() {}
        public OperationWrapper(IOPConnector conn, int entryId, CommonEntrySecurity security)
        {
            connector = conn; _EntryId = entryId; this.security = security;
        }

        #region Update the doc stats
        public void PutUnderVersionControl(CommonNewVersionOptions options)
        {
            //its value can be changed.
            if (connector != null)
            {
                // Skipping an entry that is already versioned keeps repeat calls from reaching the
                // server.
                if (!security.IsVersionControl)
                {
                    connector.PutUnderVersionControl(_EntryId, options);
                    // The flag is set only after the call returns, so if the server call throws,
                    // the cached flags stay as they were.
                    security.Flags |= CommonEntrySecurityFlags.IsVersionControl; //assume it is under version control
                }                
            }                
        }
        public void RemoveTempLock()
        {            
            if (connector != null)
            {
                //assume we have locked it temporarily
                if (security.IsLockedByMe)
                {
                    // The guard tests IsLockedByMe, but afterwards only the two temporary-lock
                    // flags are cleared.
                    connector.Unlock(_EntryId);
                    security.Flags &= ~(CommonEntrySecurityFlags.IsTempLockedByMe | CommonEntrySecurityFlags.IsTempLocked);
                }                
            }            
        }
        public void RemovePLock(bool checkin)
        {
            if (connector != null)
            {
                //assume we have plocked it
                if (security.IsPlocked)
                {
                    // No flags are changed here, so the cached security still reports the entry as
                    // plocked afterwards.
                    connector.PersistentUnlock(_EntryId, checkin);
                }                
            }
        }
        public void RemoveAllLocks(bool checkin)
        {
            // The temporary lock is removed first, then the persistent lock, with checkin passed
            // straight through.
            this.RemoveTempLock();
            this.RemovePLock(checkin);
        }
        public void AddTempLock()
        {
            if (connector != null)
            {
                // Returns without locking if any lock or a persistent lock already exists, or if
                // the connector is read-only.
                if (!security.IsLocked)
                {
                    if (security.IsPlocked)
                    {
                        return; //already plocked
                    }
                    if (connector.IsReadOnly())
                    {
                        return; //cannot lock a read only
                    }

                    // A user holding neither the CheckOut nor the Edit right gets no lock and no
                    // error.
                    if (security.HasRight(CommonEntryRights.CheckOut) || security.HasRight(CommonEntryRights.Edit))
                    {
                        connector.Lock(_EntryId);
                        security.Flags |= CommonEntrySecurityFlags.IsTempLockedByMe | CommonEntrySecurityFlags.IsTempLocked; //assume it is locked now by this user
                    }
                }
            }
        }

        public CommonPLockData AddPersistentLock(string comment)
        {
            if (connector != null)
            {
                try
                {
                    // On a read-only connector nothing is locked and the method falls through to
                    // return an empty CommonPLockData.
                    if (!connector.IsReadOnly())
                    {
                        CommonPLockData plockData = connector.PersistentLock(_EntryId, comment);
                        // The field is replaced with a fresh object from the server, so earlier
                        // holders of the old security object stop seeing this wrapper's later flag
                        // changes.
                        security = connector.GetEntrySecurity(_EntryId);
                        return plockData;
                    }
                }
                catch (Obnevio.RepositoryAccess.ObnevioRepositoryException ex)
                {
                    // entry can't be plocked.
                    if ((ex.ErrorCode & 0xFFFF) == 9014)
                    {
                        // entry already plocked.
                        security = connector.GetEntrySecurity(_EntryId);
                        // Masking with 0xFFFF compares only the low 16 bits of ErrorCode. If the
                        // reread security shows the entry plocked by this user, an empty
                        // CommonPLockData is returned; any other case rethrows.
                        if (security.IsPlocked && security.IsPlockByMe)
                        {
                            return new CommonPLockData();
                        }
                    }
                    throw ex;
                }
            }
            return new CommonPLockData();
        }
        //to be used by CreateVersion
        public void Checkout()
        {
            if (connector != null)
            {
                // Only a versioned entry that this user has not already checked out is checked
                // out.
                if (security.IsVersionControl && !security.IsCheckOutByMe)
                {
                    try
                    {
                        connector.Checkout(_EntryId);
                        security.Flags |= CommonEntrySecurityFlags.IsCheckOut | CommonEntrySecurityFlags.IsCheckOutByMe;
                    }
                    catch (Obnevio.RepositoryAccess.ObnevioRepositoryException ex)
                    {
                        // entry already checked out as a non-transient checkout.
                        if ((ex.ErrorCode & 0xFFFF) == 9099)
                        {
                            security = connector.GetEntrySecurity(_EntryId);
                            // As in AddPersistentLock, the error becomes a quiet return only when
                            // the reread security shows the entry checked out by this user.
                            if (security.IsCheckout && security.IsCheckOutByMe)
                            {
                                return; //change to quiet mode
                            }
                        }
                        throw ex;
                    }
                }
            }
        }
        public bool SetEntryComment(string comment)
        {
            // The return value tells the caller whether the comment was sent; an unversioned entry
            // or a missing connector gives false.
            if (connector != null && security.IsVersionControl)
            {
                connector.SetEntryComment(_EntryId, comment);
                return true;
            }
            return false;
        }
        public void Checkin(CommonNewVersionOptions options)
        {
            if (connector != null)
            {
                // A checkout held by another user is left alone.
                if (security.IsVersionControl && security.IsCheckOutByMe)
                {
                    connector.Checkin(_EntryId, options);
                    CommonEntrySecurityFlags flags = CommonEntrySecurityFlags.IsCheckOut | CommonEntrySecurityFlags.IsCheckOutByMe;
                    security.Flags &= ~flags;
                }
            }            
        }
        public void UndoCheckout()
        {
            // Unlike Checkin, this runs whenever the entry is checked out, not only when this user
            // holds the checkout.
            if (connector != null && security.IsVersionControl && security.IsCheckout)
            {
                connector.UndoCheckout(_EntryId);
                // IsCheckout and IsCheckOutByMe are cleared here, while Checkin clears IsCheckOut and
                // IsCheckOutByMe.
                CommonEntrySecurityFlags flags = CommonEntrySecurityFlags.IsCheckout | CommonEntrySecurityFlags.IsCheckOutByMe;
                security.Flags &= ~flags;
            }
        }
        #endregion Update the doc stats
    }
}
