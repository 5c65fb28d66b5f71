using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// Lists the possible properties that can be obtained or modified.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum ServicePropertyCode
    {
        /// <summary>
        /// GetProperty returns LanguageItem data for this code.
        /// </summary>
        [EnumMember]
        AvailableLanguages = 1
    }
}
