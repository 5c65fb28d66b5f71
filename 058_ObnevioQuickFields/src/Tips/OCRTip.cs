/*
 * Tip rule about OCR placement in a process list, with two cases. An OCR item that is not last
 * gives true when no text-using process follows it. A non-OCR item that is last in a list
 * containing OCR gives true, unless it is itself a text-using process, which is left to another
 * rule.
 */
using System;
using System.Collections.Generic;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Tips
{
    class OCRTip : BPTipRule
    {
        private List<string> textProcesses = new List<string>();

        public OCRTip()
            : base("OCRTip")
        {
            textProcesses.Add("AutoAnnotateProcessProxy");
            textProcesses.Add("AutoAnnotatePagedProcessProxy");
            textProcesses.Add("TextSubProcessProxy");
            textProcesses.Add("TextSubPagedProcessProxy");
            textProcesses.Add("TokenizerProcessProxy");
            textProcesses.Add("TokenizerPagedProcessProxy");
            textProcesses.Add("TextIdentificationProcessProxy");
        }

        public override bool CheckTip(ISessionItem parent, ISessionItem item, int index)
        {
            if (!IsProcess(item))
            {
                return false;
            }

            ProcessProxy process = item as ProcessProxy;

            if (parent is ProcessList)
            {
                ProcessList procList = parent as ProcessList;
                if (process.IsOcrProcess)
                {
                    // A single-item list, or an OCR process in the last slot, never warns here.
                    // The index is taken as the item's position in procList, and the scan starts
                    // there, on the OCR item itself. Example: [OCR, Rotate] at index 0 scans OCR,
                    // then Rotate, finds no text type and returns true; [OCR, TextSub] returns
                    // false.
                    if (procList.Count > 1 && index != procList.Count - 1)
                    {
                        for (int i = index; i < procList.Count; i++)
                        {
                            if (textProcesses.Contains(procList[i].GetType().Name))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }
                else
                {
                    // If this is the last process in the list and the process list contains an OCR process
                    if (procList.ContainsOcrProcess() && index == procList.Count - 1)
                    {
                        // If this item is a text process, skip it, as that will be caught by another rule
                        if (textProcesses.Contains(process.GetType().Name) == true)
                        {
                            return false;
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        public override string GetTipMessage()
        {
            return Resources.TipOCR;
        }

        /// <summary>
        /// Position matters in both cases, so a move can change the result.
        /// </summary>
        public override bool CheckOnMove
        {
            get
            {
                return true;
            }
        }
    }
}
