/*
 * Contract pairing a read-only bool property with a method that receives a token string.
 */
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls.Interfaces
{
    internal interface IInsertToken
    {
        bool HandleTokenInsert
        {
            get;
        }

        void InsertToken(string token);
    }
}
