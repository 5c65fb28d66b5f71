/*
 * Describes one custom value for a designer: its text, visibility and default value, plus edit
 * control, converter and editor types, each paired with a Supports flag.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public interface ICustomValueDescriptor
    {
        string Description { get; }

        string DisplayName { get; }

        bool Visible { get; }

        object DefaultValue { get; }

        Type EditControl { get; }

        bool SupportsEditControl { get; }

        Type Converter { get; }

        bool SupportsConverter { get; }

        Type Editor { get; }

        bool SupportsEditor { get; }
    }
}
