/*
 * Switches an XmlReader's whitespace handling for the lifetime of this object and puts the old
 * setting back on Dispose. Only an XmlTextReader exposes the setting; any other reader is left
 * untouched.
 */
namespace Obnevio.Serialization;

using System;
using System.Xml;

public class ChangeWhitespaceHandling : IDisposable
{
    private bool canHandleWhiteSpace;

    private XmlReader reader;

    private WhitespaceHandling originalWhitespaceHandling = WhitespaceHandling.None;

    public ChangeWhitespaceHandling(XmlReader reader, WhitespaceHandling whitespaceHandlingToSwitchTo)
    {
        this.reader = reader;

        // For other reader types, CurrentWhitespaceHandling stays None.
        canHandleWhiteSpace = (reader is XmlTextReader);
        CurrentWhitespaceHandling = WhitespaceHandling.None;
        if (canHandleWhiteSpace)
        {
            try
            {
                var xtr = reader as XmlTextReader;
                originalWhitespaceHandling = xtr.WhitespaceHandling;
                xtr.WhitespaceHandling = whitespaceHandlingToSwitchTo;
                CurrentWhitespaceHandling = whitespaceHandlingToSwitchTo;
            }
            catch
            {
                // If the switch fails, Dispose skips the restore, yet the property still reports
                // the requested mode.
                canHandleWhiteSpace = false;
                CurrentWhitespaceHandling = whitespaceHandlingToSwitchTo;
            }
        }
    }

    public WhitespaceHandling CurrentWhitespaceHandling { get; private set; }

    public void Dispose()
    {
        // don't want to throw an exception here
        try
        {
            if (canHandleWhiteSpace && reader is not null && reader is XmlTextReader)
            {
                (reader as XmlTextReader).WhitespaceHandling = originalWhitespaceHandling;
            }
            // Dropping the reference makes a second Dispose skip the restore.
            reader = null;
        }
        catch { }
        GC.SuppressFinalize(this);
    }
}
