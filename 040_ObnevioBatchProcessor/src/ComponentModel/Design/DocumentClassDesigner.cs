using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class DocumentClassDesigner : BPTypedItemDesigner<DocumentClass>
    {
        #region BPDesignerItem overrides

        /// <summary>
        /// DocumentClass supports sample image viewing
        /// </summary>
        public override bool SupportsSampleImageViewing
        {
            get { return true; }
        }

        #endregion

        #region Base Class overrides

        /// <summary>
        /// Handles validation at the property set level
        /// </summary>
        /// <param name="property">The property name whose value has been changed</param>
        /// <param name="newValue">The new value of the property whose value has been changed</param>
        /// <param name="validationErrors">Add validation error messages to this parameter </param>
        /// <returns>If false, the changed property assigned value will rejected.</returns>
        protected override bool OnValidateProperty(string property, object newValue, List<string> validationErrors)
        {
            string errorString;
            // Only the Name property is validated here; every other property change is accepted.
            if (property == "Name" && !ValidateName(newValue as string, out errorString))
            {
                validationErrors.Add(errorString);
                return false;
            }
            return true;
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Returns the friendly name of a property
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static string GetPropertyDisplayName(string propertyName)
        {
            if (propertyName == "DocumentLength")
            {
                return Resources.DocumentLength_DisplayName;
            }
            else if (propertyName == "Count")
            {
                return Resources.Count_DisplayName;
            }
            else if (propertyName == "SendingDocumentOptions")
            {
                return Resources.SendingDocumentOptions_DisplayName;
            }
            return propertyName;
        }

        /// <summary>
        /// //Validates a name such as document class or workflow rule
        /// </summary>
        /// <param name="newName">proposed new name</param>
        /// <param name="validationError">error will be placed in here in case the routine fails</param>
        /// <returns></returns>
        public static bool ValidateName(string newName, out string validationError)
        {
            // The general name rules run first, so a name they reject never reaches the duplicate
            // lookup.
            if (!Document.ValidateName(newName, out validationError))
            {
                return false;
            }
            // The duplicate check is skipped when there is no session or class manager, so the
            // name then passes on the general rules alone.
            if (BPManager.Instance.CurrentSession != null
                && BPManager.Instance.CurrentSession.ClassManager != null
                && BPManager.Instance.CurrentSession.ClassManager.FindDocumentClass(newName) != null)
            {
                validationError = ER.GetValidationError(901, newName);
                return false;
            }
            // On success the out value is reset to null, so callers can rely on it being empty.
            validationError = null;
            return true;
        }

        /// <summary>
        /// Returns a name to use as the default name when a new document class is created.
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultName()
        {
            return GetUniqueName(Resources.DefaultDocumentClassName);
        }

        public static string GetUniqueName(string proposedName)
        {
            return GetUniqueName(proposedName, false);
        }

        /// <summary>
        /// Returns a unique document class name
        /// </summary>
        /// <param name="proposedName"></param>
        /// <returns></returns>
        public static string GetUniqueName(string proposedName, bool useCopyFormat)
        {
            // With no session or class manager there is nothing to compare against, so the
            // proposed name is returned unchanged.
            if (BPManager.Instance.CurrentSession == null || BPManager.Instance.CurrentSession.ClassManager == null)
            {
                return proposedName;
            }
            int i = 0; //suffix number
            string testName = proposedName;
            bool done = true;
            // Loops until a candidate is found that no existing document class uses; each
            // candidate is built from the original proposed name, never from the previous
            // candidate.
            do
            {
                done = true;
                if (BPManager.Instance.CurrentSession.ClassManager.FindDocumentClass(testName) != null)
                {
                    //Name test wasn't successful
                    done = false;
                    i++;
                    if (useCopyFormat)
                    {
                        // In copy format the first clash uses CopyFormat without a number and
                        // later clashes pass i, so the second clash yields number 2.
                        if (i == 1)
                        {
                            testName = string.Format(Resources.CopyFormat, proposedName);
                        }
                        else
                        {
                            testName = string.Format(Resources.CopyFormat2, proposedName, i);
                        }
                    }
                    else
                    {
                        // In plain format the number is i + 1, so the first alternative carries 2,
                        // the next 3, and so on.
                        testName = string.Format(Resources.DuplicateNameFormat, proposedName, i + 1);
                    }
                }
            } while (!done);

            return testName;
        }

        #endregion

    }
}
