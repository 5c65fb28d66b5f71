/*
 * Contract exposing one string property, HelpID, that can be read and written.
 */
namespace Obnevio.FieldsViewer.Controls.Interfaces
{
    internal interface IHelpID
    {
        string HelpID { get; set; }
    }
}
