/*
 * Holds the details of one object that failed during a long operation. The base error object takes
 * the name, the session and an exception built from the error code, and this class adds the
 * object's type, id, path and error texts, which are set once here and are read-only after that.
 */
using System;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary/>
    [Serializable]
    public class LongOperationError : ObnevioErrorObject
    {
        private LongOperationErrorObjectType _objectType;
        private int _objectId;
        private string _objectPath;
        private string[] _errorStrings;

        /// <summary/>
        internal LongOperationError(int errorCode, LongOperationErrorObjectType _objectType, int _objectId, string _objectName, string _objectPath, string[] _errorStrings, ISession session)
            : base(_objectName, new ObnevioRepositoryException(errorCode), session)
        {
            // The parameters have the same names as the fields, so `this.` is what makes each
            // assignment reach the field rather than the parameter.
            this._objectType = _objectType;
            this._objectPath = _objectPath;
            this._objectId = _objectId;
            this._errorStrings = _errorStrings;
        }

        /// <summary/>
        public LongOperationErrorObjectType ObjectType
        {
            get { return _objectType; }
        }

        /// <summary/>
        public string ObjectPath
        {
            get { return _objectPath; }
        }

        /// <summary/>
        public int ObjectId
        {
            get { return _objectId; }
        }

        /// <summary/>
        public string[] ErrorStrings
        {
            // The array is returned as stored, so changes to its elements are seen by every later
            // caller.
            get { return _errorStrings; }
        }
    }
}
