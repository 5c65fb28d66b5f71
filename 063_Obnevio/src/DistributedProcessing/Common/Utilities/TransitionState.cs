namespace Obnevio.DistributedProcessing.Common.Utilities
{
    /// <summary>
    /// States of a TransitionStateMachine: off, on, and the two ways between them.
    /// </summary>
    public enum TransitionState
    {
        Inactive,
        TransitioningToActive,
        Active,
        TransitioningToInactive,
    }
}
