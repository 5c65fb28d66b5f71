/*
 * Tip rule that warns when a rotation process comes after an annotation process in the same list.
 * It checks from both sides: a non-paged rotation item scans the list for an annotation process
 * ahead of it, and an annotation item scans for any rotation process after it. Position is found
 * by reference equality against the list returned by GetProcessList.
 */
using System.Collections.Generic;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Tips
{
    class NoAnnotationRotationTip : BPTipRule
    {
        List<string> annotationProcesses = new List<string>();
        List<string> rotateProcesses = new List<string>();

        public NoAnnotationRotationTip()
            : base("NoAnnotationRotationTip")
        {
            annotationProcesses.Add("AutoAnnotateProcessProxy");
            annotationProcesses.Add("AutoAnnotatePagedProcessProxy");
            annotationProcesses.Add("FixedAnnotationProcessProxy");
            annotationProcesses.Add("FixedAnnotationPagedProcessProxy");

            rotateProcesses.Add("RotateProcessProxy");
            rotateProcesses.Add("RotatePagedProcessProxy");
        }

        public override bool CheckTip(ISessionItem parent, ISessionItem item, int index)
        {
            // If this isn't a process, return
            if (!IsProcess(item))
            {
                return false;
            }

            // A paged rotation item falls to the else branch, where it matches no annotation type
            // and returns false. A paged rotation after an annotation is still caught when the
            // annotation item itself is checked.
            if (item.ItemType != SessionItemType.PagedProcess && IsProcessType(item, rotateProcesses))
            {
                // If this process is after an annotation process
                foreach (ProcessProxy process in GetProcessList(parent, false))
                {
                    // Reaching the item first means no annotation precedes it. Example: for
                    // [FixedAnnotation, Rotate], checking Rotate meets FixedAnnotation first and
                    // returns true.
                    if (item == process)
                    {
                        return false;
                    }
                    else
                    {
                        if (IsProcessType(process, annotationProcesses))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (IsProcessType(item, annotationProcesses))
                {
                    // If this process is before any rotation process
                    List<ProcessProxy> procList = GetProcessList(parent, false);

                    // Skips entries until the item itself is seen; after that, any rotation type,
                    // paged or not, gives true.
                    bool isBefore = true;
                    foreach (ProcessProxy process in procList)
                    {
                        if (isBefore)
                        {
                            if (item == process)
                            {
                                isBefore = false;
                            }
                        }
                        else if (IsProcessType(process, rotateProcesses))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public override string GetTipMessage()
        {
            return Resources.TipNoAnnotationRotation;
        }

        /// <summary>
        /// The answer depends on list order, which a move changes.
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
