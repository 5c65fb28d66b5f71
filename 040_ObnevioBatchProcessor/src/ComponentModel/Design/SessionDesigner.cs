/*
 * Validates session properties in the designer. Only Name is checked, through ValidateName, which
 * adds the platform's invalid file name characters to the general name rules of Document.
 */
using Obnevio.BatchProcessor.ComponentModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Obnevio.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class SessionDesigner : BPItemDesigner
    {
        protected override bool OnValidateProperty(string property, object newValue, List<string> validationErrors)
        {
            string newError;
            if (property == "Name" && !ValidateName(newValue as string, out newError))
            {
                validationErrors.Add(newError);
                return false;
            }

            // Properties other than Name are always accepted here.
            return true;
        }

        public static bool ValidateName(string newName, out string validationError)
        {
            List<string> characters = new List<string>();
            StringBuilder prohibitedChars = new StringBuilder();
            
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                characters.Add(c.ToString());

                // Characters below code 34 in the returned set are control characters; they are
                // still rejected but left out of the listed characters in the message.
                if (c >= 34)
                {
                    if (prohibitedChars.Length > 0)
                    {
                        prohibitedChars.Append(' ');
                    }

                    prohibitedChars.Append(c);
                }
            }

            if (!Document.ValidateName(newName, out validationError))
            {
                // A generic prohibited-characters error from Document is replaced by error 905,
                // which also lists the file name characters gathered above.
                if (validationError == ER.GetValidationError(906, Resources.ProhibitedCharacters))
                {
                    validationError = ER.GetValidationError(905, prohibitedChars.ToString(), Resources.ProhibitedCharacters);
                }
                return false;
            }

            foreach (string c in characters)
            {
                // For example, the name "a/b" fails here because '/' is an invalid file name
                // character.
                if (newName.Contains(c))
                {
                    validationError = ER.GetValidationError(905, prohibitedChars.ToString(), Resources.ProhibitedCharacters);
                    return false;
                }
            }

            validationError = null;

            return true;
        }
    }
}
