namespace Obnevio.UI
{
    /// <summary>
    /// Contains information used to populate ProgressBar widgets.
    /// </summary>
    public class ProgressBarItem
    {
        /// <summary>
        /// Gets or sets the key of the ProgressBarItem.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the caption of the ProgressBarItem.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the minimum of the ProgressBarItem.
        /// </summary>
        public int Minimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum of the ProgressBarItem.
        /// </summary>
        public int Maximum { get; set; }

        /// <summary>
        /// Gets or sets the incremental step of the ProgressBarItem.
        /// </summary>
        public int Step { get; set; }

        /// <summary>
        /// Gets or sets the value of the ProgressBarItem.
        /// </summary>
        public int Value { get; set; }
    }
}
