/*
 * COM-visible dual interface through which outside callers hand a web-access URL to the add-in
 * base for processing.
 */
using System;

using System.Runtime.InteropServices;

namespace Obnevio.OfficePlugin.Operation
{
    [ComVisible(true), Guid("53AC2D11-226D-44C9-9129-E63254BD1FD5"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWebAccessUrlProcessor
    {
        string Process(string url);
    }
}
