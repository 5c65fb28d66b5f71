namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Color coding options.
/// </summary>
public enum OutputMessageType
{
	/// <summary>
	/// Each value pairs with a color in IOutputViewTheme: Error, Warning, Information, Token,
	/// ProcessingSummary, ProcessName. The output views add one color per value in this order and
	/// index them by value, so no value has a second name.
	/// </summary>
	Error,
	Warning,
	Information,
	Token,
	ProcessingSummary,
	ProcessName,
	Success
}

