/*
 * Contract for one UI command: getters supply its texts, image and state, and Action runs it,
 * optionally setting cancelDefault.
 */
using System;

using stdole;

namespace Obnevio.OfficePlugin.Operation
{
    [CLSCompliant(false)]
    public interface IOperation
    {
        string GetContent();

        string GetDescription();

        bool GetEnabled();

        string GetLabel();

        IPictureDisp GetImage();

        string GetSupertip();

        bool GetVisible();

        void Action();
        
        void Action(ref bool cancelDefault);
    }
}
