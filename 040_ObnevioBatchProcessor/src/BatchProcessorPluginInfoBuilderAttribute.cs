using System;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Describes a Batch Processor plug-in assembly (name, description, version) and which token groups it
    /// brings, as the UI plug-in declares it on its assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class BatchProcessorPluginInfoBuilderAttribute : Attribute
    {
        private readonly string name;
        private readonly string description;

        public BatchProcessorPluginInfoBuilderAttribute(string name, string description)
        {
            this.name = name;
            this.description = description;
        }

        public string Name { get { return this.name; } }

        public string Description { get { return this.description; } }

        public string Version { get; set; }

        public bool IncludesLtfsTokens { get; set; }

        public bool IncludesNameTokens { get; set; }

        public bool IncludesSourceDirectoryTokens { get; set; }
    }
}
