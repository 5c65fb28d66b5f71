using System;
using System.Linq;
using Obnevio.OfficePlugin.Base;


namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the toolkits library model for entry item
    /// </summary>
    public class CommonEntryItem
    {
        #region Field
        private static CommonColumnValue[] NoColumnValue = new CommonColumnValue[] { };
        /// <summary>
        /// Shares one static empty array, so Columns is never null unless it is set to null.
        /// </summary>
        private CommonColumnValue[] colValues = NoColumnValue;
        private string displayName = string.Empty;
        private string template = string.Empty;
        private string extension = string.Empty;
        private string volumeName = string.Empty;
        /// <summary>
        /// The path defaults to the root, a single backslash.
        /// </summary>
        private string path = @"\";
        private CommonEntryFlags flags = CommonEntryFlags.None;
        private int templateColor = 0;
        private int classificationLevel = 0;
        private int entryId = 0;
        private string rootId = string.Empty;
        /// <summary>
        /// 0 means no template, which gives no color.
        /// </summary>
        private int templateId = 0;
        #endregion

        #region Property

        /// <summary>
        /// Gets the entry ID
        /// </summary>
        /// <value>An unsigned integer.</value>
        public int Id
        {
            get { return entryId; }
            set { entryId = value; }
        }

        /// <summary>
        ///Gets the path of this entry.
        /// </summary>
        /// <value>A non-null string.</value>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }


        /// <summary>
        ///Gets the path of this entry.
        /// </summary>
        /// <value>A non-null string.</value>
        public string RootId
        {
            get { return rootId; }
            set { rootId = value; }
        }
        /// <summary>
        /// Gets the name of this entry to display.
        /// </summary>
        /// <value>A non-null string.</value>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Gets and sets the classification level for this entry.
        /// </summary>
        public int ClassificationLevel
        {
            get { return classificationLevel; }
            set { classificationLevel = value; }
        }

        /// <summary>
        /// Gets the repository volume name where this entry resides.
        /// </summary>
        /// <value>A non-null string.</value>
        public string VolumeName
        {
            get { return volumeName; }
            set { volumeName = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is web.
        /// </summary>
        /// <value><c>true</c> if this instance is web; otherwise, <c>false</c>.</value>
        public bool IsWeb
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a shortcut entry.
        /// </summary>
        /// <value><c>true</c> if this instance is a shortcut entry; otherwise, <c>false</c>.</value>
        public bool IsShortcut
        {
            get { return HasFlag(CommonEntryFlags.IsShortcut); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a document entry.
        /// </summary>
        /// <value><c>true</c> if this instance is a document entry; otherwise, <c>false</c>.</value>
        public bool IsElecDocument
        {
            get { return HasFlag(CommonEntryFlags.IsElectDocument); }

        }

        /// <summary>
        /// Gets or sets the flags.
        /// </summary>
        public CommonEntryFlags Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        /// <summary>
        /// Gets or sets the columns.
        /// </summary>
        /// <value>The columns.</value>
        public CommonColumnValue[] Columns
        {
            get { return colValues; }
            set { colValues = value; }
        }

        /// <summary>
        /// The RGB colors used to show template's color
        /// </summary>
        readonly int[] crColors = new int[]{
            MakeColor(0xff, 0xb1, 0xb1),
            MakeColor(0xb1, 0xff, 0xb1),
            MakeColor(0xb1, 0xb1, 0xff),
            MakeColor(0xb1, 0xff, 0xff),
            MakeColor(0xff, 0xb1, 0xff),
            MakeColor(0xff, 0xff, 0xb1)
        };

        /// <summary>
        /// Gets and sets the color of this row based on the template.
        /// </summary>
        public int TemplateColor
        {
            get
            {
                // A nonzero color, either set directly or cached earlier, is returned as is.
                if (templateColor != 0)
                    return templateColor;

                // Only documents get a template color; anything else returns 0.
                if (!IsDocument)
                    return templateColor;

                // The cycle length is 7, one slot more than the palette, and slot 0 means no
                // color. TemplateId 2 gives t=1 and the first color; id 8 gives t=0 and no color;
                // id 9 gives t=1 again.
                int t = (templateId - 1) % (crColors.Length + 1);
                // Ids of 0 or below are checked after the modulo, so a negative remainder never
                // reaches the array index.
                if (templateId <= 0 || t == 0)
                    return templateColor;

                // Caches the result, so changing TemplateId later has no effect once a color has
                // been chosen.
                return this.templateColor = crColors[t - 1];
            }
            set { templateColor = value; }
        }

        /// <summary>
        /// Gets and sets the template ID. 
        /// </summary>
        public int TemplateId
        {
            get { return templateId; }
            set { templateId = value; }
        }

        /// <summary>
        ///Gets the extension for electDoc entry.
        /// </summary>
        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// Gets a value indicating whether [is versioned].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is versioned]; otherwise, <c>false</c>.
        /// </value>
        public bool IsVersioned
        {
            get { return HasFlag(CommonEntryFlags.IsVersioned); }
        }


        /// <summary>
        /// Gets a value indicating whether [is checkedout].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is checkedout]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckedout
        {
            get { return HasFlag(CommonEntryFlags.IsCheckedOut); }

        }

        /// <summary>
        /// Gets a value indicating whether [is checkedoutby me].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is checkedoutby me]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckedoutbyMe
        {
            get { return HasFlag(CommonEntryFlags.IsCheckedOutByMe); }
        }

        /// <summary>
        /// Checks if this entry has at least one metadata.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has metadata; otherwise, <c>false</c>.
        /// </value>
        public String Template
        {
            get { return template; }
            set { template = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is folder.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is folder; otherwise, <c>false</c>.
        /// </value>
        public bool IsFolder
        {
            get { return HasFlag(CommonEntryFlags.IsFolder); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a document.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is a document; otherwise, <c>false</c>.
        /// </value>
        public bool IsDocument
        {
            get { return HasFlag(CommonEntryFlags.IsDocument); }

        }

        /// <summary>
        /// the entry type is a record series
        /// </summary>
        public bool IsRecordSeries
        {
            get { return HasFlag(CommonEntryFlags.IsRecordSeries); }

        }

        /// <summary>
        /// the entry type is a  root
        /// </summary>
        public bool IsRoot
        {
            get { return HasFlag(CommonEntryFlags.IsRoot); }

        }

        /// <summary>
        /// the entry is a record folder
        /// </summary>
        public bool IsRecordFolder
        {
            get { return HasFlag(CommonEntryFlags.IsRecordFolder); }

        }

        #endregion

        #region method

        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <param name="code">The code of target field.</param>
        /// <returns>the column value</returns>
        public string GetColumnAsString(string code)
        {
            if (String.IsNullOrEmpty(code))
            {
                return "";
            }

            // First match wins if codes repeat. A null element in Columns would throw here.
            var target = colValues.FirstOrDefault(r => r.Code == code);
            if (target == null)
            {
                return "";
            }

            // May return null when the matching column's StringValue was never set.
            return target.StringValue;
        }

        /// <summary>
        /// Gets the column as object.
        /// </summary>
        /// <param name="code">The name of target field.</param>
        /// <returns>the column raw value</returns>
        public object GetColumnAsObject(string code)
        {
            if (String.IsNullOrEmpty(code))
            {
                return null;
            }

            var target = colValues.FirstOrDefault(r => r.Code == code);
            if (target == null)
            {
                return null;
            }

            return target.RawValue;
        }

        #endregion

        /// <summary>
        /// Determines whether the specified flag has flag.
        /// </summary>
        /// <param name="flag">The flag.</param>
        /// <returns>
        ///   <c>true</c> if the specified flag has flag; otherwise, <c>false</c>.
        /// </returns>
        private bool HasFlag(CommonEntryFlags flag)
        {
            // All-bits test; a None argument always returns true.
            return (flags & flag) == flag;
        }
        private static int MakeColor(int r, int g, int b)
        {
            // Red goes in the low byte, then green, then blue: (0xff, 0xb1, 0xb1) gives 0xB1B1FF.
            return r | (g << 8) | (b << 16);
        }

        /// <summary>
        /// set the intensity value for chnaging shows the template color
        /// </summary>
        const int nIntensity = 177;

    }
}
