using System;
using System.Text;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Looks at the first block of a briefcase: a briefcase that carries the signed-briefcase
    /// marker element (<see cref="LFUtil.SignedBriefcaseMarkerElementName"/>) ends with a
    /// signature trailer, so its end has to be read before it is imported.
    /// </summary>
    internal sealed class BriefcaseReader : IDisposable
    {
        public bool IsReadyForSigning { get; private set; }

        public void Open(byte[] data, int length)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            string text = Encoding.UTF8.GetString(data, 0, Math.Min(length, data.Length));
            string marker = LFUtil.SignedBriefcaseMarkerElementName;
            IsReadyForSigning = text.IndexOf("<" + marker, StringComparison.Ordinal) >= 0
                || text.IndexOf(":" + marker, StringComparison.Ordinal) >= 0;
        }

        public void Dispose()
        {
        }
    }
}
