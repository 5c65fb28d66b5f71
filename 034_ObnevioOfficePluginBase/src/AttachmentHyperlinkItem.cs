/*
 * Holds one attachment link as a plain pair of address and display name.
 */
namespace Obnevio.OfficePlugin.Base
{
    public class AttachmentHyperlinkItem
    {
        public string Address
        {
            get;
            set; 
        }

        public string Name
        {
            get;
            set;
        }
    }
}
