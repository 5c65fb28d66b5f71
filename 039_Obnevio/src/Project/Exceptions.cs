using System;

namespace Obnevio.Project
{
    /// <summary>
    /// Represents the method called with an exception; sender identifies the object reporting it.
    /// </summary>
    public delegate void ExceptionOccurredDelegate(object sender, Exception exception);

    /// <summary>
    /// Represents the method that is called when a license conflict with another machine is detected.
    /// </summary>
    /// <param name="sender">The object that detected the conflict.</param>
    /// <param name="conflictingIP">The address of the conflicting machine.</param>
    public delegate void LicenseConflictExistsDelegate(object sender, string conflictingIP);
}
