/*
 * Hooks a control receives before and after it is shown for a condition.
 */
namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public interface ILinkConditionControl
    {
        void OnBeforeShowControl(ConditionEx condition);

        void OnAfterShowControl(ConditionEx condition);
    }
}
