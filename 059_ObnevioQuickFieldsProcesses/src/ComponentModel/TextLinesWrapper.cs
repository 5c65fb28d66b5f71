using System;
using System.Collections.Generic;
using System.Resources;

namespace Obnevio.QuickFields.Processes.ComponentModel
{
    //Purpose of this class is to convert line values into a display string.
    //A value that is a whole number is prefixed with the single line text,
    //any other value is prefixed with the multiple lines text,
    //if the value is "", will be displayed as "All Lines"
    public static class TextLinesWrapper
    {        
        //return display string
        public static string LinesToString(string lines)
        {
            // Null and "" both mean every line.
            if (string.IsNullOrEmpty(lines))
            {
                return Resources.AllLines;
            }
            else
            {
                int i;
                // Only a whole number counts as a single line, e.g. "3" becomes Resources.Line +
                // "3"; "1-3" becomes Resources.Lines + "1-3".
                if(int.TryParse(lines, out i))
                {
                    return Resources.Line + lines;
                }
                else
                {
                    return Resources.Lines + lines;
                }
            }
        }

        //Convert the display string back to the line value
        public static string LinesFromString(string linesDisplay)
        {
            if (linesDisplay == Resources.AllLines)
            {
                return string.Empty;
            }
            else if (linesDisplay.StartsWith(Resources.Lines))
            {
                return linesDisplay.Remove(0, Resources.Lines.Length);
            }
            else if (linesDisplay.StartsWith(Resources.Line))
            {
                return linesDisplay.Remove(0, Resources.Line.Length);
            }
            else
            {
                // Null means the text is not in any format made by LinesToString.
                return null;
            }
        }

    }
}
