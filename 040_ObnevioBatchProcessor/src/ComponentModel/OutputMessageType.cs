namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Color coding options.
/// </summary>
public enum OutputMessageType
{
	/// <summary>
	/// Each value pairs with a color in IOutputViewTheme: Error, Warning, Normal, Token.
	/// </summary>
	Error,
	Warning,
	Normal,
	Token
}
