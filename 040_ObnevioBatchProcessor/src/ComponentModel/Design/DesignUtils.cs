using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Also serves as the comparer for process lists; a single shared instance is created on first
    /// use.
    /// </summary>
    public class DesignUtils : IComparer<Display<Type>>
    {
        private static DesignUtils instance;

        private static DesignUtils Instance
        {
            get
            {
                if (DesignUtils.instance == null)
                {
                    DesignUtils.instance = new DesignUtils();
                }
                return DesignUtils.instance;
            }
        }

        public static List<Display<Type>> ProcessListAlphaSorted(IProcessFactory factory)
        {
            List<Display<Type>> list = new List<Display<Type>>();

            foreach (Type type in factory.AvailableProcesses)
            {
                Display<Type> display = new Display<Type>(type, type.Name);
                // The DisplayName attribute may come from a base class; the first one found sets
                // the display text, otherwise the type name is used.
                DisplayNameAttribute[] attrs = (DisplayNameAttribute[])type.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                if (attrs.Length > 0)
                {
                    display.DisplayValue = attrs[0].DisplayName;
                }
                list.Add(display);
            }
            // Sorted by display text using string.CompareTo, which is culture-sensitive.
            list.Sort(Instance);
            return list;
        }


        public static int FindFirstPageOfRange(string pageRange)
        {
            if (string.IsNullOrEmpty(pageRange)) { return 1; }

            int returnValue = int.MaxValue;
            string[] ranges = pageRange.Split(',');
            for (int i = 0; i < ranges.Length; i++)
            {
                int currentRangeIndex = int.MaxValue;
                // TryParse sets the value to 0 when it fails, and a 0 minimum is mapped to page 1
                // below. Example: "5-9,3" gives 3, "7-" gives 7.
                if (!int.TryParse(ranges[i], NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, NumberFormatInfo.CurrentInfo, out currentRangeIndex) && ranges[i].Contains("-"))
                {
                    string[] dashedRange = ranges[i].Split('-');
                    if (dashedRange.Length == 2)
                    {
                        int.TryParse(dashedRange[0], out currentRangeIndex);
                    }
                }

                if (currentRangeIndex < returnValue)
                {
                    returnValue = currentRangeIndex;
                }
            }

            // Returns 1 for input with no usable page number or a minimum of 0.
            if (returnValue == int.MaxValue || returnValue == 0)
            {
                return 1;
            }

            return returnValue;
        }


        /// <summary>
        /// Suggests a folder name, based on the given name, that is not yet used in the repository.
        /// </summary>
        /// <param name="currentName"> The name to start from.</param>
        /// <param name="repository"> The repository containing folders to check.</param>
        /// <returns> The first new folder name.</returns>
        public static string SuggestNewFolderName(string currentName, Repository repository)
        {
            string returnValue = currentName;

            // Numbering starts at 2: if "Report" is taken, "Report (2)", then "Report (3)", and so
            // on.
            int index = 2;
            while (ContainsFolderName(repository, returnValue))
            {
                returnValue = string.Format("{0} ({1})", currentName, index++);
            }
            return returnValue;
        }



        /// <summary>
        /// Determines if a folder with the given name already exists
        /// within this project.
        /// </summary>
        /// <param name="newFolderName"> The name of a new folder to check.</param>
        /// <returns> True if the folder with the given name already exists; false otherwise.</returns>
        private static bool ContainsFolderName(IEnumerable<Folder> repository, string newFolderName)
        {
            foreach (Folder folder in repository)
            {
                // Case-insensitive, so "report" counts as taken when "Report" exists.
                if (string.Compare(folder.Name, newFolderName, true) == 0) { return true; }
            }
            return false;
        }


        public static bool HasToken(string value)
        {
            // True when "%(" is followed later by ")", e.g. "Out_%(Date).pdf"; a null value throws
            // ArgumentNullException.
            return Regex.IsMatch(value, @".*\%\(.*\)");
        }


        #region IComparer Members

        public int Compare(Display<Type> x, Display<Type> y)
        {
            return x.DisplayValue.CompareTo(y.DisplayValue);
        }


        #endregion
    }
}
