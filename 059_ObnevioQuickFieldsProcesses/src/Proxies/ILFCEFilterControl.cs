/*
 * Contract for an edit control that reads and writes a SELDEVEXFilter and signals when its value
 * or validity changes.
 */
using System;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public interface ILFCEFilterControl
    {
        event EventHandler ValueChanged;
        event EventHandler IsValidChanged;

        bool IsSelected { get; set; }

        bool IsConfigured { get; }

        bool IsValid { get; }

        void GetValue(SELDEVEXFilter value);

        void SetValue(SELDEVEXFilter value);
    }
}
