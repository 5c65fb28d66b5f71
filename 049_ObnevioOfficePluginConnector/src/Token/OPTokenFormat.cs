namespace Obnevio.OfficePlugin.Connector.Token
{
    /// <summary>
    /// The names of the different options supported in tokens for control plug-ins.
    /// The <see cref="PaneOptions"/> for the <see cref="IOPTaskPane"/> are not included
    /// at this time, and must be determined another way (for example, by constants).
    /// </summary>
    public enum OPTokenFormat
    {
        /// <summary>
        /// The default format where the Variable placeholder when a variable is encountered.
        /// {the name of the variable can optionally be present, in which case it is extracted and placed in the <see cref="OPToken.VariableName"/>}
        /// "$".
        /// For instance, when the VariableLabel is "5", a "$foo$" would be followed with "5".
        /// </summary>
        DollarSign = 0,
        /// <summary>
        /// When the Variable placeholder is "%s%" where s is the sole variable name or it is "%" if there are
        /// more than one such Variable in the layout, indicates variables or substitution.
        /// The name of the variable can optionally be present, in which case it is extracted and placed in the variable name"%"
        /// For instance, when the VariableLabel is "5", a "%foo%" would be represented by "5" string.
        /// </summary>
        PercentSign = 1,
    };
}
