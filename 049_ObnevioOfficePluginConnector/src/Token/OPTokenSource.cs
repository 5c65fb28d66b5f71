using System;

namespace Obnevio.OfficePlugin.Connector.Token
{
    /// <summary>
    /// The sources of token values.
    /// </summary>
    public enum OPTokenSource
    {
        /// <summary>
        /// A fixed string.
        /// </summary>
        FixedString = 0,

        /// <summary>
        /// A system defined property like time.
        /// </summary>
        SystemProperty = 1,

        /// <summary>
        /// The values supplied by text box fields.
        /// </summary>
        FixedTemplateField = 2,

        /// <summary>
        /// The values supplied by a drop-down fields drop down / multiple check boxes in the macro panel.
        /// </summary>
        VariableTemplateField = 3,

        /// <summary>
        /// A custom user defined delegate source.
        /// </summary>
        Delegate = 4,
    };
}
