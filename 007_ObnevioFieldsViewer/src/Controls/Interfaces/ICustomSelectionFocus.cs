/*
 * Single-method contract for setting selection focus, given a bool named fromBack.
 */
namespace Obnevio.FieldsViewer.Controls.Interfaces
{
    internal interface ICustomSelectionFocus
    {
        void SetSelectionFocus(bool fromBack);
    }
}
