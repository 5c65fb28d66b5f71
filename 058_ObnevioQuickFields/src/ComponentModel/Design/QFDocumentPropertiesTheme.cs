/*
 * Configuration theme whose panel container, panel, title and title gradient colours all return
 * the same orange container background; every other setting comes from ConfigurationTheme.
 */
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class QFDocumentPropertiesTheme : ConfigurationTheme
    {
        protected override Color PanelContainerBackColor { get { return ContainerBackgroundOrange; } }

        protected override Color PanelBackColor { get { return ContainerBackgroundOrange; } }

        protected override Color TitleBackColor { get { return ContainerBackgroundOrange; } }

        protected override Color TitleGradientColor { get { return ContainerBackgroundOrange; } }
    }
}
