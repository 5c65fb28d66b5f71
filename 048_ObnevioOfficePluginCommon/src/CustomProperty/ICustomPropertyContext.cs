/*
 * Declares flag options for reading custom property values and an interface that lists
 * definitions, finds one by id or name, and reads a value by id.
 */
using Obnevio.OfficePlugin.Base;
using System.Collections.Generic;

namespace Obnevio.OfficePlugin.Common.CustomProperty
{
    /// <summary>
    /// Bits combine with OR; None sets none.
    /// </summary>
    [System.Flags]
    public enum CustomPropertyValueOptions
    {
        None = 0,
        LastModifiedNow = 0x00000001,
        UseNextVersion = 0x00000002
    }
    public interface ICustomPropertyContext
    {
        IEnumerable<CustomPropertyDefinition> GetDefinitionsOfDocument();
        IEnumerable<CustomPropertyDefinition> GetAllDefinitions(bool builtInOnly);
        CustomPropertyDefinition GetDefinition(string definitionId);
        string GetValue(string definitionId, CustomPropertyValueOptions options);
        CustomPropertyDefinition GetDefintionFromInvarabileName(string name);
    }
}
