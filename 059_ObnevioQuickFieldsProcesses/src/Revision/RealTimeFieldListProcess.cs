/*
 * Declares a revision process, hidden from browsing, whose constructor installs a
 * DataOutputFieldProcessAction as its action and which exposes that action typed through
 * OutputFieldAction. Its PerformAction body is empty, so an event that passes the trigger check
 * runs nothing of its own before the base handling.
 */
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel;
using static Obnevio.QuickFields.Processes.Revision.Design.DataProcessDesigner;
using Obnevio.QuickFields.Runtime.Revision;
using System;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Processes.Revision
{
    [SRDisplayName("RealTimeFieldList_Name")]
    [SRDescription("RealTimeFieldList_Description")]
    [SRBitmap("RealTimeFieldList")]
    [Designer(typeof(DefaultProcessDesigner), typeof(ProcessDesigner))]
    [Browsable(false)]
    public class RealTimeFieldListProcess : DataRevisionProcess
    {
        #region Ctor & Properties
        public RealTimeFieldListProcess()
        {
            this.Action = new DataOutputFieldProcessAction();
        }

        [Browsable(false)]
        public DataOutputFieldProcessAction OutputFieldAction
        {
            // The cast throws if Action has been replaced by any other DataProcessAction type,
            // such as the plain action that ResetProperties installs.
            get { return (DataOutputFieldProcessAction)base.Action; }
        }

        #endregion

        #region Public Methods

        protected override RevisionProcess CreateNewInstance()
        {
            return new RealTimeFieldListProcess();
        }

        #endregion

        #region Protected and Private Methods
        protected override void PerformAction(ISessionItem item, IFieldEvent fieldEvent)
        {
        }
        #endregion
    }
}
