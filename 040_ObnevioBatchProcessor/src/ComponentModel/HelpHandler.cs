using System;
using BPINTERFACES81Lib;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Delegate for adding and removing listeners for help requests.
    /// </summary>
    /// <param name="dialog">The current dialog causing the help to be invoked.</param>
    /// <param name="context">The object the dialog is working with.</param>
    public delegate void HelpHandler(DialogExTypeEnum dialog, object context);

}
