namespace Obnevio.QuickFields.Runtime
{
    using Obnevio.BatchProcessor.Runtime;

    /// <summary>
    /// Contains save options.
    /// </summary>
    public class QFSaveSessionOptions : SaveSessionOptions
    {
        private SaveType saveType;

        /// <summary>
        /// Initializes a new instance of the QFSaveSessionOptions class.
        /// </summary>
        /// <param name="type">Selects the file save method.</param>
        public QFSaveSessionOptions(SaveType type)
        {
            this.saveType = type;
        }

        /// <summary>
        /// Indicates the file save method.
        /// </summary>
        public enum SaveType
        {
            /// <summary>
            /// Specifies using the file name associated with the session.
            /// </summary>
            Save = 0,

            /// <summary>
            /// Specifies prompting the user for a file name.
            /// </summary>
            SaveAs = 1,

            /// <summary>
            /// Specifies automatically (without prompting the user) saving the file
            /// to the name associated with the session.
            /// </summary>
            AutoSave = 2,

            /// <summary>
            /// Specifies exporting the session to a specified file name
            /// without modifying the internal state of the session.
            /// </summary>
            Export = 3,

            /// <summary>
            /// Specifies loading a file. This method is used internally.
            /// </summary>
            Load = 4,

            /// <summary>
            /// Specifies publishing a session to a server.
            /// </summary>
            Publish = 5,

            /// <summary>
            /// Specifies exporting a session from a server.
            /// </summary>
            Download = 6
        }

        /// <summary>
        /// Gets or sets the save type.
        /// </summary>
        public SaveType Type
        {
            get
            {
                return this.saveType;
            }

            set
            {
                this.saveType = value;
            }
        }

        /// <summary>
        /// Gets whether or not the save type is Server type
        /// </summary>
        public bool IsServerType
        {
            get
            {
                // Only Publish and Download count as server types; Export and the other values
                // stay local.
                return this.saveType == SaveType.Download || this.saveType == SaveType.Publish;
            }
        }

        /// <summary>
        /// Gets the specified save option.
        /// </summary>
        /// <param name="optionKey">The key of the option to obtain.</param>
        /// <returns>The value of the specified option.</returns>
        public override object GetSaveOption(object optionKey)
        {
            // The key can be a string name or a Type; either form is matched, and anything else
            // falls through to the base options.
            string optionString = optionKey as string;
            System.Type optionType = optionKey as System.Type;

            if (optionString != null)
            {
                // The name match ignores case and returns the enum name as text, for example
                // "SaveAs", while a Type key returns the enum value itself.
                if (string.Compare("SaveType", optionString, true) == 0)
                {
                    return this.saveType.ToString();
                }
            }
            else if (optionType == typeof(SaveType))
            {
                return this.saveType;
            }

            return base.GetSaveOption(optionKey);
        }
    }
}
