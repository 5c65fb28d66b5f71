using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.Common.Config.SecurityConfigFile;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Utilities;
using Obnevio.DistributedProcessing.InternalCommon;

namespace Obnevio.DistributedProcessing.Common.Security
{
    public class CustomUserStore
    {
        #region private fields
        //This lock is used before modifying the current configuration
        private ReaderWriterLockSlim readerWriterLock = new ReaderWriterLockSlim();

        private SingleThreadCustomUserStore singleThreadCustomUserStore;
        #endregion

        #region Singleton pattern
        private static CustomUserStore instance = new CustomUserStore();
        public static CustomUserStore Instance
        {
            get
            {
                return instance;
            }
        }

        public CustomUserStore()
        {
            this.singleThreadCustomUserStore = new SingleThreadCustomUserStore(DccPaths.CustomUserStoreFile);
        }
        #endregion

        #region public methods
        public void Add(string userName, string password)
        {
            this.readerWriterLock.EnterWriteLock();
            try
            {                
                this.singleThreadCustomUserStore.Add(userName, password);
            }
            finally
            {
                this.readerWriterLock.ExitWriteLock();
            }
        }

        public void Remove(string userName)
        {
            this.readerWriterLock.EnterWriteLock();
            try
            {
                this.singleThreadCustomUserStore.Remove(userName);
            }
            finally
            {
                this.readerWriterLock.ExitWriteLock();
            }
        }

        public void ChangePassword(string userName, string newPassword)
        {
            this.readerWriterLock.EnterWriteLock();
            try
            {
            }
            finally
            {
                this.readerWriterLock.ExitWriteLock();
            }
        }

        public bool Validate(string userName, string password)
        {
            this.readerWriterLock.EnterReadLock();
            try
            {
                return this.singleThreadCustomUserStore.Validate(userName, password);
            }
            finally
            {
                this.readerWriterLock.ExitReadLock();
            }
        }
        #endregion

        #region private classes
        private class SingleThreadCustomUserStore
        {
            #region private fields
            private int saltBytesLength = 32;
            /// <summary>
            /// Stores the hashed passwords, 
            /// it maps the user names to hashed passwords.
            /// </summary>
            private Dictionary<string, CustomUserCredentials> userCredentials = new Dictionary<string, CustomUserCredentials>();

            private ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(SingleThreadCustomUserStore));
            #endregion

            #region constructors
            public SingleThreadCustomUserStore(string customUserStoreFilePath)
            {
                try
                {
                    this.userCredentials = new Dictionary<string, CustomUserCredentials>();

                    //Read the custom credentials from the custom file path
                    List<CustomUserCredentials> customCredentialsList = ConfigFileUtility.ReadObjFromFile<List<CustomUserCredentials>>(customUserStoreFilePath);

                    //validate and store them in a dictionary with the key user name.
                    foreach (CustomUserCredentials customCredentials in customCredentialsList)
                    {
                        if (IsUserNameValid(customCredentials.UserName))
                        {
                            userCredentials[customCredentials.UserName] = customCredentials;
                        }
                    }
                }
                catch (Exception exception)
                {
                    //If the deserialization has a problem, the file is probably corrupt. 
                    //Replace it with an empty store.

                    this.logWriter.WriteGeneralException("ctor", exception);

                    this.userCredentials = new Dictionary<string, CustomUserCredentials>();
                    Save();
                }
            }
            #endregion

            #region public methods
            public void Add(string userName, string password)
            {
                if (!IsUserNameValid(userName))
                    throw new ArgumentException("User name invalid.");

                if (!IsPasswordValid(password))
                    throw new ArgumentException("Password invalid.");

                string normalizedUserName = NormalizeUserName(userName);

                if (userCredentials.ContainsKey(normalizedUserName))
                    throw new ArgumentException("User already exists.");

                //Generate a salt and hash password together. Store the result.
                byte[] salt = GenerateSalt();
                byte[] hashedPassword = HashPassword(password, salt);
                CustomUserCredentials customCredentials = new CustomUserCredentials { UserName = normalizedUserName, HashedPassword = hashedPassword, Salt = salt};

                userCredentials[normalizedUserName] = customCredentials;

                //Write out the store file
                Save();
            }

            public void Remove(string userName)
            {
                if (!IsUserNameValid(userName))
                    throw new ArgumentException("User name invalid.");

                string normalizedUserName = NormalizeUserName(userName);

                userCredentials.Remove(normalizedUserName);

                //Write out the store file
                Save();
            }

            public bool Validate(string userName, string password)
            {
                if (!IsUserNameValid(userName) || !IsPasswordValid(password))
                    return false;

                //look up the user name
                string normalizedUserName = NormalizeUserName(userName);

                if (!userCredentials.ContainsKey(normalizedUserName))
                    return false;

                //hash the password and compare the read-in value.
                CustomUserCredentials customCredentials = userCredentials[normalizedUserName];
                byte[] hashedPassword = HashPassword(password, customCredentials.Salt);

                return (customCredentials.HashedPassword != null && hashedPassword != null 
                        && customCredentials.HashedPassword.SequenceEqual(hashedPassword));
            }
            #endregion

            #region private methods
            private bool IsUserNameValid(string userName)
            {
                return !String.IsNullOrWhiteSpace(userName);
            }

            private bool IsPasswordValid(string password)
            {
                return !String.IsNullOrWhiteSpace(password);
            }

            /// <summary>
            /// The user name will be normalized by removing whitespace and making
            /// lowercase.
            /// </summary>
            /// <param name="userName">The user name to be normalized.</param>
            /// <returns>The cleaned up version.</returns>
            private string NormalizeUserName(string userName)
            {
                return userName.Trim().ToLowerInvariant();
            }

            /// <summary>
            /// The password will be hashed using a SHA-1 algorithm combined with a salt.
            /// </summary>
            /// <param name="password">The password to be salted and hashed.</param>
            /// <param name="salt">The salt that the password will be combined with.</param>
            /// <returns>The hashed password</returns>
            private byte[] HashPassword(string password, byte[] salt)
            {
                //convert password to a byte array
                UnicodeEncoding encoder = new UnicodeEncoding();
                byte[] passwordBytes = encoder.GetBytes(password);

                //create a buffer not too big, not too small
                byte[] toBeHashed = new byte[salt.Length + passwordBytes.Length];

                //Copy salt and password into buffer
                salt.CopyTo(toBeHashed, 0);
                passwordBytes.CopyTo(toBeHashed, salt.Length);

                //hash it (it could lose size in the hashing)
                System.Security.Cryptography.SHA1CryptoServiceProvider sha1Provider = new System.Security.Cryptography.SHA1CryptoServiceProvider();

                return sha1Provider.ComputeHash(toBeHashed);
            }

            /// <summary>
            /// Saves the current store to the given file path.
            /// </summary>
            private void Save()
            {
                try
                {
                    throw new NotImplementedException();
                }
                catch (Exception exception)
                {
                    this.logWriter.WriteGeneralException("Save", exception);
                }
            }

            /// <summary>
            /// Randomly generates a salt of the given length in bytes.
            /// </summary>
            /// <returns>The byte array representing the salt.</returns>
            private byte[] GenerateSalt()
            {
                //create a byte buffer to hold 256 random bits.
                byte[] theSalt = new byte[saltBytesLength];

                //generate our random bits, and return them.
                using (System.Security.Cryptography.RNGCryptoServiceProvider randomNumberGenerator = new System.Security.Cryptography.RNGCryptoServiceProvider())
                {
                    randomNumberGenerator.GetBytes(theSalt);
                }

                return theSalt;
            }
            #endregion
        }
        #endregion
    }
}
