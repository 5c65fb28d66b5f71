using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents a method that allows for an extensible commit attempt.
    /// </summary>
    /// <param name="args">Event args.</param>
    /// <returns>Return "true" if the commit should succeed, otherwise return "false."</returns>
    public delegate bool MetadataCommitHandler(EventArgs args);

    /// <summary>
    /// Represents a method that allows for a pending delete signature.
    /// </summary>
    /// <param name="args">Event args.</param>
    public delegate void PendingDeleteSignatureHandler(EventArgs args);

    /// <summary>
    /// Represents a method that allows for an extensible show signature attempt.
    /// </summary>
    /// <param name="args">Event args.</param>
    public delegate void ShowSignatureHandler(ShowSignatureEventArgs args);
}
