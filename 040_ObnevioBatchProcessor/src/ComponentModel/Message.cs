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
    Help,
    /// <summary>A capture driver's own action; the information value tells which, e.g. a <see cref="TransferActionMessage"/>.</summary>
    DriverAction
}

/// <summary>
/// The transfer actions of the repository capture driver, passed as the information value of a
/// <see cref="Message.DriverAction"/> message: begin, then tokens and documents, then end.
/// </summary>
public static class TransferActionMessage
{
    public const int SELDEVEX_TransferBegin = 1;
    public const int SELDEVEX_TransferTokenReset = 2;
    public const int SELDEVEX_TransferToken = 3;
    public const int SELDEVEX_TransferDocument = 4;
    public const int SELDEVEX_TransferEnd = 5;
}

public delegate void MessageHandler( object sender, MessageArgs e );

public delegate void SessionMessageEventHandler( object source, SessionMessageArgs e );
