/*
 * Declares a callback reporting a warning about an XML node, with message and exception.
 */
using System;
using System.Xml;

namespace Obnevio.DocumentServices
{
    internal delegate void WarningOccurs(XmlNode node, string message, Exception e);
}
