using System;

namespace Obnevio.FieldsViewer.Controls
{
    // The core library's markers of the same names are internal to it; TokenFunction marks its members with these.

    /// <summary>
    /// Marks a token function that turns a multi-value token into one value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class MultiToSingleTokenFunctionAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a token function that turns one value into several.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class SingleToMultiTokenFunctionAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a token function that works on every value of a multi-value token, not on the single string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class MultiValueTokenOperationAttribute : Attribute
    {
    }
}
