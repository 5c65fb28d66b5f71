#region Using directives

using System;

#endregion

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents the case where the column value in LF Repository is malformed, or the client unable to
	/// recognize its format.
	/// </summary>
	[Serializable]
	public class BadFieldValue : ObnevioErrorObject
	{
        /// <summary>
        /// Overloaded constructor.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="e"></param>
        /// <param name="session"></param>
        protected BadFieldValue(string fieldName, ObnevioRepositoryException e, ISession session)
            : base(fieldName, e, session)
        {
        }

        /// <summary />
        internal BadFieldValue(InnerExtraException e, ISession s)
            : base(e.PropName, e, s)
        {
        }

		/// <summary />
		/// <exception cref="BadFieldNameException">
		///		The specified name had a poor format or referred to a non-existent column.
		///	</exception>
		/// <exception cref="RepositoryAccessException">
		///		<para>Tried to access the repository, but failed for some reason.</para>
		///		<para>Usually means the authentication token expired.</para>
		///	</exception>
		/// <exception cref="NoConnectionException">
		///		Attempted a function that requires a live connection to the repository and does not have one.
		///	</exception>
		public FieldInfo GetObject()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// The stored object name is the field name passed to the constructor, so the field is
			// looked up again through the session each time this is called.
			return Field.GetInfo(this.ObjectName, mySession);
		}
	}
}
