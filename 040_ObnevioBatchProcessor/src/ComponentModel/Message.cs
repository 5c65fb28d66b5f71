namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Message kinds; None, the zero value, is what an unset field holds.
/// </summary>
public enum Message
{
    None,
    Error,
    Warning,
    Info,
    Help
}

public delegate void MessageHandler( object sender, MessageArgs e );

public delegate void SessionMessageEventHandler( object source, SessionMessageArgs e );
