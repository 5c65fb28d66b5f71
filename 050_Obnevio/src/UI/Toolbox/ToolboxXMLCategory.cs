using System.Collections.Generic;

namespace Obnevio.UI.Toolbox
{
    public struct ToolboxXMLCategory
    {
        public string Name;
        public bool IsExpanded;
        /// <summary>
        /// Items is a reference, so copies of this struct share one list. The constructor keeps
        /// whatever list it gets, including null.
        /// </summary>
        public List<ToolboxXMLItem> Items;

        /// <summary>
        /// Initialize struct constructor for ToolboxXMLCategory
        /// </summary>
        /// <param name="name"> The name of the category </param>
        /// <param name="isExpanded"> Whether the category is expanded </param>
        /// <param name="items"> The items in the category </param>
        public ToolboxXMLCategory(string name, bool isExpanded, List<ToolboxXMLItem> items)
            => (Name, IsExpanded, Items) = (name, isExpanded, items);
    }
}
