using System;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Internal service to request publishing.
/// </summary>
public interface IBPPublisher
{
    /// <summary>
    /// Same writer-plus-provider shape as ISessionXmlSerialize.WriteXml.
    /// </summary>
    void Publish( XmlWriter writer, IServiceProvider provider );
}
