using System;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Client for an RFC 3161 timestamp authority.
/// </summary>
public interface ITimeStampAuthority
{
    /// <summary>
    /// Requests a timestamp from a RFC3161 TimeStamp Authority.
    /// </summary>
    /// <param name="data">A byte array that represents the data of the document.</param>
    /// <returns>A byte array that timestamp digital signature </returns>
    byte[] RequestTimestamp(byte[] data);

    /// <summary>
    /// Verifies the digital signature of an encrypted TSA Timestamp message.
    /// </summary>
    /// <param name="digitalTimestamp">The timestamp message response.</param>
    /// <param name="cutoffTime">A DateTime object ensuring the timestamp was issued after this time.</param>
    /// <returns>true if the message timestamp was verified; otherwise, false. </returns>
    bool VerifyTimestamp(IRawTimeStamp digitalTimestamp, DateTime cutoffTime);
}
