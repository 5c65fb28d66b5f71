/*
 * Maps icon names to image indices; GetIndex returns -1 for an unknown name. AddIcon uses
 * Dictionary.Add, so adding a name twice throws.
 */
using System.Collections.Generic;

namespace Obnevio.UI
{
    public class IconList
    {
        private Dictionary<string, int> m_IconList;

        public IconList()
        {
            this.m_IconList = new Dictionary<string,int>();
        }

        public void AddIcon(string icon, int index)
        {
            this.m_IconList.Add(icon, index);
        }

        public void Clear()
        {
            this.m_IconList.Clear();
        }

        public int GetIndex(string icon)
        {
            if (this.m_IconList.ContainsKey(icon))
            {
                return this.m_IconList[icon];
            }
            return -1;
        }
    }
}
