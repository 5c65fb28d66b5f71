/*
 * Delegate shapes for token value lookup, resolve checks and status messages.
 */
namespace Obnevio.BatchProcessor.ComponentModel
{
    public delegate bool StandardTokenValueCallback(string invariantTokenName, object userData, out object tokenValue);
    /// <summary>
    /// Like the standard callback, but it is also given the parser match; the value comes back
    /// through tokenValue.
    /// </summary>
    public delegate bool CustomTokenValueCallback(TokenParserMatch match, string invariantTokenName, object userData, out object tokenValue);
    public delegate bool CustomResolveTokenValueCallback(TokenParserMatch match, string name, object userData, out bool shouldResolve);
    public delegate void PrintMessageCallback(object sender, Interop.BPINTERFACES10Lib.BPStatusMessageType messageType, string message, string processName);
}
