namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// The type of task of the Open document when the add-in startup
    /// </summary>
    public enum ScheduleTaskType
    {
        /// <summary>
        /// No task scheduled
        /// </summary>
        None,

        /// <summary>
        /// Run Save As
        /// </summary>
        SaveAs,

        /// <summary>
        /// Run Checkin
        /// </summary>
        CheckIn,

        /// <summary>
        /// Focus and prompt force read only. Application will crash if bring up modal message box when open file
        /// in Excel and Power Point. 
        /// </summary>
        ForceReadOnly,
        
        /// <summary>
        /// Focus and prompt UF checkout by other users. Application will crash if bring up modal message box when open file
        /// in Excel and Power Point.
        /// </summary>
        CheckOutByOthers
    }
}
