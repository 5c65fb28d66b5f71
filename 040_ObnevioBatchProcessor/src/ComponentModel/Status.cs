/*
 * Status kinds, none or progress, with a StatusArgs handler delegate.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public enum Status
	{
		None,
		Progress
	}

public delegate void StatusHandler( object sender, StatusArgs e );
