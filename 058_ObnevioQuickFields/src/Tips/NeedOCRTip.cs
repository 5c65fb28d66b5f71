/*
 * Tip rule that fires when a process which reads batch text sits in a process list with no OCR
 * process, and names that process in the message. CheckTip records the name in currentProcessName,
 * so GetTipMessage must follow a CheckTip that returned true.
 */
using System;
using System.Collections.Generic;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Tips
{
    class NeedOCRTip : BPTipRule
    {
        private string currentProcessName;
        List<string> textProcesses = new List<string>();

        public NeedOCRTip()
            : base("NeedOCRTip")
        {
            // These are compared against item.GetType().Name as exact runtime type names, so a
            // subclass or a differently named proxy does not match.
            textProcesses.Add("AutoAnnotateProcessProxy");
            textProcesses.Add("AutoAnnotatePagedProcessProxy");
            textProcesses.Add("TextSubProcessProxy");
            textProcesses.Add("TextSubPagedProcessProxy");
            textProcesses.Add("TextIdentificationProcessProxy");
        }

        public override bool CheckTip(ISessionItem parent, ISessionItem item, int index)
        {
            if (!IsProcess(item))
            {
                return false;
            }

            // Only want to warn about processes that would use batch text
            if (textProcesses.Contains(item.GetType().Name) == false)
            {
                return false;
            }

            // A parent that is not a ProcessList gives false.
            ProcessList procList = parent as ProcessList;
            if (procList != null)
            {
                if (!procList.ContainsOcrProcess())
                {
                    currentProcessName = ((ProcessProxy)item).Name;
                    return true;
                }
            }

            return false;
        }

        public override string GetTipMessage()
        {
            return String.Format(Resources.TipNeedOCR, currentProcessName);
        }
    }
}
