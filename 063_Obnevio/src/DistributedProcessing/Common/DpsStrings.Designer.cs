namespace Obnevio.DistributedProcessing.Common
{
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DpsStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DpsStrings()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obnevio.DistributedProcessing.Common.DpsStrings", typeof(DpsStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This node is not configured to do this operation..
        /// </summary>
        internal static string NodeNotConfiguredToDoOperationErrorMessage
        {
            get
            {
                return ResourceManager.GetString("NodeNotConfiguredToDoOperationErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Authentication without encryption is not supported. Choose an encryption mode together with authentication..
        /// </summary>
        internal static string SettingCommunicationSettingsWithAuthButNoEncryptionNotSupportedErrorMessage
        {
            get
            {
                return ResourceManager.GetString("SettingCommunicationSettingsWithAuthButNoEncryptionNotSupportedErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encryption without authentication is not supported. Turn on authentication together with encryption..
        /// </summary>
        internal static string SettingCommunicationSettingsWithEncryptionButNoAuthNotSupportedErrorMessage
        {
            get
            {
                return ResourceManager.GetString("SettingCommunicationSettingsWithEncryptionButNoAuthNotSupportedErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The SSL configuration is incorrect: a server certificate thumbprint is required..
        /// </summary>
        internal static string SslConfigurationIncorrectErrorMessage
        {
            get
            {
                return ResourceManager.GetString("SslConfigurationIncorrectErrorMessage", resourceCulture);
            }
        }
    }
}
