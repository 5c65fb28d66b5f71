/*
 * Routes each Ribbon callback to the operation registered for the calling control's Id, which is
 * looked up in the collection given to the constructor. Every getter gets the operation from
 * GetOperation and forwards the call to it. When GetOperation yields null, the text getters return
 * an empty string, GetImage returns null, GetEnabled and GetVisible return false, and Action does
 * nothing. No state is held beyond that collection.
 */
using System.Windows.Forms;
using Microsoft.Office.Core;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Operation;
namespace Obnevio.OfficePlugin
{
    internal class SellaDexRibbonWrapper : ISellaDexRibbon
    {
        #region =================================================== Fields ===================================================
        /// <summary>
        /// Set once in the constructor and may be null; GetOperation checks it, so a null
        /// collection gives every control its default values instead of throwing.
        /// </summary>
        ILfRibbonOperationCollection _opCollection;
        #endregion

        #region =================================================== Public Constructors ===================================================
        public SellaDexRibbonWrapper(ILfRibbonOperationCollection opCollection)
        {
            _opCollection = opCollection;
        }
        #endregion

        #region =================================================== IRibbon Methods ===================================================
        public string GetContent(object RibbonControl)
        {
            IRibbonControl ribbonControl = RibbonControl as IRibbonControl;
            ILfRibbonOperation op = GetOperation(ribbonControl.Id);
            if (op != null)
                return op.GetContent();
            // With no matching operation the control shows no content, so the Ribbon still gets a
            // non-null string.
            return string.Empty;
        }

        public string GetDescription(object RibbonControl)
        {
            IRibbonControl ribbonControl = RibbonControl as IRibbonControl;
            ILfRibbonOperation op = GetOperation(ribbonControl.Id);
            if (op != null)
                return op.GetDescription();
            return string.Empty;
        }

        public bool GetEnabled(object RibbonControl)
        {
            IRibbonControl ribbonControl = RibbonControl as IRibbonControl;
            ILfRibbonOperation op = GetOperation(ribbonControl.Id);
            if (op != null)
                return op.GetEnabled();
            // A control with no registered operation is reported as disabled.
            return false;
        }

        public string GetLabel(object RibbonControl)
        {
            IRibbonControl ribbonControl = RibbonControl as IRibbonControl;
            ILfRibbonOperation op = GetOperation(ribbonControl.Id);
            if (op != null)
                return op.GetLabel();
            return string.Empty;
        }

        public object GetImage(object RibbonControl)
        {
            IRibbonControl ribbonControl = RibbonControl as IRibbonControl;
            ILfRibbonOperation op = GetOperation(ribbonControl.Id);
            if (op != null)
                return op.GetImage();
            return null;
        }

        public string GetSupertip(object RibbonControl)
        {
            IRibbonControl ribbonControl = RibbonControl as IRibbonControl;
            ILfRibbonOperation op = GetOperation(ribbonControl.Id);
            if (op != null)
                return op.GetSupertip();
            return string.Empty;
        }

        public bool GetVisible(object RibbonControl)
        {
            IRibbonControl ribbonControl = RibbonControl as IRibbonControl;
            ILfRibbonOperation op = GetOperation(ribbonControl.Id);
            if (op != null)
                return op.GetVisible();
            // Returning false hides any control with no registered operation, so the Ribbon shows
            // only controls the collection knows about.
            return false;
        }

        public void Action(object RibbonControl)
        {
            IRibbonControl ribbonControl = RibbonControl as IRibbonControl;
            ILfRibbonOperation op = GetOperation(ribbonControl.Id);
            // Clicking a control with no operation is silently ignored.
            if (op != null)
                op.Action();
        }
        #endregion

        #region =================================================== Private Methods ===================================================

        /// <summary>
        /// Looks the operation up again on every callback, with no caching here; a null collection
        /// returns null, which sends each caller to its default branch.
        /// </summary>
        private ILfRibbonOperation GetOperation(string controlId)
        {
            if (_opCollection != null)
                return _opCollection.GetOperation(controlId);
            return null;
        }
        #endregion

    }
}
