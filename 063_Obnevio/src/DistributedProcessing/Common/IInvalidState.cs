namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// A value that can tell whether it holds no usable identity (its default/empty state).
    /// </summary>
    public interface IInvalidState
    {
        bool IsInvalid { get; }
    }
}
