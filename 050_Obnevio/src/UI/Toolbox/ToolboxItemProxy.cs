/*
 * A serializable struct holding an item's name, category and key as three public string fields,
 * all set together by its constructor.
 */
using System;

namespace Obnevio.UI.Toolbox
{
    [Serializable]
    public struct ToolboxItemProxy
    {
        public string Name;
        public string Category;
        public string Key;

        public ToolboxItemProxy(string name, string category, string key)
        {
            Name = name;
            Category = category;
            Key = key;
        }
    }
}
