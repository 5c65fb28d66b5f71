using System.Runtime.InteropServices;
namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Trigger-specific data of the task
    /// </summary>
    [StructLayout( LayoutKind.Explicit )]
    public struct TriggerTypeData
    {
        /// <summary>
        /// A daily trigger
        /// </summary>
        [FieldOffset( 0 )]
        public Daily daily;
        /// <summary>
        /// A weekly trigger
        /// </summary>
        [FieldOffset( 0 )]
        public Weekly weekly;
        /// <summary>
        /// A monthly trigger
        /// </summary>
        [FieldOffset( 0 )]
        public MonthlyDate monthlyDate;
        /// <summary>
        /// A monthly trigger with days of the week specified.
        /// </summary>
        [FieldOffset( 0 )]
        public MonthlyDOW monthlyDOW;
    }

}
