/*
 * Menu-command contract where one implementation serves several controls; each getter and Action
 * take the control ID to tell them apart.
 */
using System;

using stdole;

namespace Obnevio.OfficePlugin.Operation.Menu
{
    [CLSCompliant(false)]
    public interface IMenuOperation
    {
        bool GetEnabled(string controlId);
        string GetLabel(string controlId);
        IPictureDisp GetImage(string controlId);
        string GetTooltip(string controlId);
        bool GetVisible(string controlId);
        void Action(string controlId);
    }
}
