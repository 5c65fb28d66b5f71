/*
 * Combinable bit flags for content stream behaviour; Default sets none.
 */
using System;

namespace Obnevio.HttpClient
{
    [Flags]
    public enum ContentStreamOptions
    {
        None = 0,
        Default = None,
        UseFileStreamForLargeFile = 1,
        /// <summary>
        /// Powers of two, so values OR together without overlap.
        /// </summary>
        Compressed = 2,
    }
}
