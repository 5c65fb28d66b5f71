using System;

using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary Category="Type">
    /// Identifies the <see cref="System.Type"/> of scripting environment.
    /// </summary>
    /// <seealso cref="ScriptingEnvironment"/>
    [Serializable]
    public class ScriptingEnvironment
    {
        #region Instance
        /// <summary>
        /// Gets the <see cref="ScriptingEnvironment"/> of the current process.
        /// </summary>
        /// <value>A <see cref="ScriptingEnvironment"/> indicating the 
        ///        scripting environment of the running process/assembly.</value>
        public static ScriptingEnvironment Instance
        {
            get
            {
                // The instance is created on first use from environmentType, which needs a public
                // parameterless constructor for Activator.CreateInstance.
                if (ScriptingEnvironment.instance == null)
                {
                    ScriptingEnvironment.instance =
                        (ScriptingEnvironment)Activator.CreateInstance(ScriptingEnvironment.environmentType);
                }

                return ScriptingEnvironment.instance;
            }
        }
        #endregion

        #region ScriptingEnvironmentType
        /// <summary>
        /// Gets or sets the type of current <see cref="ScriptingEnvironment"/>.
        /// </summary>
        /// <remarks>
        ///   <note>
        ///     The <see cref="ScriptingEnviornmentType"/> must match that
        ///     of the type that is passed to <see cref="SetEnvironment">SetEnvironment</see>
        ///   </note>
        /// </remarks>
        protected static System.Type ScriptingEnviornmentType
        {
            get { return ScriptingEnvironment.environmentType; }
            // Setting the type does not replace an instance that already exists. Instance keeps
            // returning that instance until SetEnvironment replaces it.
            set { ScriptingEnvironment.environmentType = value; }
        }
        #endregion

        #region SetEnvironment
        /// <summary>
        /// Sets the current environment to the type that is specified by <paramref name="environment"/>.
        /// </summary>
        /// <param name="environment">The type of scripting environment that was used to create 
        /// this script editor.</param>
        /// <remarks>
        ///   <para>
        ///     Unless you are inteneded to make a custom scripting environment,
        ///     this method should only be called once by the specific implementation 
        ///     of the scripting environment.
        ///   </para>
        ///   <para>
        ///     After calling this method, the value for <see cref="ScriptingEnviornmentType"/>
        ///     property will be the expected type.
        ///   </para>
        /// </remarks>
        protected static void SetEnvironment(ScriptingEnvironment environment)
        {
            // Passing null resets the type to the base class and clears the instance, so the next
            // call to Instance creates a plain ScriptingEnvironment.
            ScriptingEnvironment.environmentType =
                (environment != null ? environment.GetType() : typeof(ScriptingEnvironment));
            ScriptingEnvironment.instance = environment;
        }
        #endregion

        #region Logging
        #region MessageFired
        /// <summary>
        /// Indicates that a <see cref="IScriptMessage"/> has been fired.
        /// </summary>
        /// <seealso cref="ScriptMessageEventArgs"/>
        internal event EventHandler<ScriptMessageEventArgs> MessageFired;
        #endregion

        #region FireMessages
        /// <summary>
        /// Fires a <see cref="IScriptMessage"/>.
        /// </summary>
        /// <param name="message">The <see cref="IScriptMessage"/>.</param>
        /// <seealso cref="MessageFired"/>
        protected void FireMessage(IScriptMessage message)
        {
            // When there are no subscribers, the message is dropped.
            if (MessageFired != null)
            {
                MessageFired(this, new ScriptMessageEventArgs(message));
            }
        }
        #endregion
        #endregion

        #region Members
        private static ScriptingEnvironment instance;
        /// <summary>
        /// Until SetEnvironment or ScriptingEnviornmentType changes it, Instance creates the base
        /// class.
        /// </summary>
        private static Type environmentType = typeof(ScriptingEnvironment);
        #endregion
    }

    /// <summary>
    /// Provides data for the event that fires a <see cref="IScriptMessage"/>.
    /// </summary>
    [Serializable]
    public class ScriptMessageEventArgs : Obnevio.EventArgs<IScriptMessage>
    {
        /// <summary>
        /// Initializes and new instances of <see cref="ScriptMessageEventArgs" />
        /// </summary>
        /// <param name="message">The <see cref="IScriptMessage"/> that was fired.</param>
        public ScriptMessageEventArgs(IScriptMessage message) : base(message) { }
    }
}
