/*
 * Post-process designer that opts into custom theming and returns a single ConfigurationTheme,
 * held in a static field and shared by every instance.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    internal class QFPostProcessesDesigner : PostProcessDesigner
    {
        public override bool SupportCustomTheme => true;
        private static ConfigurationTheme theme = new ConfigurationTheme();
        public override BPTheme CustomTheme => theme;
    }
}
