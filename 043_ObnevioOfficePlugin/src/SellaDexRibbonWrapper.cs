/*
 * Routes Office ribbon callbacks to operation objects chosen by the calling control's Id. Each
 * public callback casts its argument to IRibbonControl, looks up an operation through GetOperation
 * and forwards the call to it. If no operation is found, the callback falls back to a default: an
 * empty string, false or null, and Action does nothing. The operation collection is set once, in
 * the constructor, and is read on every callback.
 */
using System;

namespace Obnevio.OfficePlugin
{
    class SellaDexRibbonWrapper:ISellaDexRibbon
    {
        /// <summary>
        /// Lookup source for operations keyed by control Id. It may be null, and then every
        /// callback returns its fallback value.
        /// </summary>
        private ILfRibbonOperationCollection _opCollection;
        
        /// <summary>
        /// Stores the collection as given, with no null check, so a null here is handled later by
        /// GetOperation.
        /// </summary>
        public SellaDexRibbonWrapper(ILfRibbonOperationCollection opCollection)
        {
            _opCollection = opCollection;
        }
        #region ISellaDexRibbon Members

        public string GetContent(object RibbonControl)
        {
            // The argument must be an IRibbonControl: for any other object, `as` yields null and
            // reading Id on the next line throws NullReferenceException.
            Microsoft.Office.Core.IRibbonControl ribbonControl = RibbonControl as Microsoft.Office.Core.IRibbonControl;
            ILfRibbonOperation operation = GetOperation(ribbonControl.Id);
            if (operation != null)
            {
                return operation.GetContent();
            }
            // When no operation is found for this Id, the ribbon gets an empty string.
            return String.Empty;
        }

        public string GetDescription(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl ribbonControl = RibbonControl as Microsoft.Office.Core.IRibbonControl;
            ILfRibbonOperation operation = GetOperation(ribbonControl.Id);
            if (operation != null)
            {
                return operation.GetDescription();
            }
            return String.Empty;
        }

        public bool GetEnabled(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl ribbonControl = RibbonControl as Microsoft.Office.Core.IRibbonControl;
            ILfRibbonOperation operation = GetOperation(ribbonControl.Id);
            if (operation != null)
            {
                return operation.GetEnabled();
            }
            // When no operation is found, the control is reported as disabled.
            return false;
        }

        public string GetLabel(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl ribbonControl = RibbonControl as Microsoft.Office.Core.IRibbonControl;
            ILfRibbonOperation operation = GetOperation(ribbonControl.Id);
            if (operation != null)
            {
                return operation.GetLabel();
            }
            return String.Empty;
        }

        public object GetImage(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl ribbonControl = RibbonControl as Microsoft.Office.Core.IRibbonControl;
            ILfRibbonOperation operation = GetOperation(ribbonControl.Id);
            if (operation != null)
            {
                return operation.GetImage();
            }
            // When no operation is found, no image is supplied.
            return null;
        }

        public string GetSupertip(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl ribbonControl = RibbonControl as Microsoft.Office.Core.IRibbonControl;
            ILfRibbonOperation operation = GetOperation(ribbonControl.Id);
            if (operation != null)
            {
                return operation.GetSupertip();
            }
            return String.Empty;
        }

        public bool GetVisible(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl ribbonControl = RibbonControl as Microsoft.Office.Core.IRibbonControl;
            ILfRibbonOperation operation = GetOperation(ribbonControl.Id);
            if (operation != null)
            {
                return operation.GetVisible();
            }
            // When no operation is found, the control is reported as hidden.
            return false;
        }

        public void Action(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl ribbonControl = RibbonControl as Microsoft.Office.Core.IRibbonControl;
            ILfRibbonOperation operation = GetOperation(ribbonControl.Id);
            // When no operation is found, the click is ignored without any error.
            if (operation != null)
            {
                operation.Action();
            }
        }

        #endregion

        /// <summary>
        /// Returns null when the collection is null; otherwise it returns whatever the collection
        /// gives for this Id, and every callback treats a null result as having no operation.
        /// </summary>
        private ILfRibbonOperation GetOperation(string controlId)
        {
            if (_opCollection != null)
            {
                return _opCollection.GetOperation(controlId);
            }
            return null;
        }
    }
}
