namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Inherrits from BPItemDesigner
    /// </summary>
    /// <typeparam name="T">The type of the designed item.</typeparam>
    public class BPTypedItemDesigner<T> : BPItemDesigner
    {
        /// <summary>
        /// Item
        /// </summary>
        public new T Item
        {
            // Casting through object compiles for any T; a mismatched T throws
            // InvalidCastException here.
            get { return (T)(object)base.Item; }
        }
    }
}
