namespace Obnevio.UI.Toolbox
{
    public struct ToolboxXMLItem
    {
        public string Name;
        /// <summary>
        /// These are public mutable fields in a struct, so each copy made by assignment changes
        /// independently.
        /// </summary>
        public string Key;

        /// <summary>
        /// Initialize struct constructor for ToolboxXMLItem
        /// </summary>
        /// <param name="name"> The name of the item </param>
        /// <param name="key"> The key to identify the item </param>
        public ToolboxXMLItem(string name, string key)
        {
            Name = name;
            Key = key;
        }
    }
}
