using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;

namespace Obnevio.QuickFields.Processes.Designers
{
    /// <summary>
    /// Represents a designer for TokenAssigner Processes.
    /// </summary>
    public class TokenAssignerProcessDesigner : ProcessDesigner
    {
        /// <summary>
        /// Allows the item to be changed before it is pasted.
        /// </summary>
        /// <param name="originalItem"></param>
        /// <param name="newItem"></param>
        /// <param name="targetItem"></param>
        /// <param name="index"></param>
        /// <param name="fromCopy"></param>
        /// <param name="fromDrag"></param>
        /// <param name="hasChanged"></param>
        /// <returns></returns>
        public override bool ProcessPastedItem(ISessionItem originalItem, ref ISessionItem newItem, ISessionItem targetItem, int index, bool fromCopy, bool fromDrag, ref bool hasChanged)
        {
            // The conversion check runs first, so a rejected paste never renames tokens.
            if (!this.IsConversionAllowed(originalItem, targetItem))
            {
                BPManager.ShowMessageBox(Resources.ProcessConversionNotAllowed, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            if (fromCopy)
            {
                //Prevent token name collisions.
                TokenAssignerProcessProxy newProxy = (TokenAssignerProcessProxy)newItem;
                List<string> tokenNames = new List<string>();

                // Names of all current tokens are gathered so the pasted copy gets names that
                // collide with none of them, compared case-insensitively.
                foreach (Token existingToken in TokenHelper.GetAllTokens())
                {
                    tokenNames.Add(existingToken.Name);
                }
                foreach (Obnevio.QuickFields.Processes.ComponentModel.CreateTokenInformation token in newProxy.AssignedTokens)
                {
                    if (token.IsExistingToken == false)
                    {
                        token.TokenName = token.TokenName.Uniquify(tokenNames, false, true, true, StringComparison.CurrentCultureIgnoreCase);
                        // Each new name is added to the list so that two copied entries cannot end
                        // up with the same name.
                        tokenNames.Add(token.TokenName);
                    }
                }
            }
            return base.ProcessPastedItem(originalItem, ref newItem, targetItem, index, fromCopy, fromDrag, ref hasChanged);
        }

        /// <summary>
        /// Gets a value indicating if the conversion is allowed.
        /// </summary>
        /// <param name="originalItem"></param>
        /// <param name="newItem"></param>
        /// <returns></returns>
        private bool IsConversionAllowed(ISessionItem originalItem, ISessionItem newItem)
        {
            ProcessCategoryTypes originalCategory;
            // Only the category out-values are used; the returned factories are discarded.
            GetConversionTargetProcessFactory(originalItem, out originalCategory);
            ProcessCategoryTypes newCategory;
            GetConversionTargetProcessFactory(newItem, out newCategory);

            //Processes and preprocesses cannot be pasted into identification folders
            if (originalCategory == ProcessCategoryTypes.Process ||
                originalCategory == ProcessCategoryTypes.Preprocess)
            {
                // Pastes in any other direction are allowed, including identification into process
                // or preprocess.
                if (newCategory == ProcessCategoryTypes.Identification)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
