using Obnevio;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Argument to indicate that a particular field should be refreshed.
    /// </summary>
    public class FieldNotification : CancelEventArgs<FieldProperties>
    {
        /// <summary>
        /// False by default, so values are not refreshed unless a handler sets it.
        /// </summary>
        private bool refreshValue;
        
        /// <summary>
        /// Instantiates a FieldNotification instance.
        /// </summary>
        /// <param name="value">The FieldProperties that should be refreshed.</param>
        public FieldNotification(FieldProperties value) : base(value)
        {
        }

        /// <summary>
        /// Returns whether the value of the field should be refreshed.
        /// </summary>
        public bool RefreshValues
        {
            get
            {
                return refreshValue;
            }
            set
            {
                refreshValue = value; ;
            }
        }
    }
}
