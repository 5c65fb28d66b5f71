/*
 * Routes Office ribbon callbacks to operation objects chosen by the id of the ribbon control that
 * raised them. Each callback reads the control's Id and looks up an operation through GetOperation
 * and the injected collection, then forwards the call to that operation. When no operation is
 * found, the text callbacks return an empty string, GetImage returns null, GetEnabled and
 * GetVisible return false, and Action does nothing. The wrapper keeps no state of its own beyond
 * the collection.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common;
using Obnevio.OfficePlugin.UI;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using System;

namespace Obnevio.OfficePlugin
{
    class SellaDexRibbonWrapper : ISellaDexRibbon
    {
        /// <summary>
        /// May be null; GetOperation then returns null, so every callback falls back to its default
        /// value.
        /// </summary>
        ILfRibbonOperationCollection _opCollection;

        public SellaDexRibbonWrapper(ILfRibbonOperationCollection opCollection)
        {
            _opCollection = opCollection;
        }

        #region implement ISellaDexRibbon

        public string GetContent(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl control = RibbonControl as IRibbonControl;

            ILfRibbonOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetContent();
            }

            return string.Empty;
        }

        public string GetDescription(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl control = RibbonControl as IRibbonControl;

            ILfRibbonOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetDescription();
            }

            return string.Empty;
        }

        /// <summary>
        /// A control with no matching operation is reported as disabled.
        /// </summary>
        public bool GetEnabled(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl control = RibbonControl as IRibbonControl;

            ILfRibbonOperation op = GetOperation(control.Id);
            return op != null ? op.GetEnabled() : false;
        }

        public string GetLabel(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl control = RibbonControl as IRibbonControl;

            ILfRibbonOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetLabel();
            }

            return string.Empty;
        }

        public object GetImage(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl control = RibbonControl as IRibbonControl;

            ILfRibbonOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetImage();
            }

            return null;
        }

        public string GetSupertip(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl control = RibbonControl as IRibbonControl;

            ILfRibbonOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetSupertip();
            }

            return string.Empty;
        }

        /// <summary>
        /// A control with no matching operation is reported as hidden, so the ribbon does not show
        /// it.
        /// </summary>
        public bool GetVisible(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl control = RibbonControl as IRibbonControl;

            ILfRibbonOperation op = GetOperation(control.Id);
            return op != null ? op.GetVisible() : false;
        }

        /// <summary>
        /// Runs the operation mapped to the clicked control; an unmapped control is ignored.
        /// </summary>
        public void Action(object RibbonControl)
        {
            Microsoft.Office.Core.IRibbonControl control = RibbonControl as IRibbonControl;

            ILfRibbonOperation op = GetOperation(control.Id);
            if (op != null)
            {
                op.Action();
            }
        }

        /// <summary>
        /// Single lookup point for all the callbacks: returns null when there is no collection,
        /// otherwise whatever the collection returns for this id.
        /// </summary>
        private ILfRibbonOperation GetOperation(string controlId)
        {
            if (_opCollection != null)
            {
                return _opCollection.GetOperation(controlId);
            }

            return null;
        }

        #endregion

    }
}
