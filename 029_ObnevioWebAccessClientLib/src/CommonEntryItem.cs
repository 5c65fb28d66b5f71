/*
 * Represents one row in an entry listing: state comes from the Flags bitmask, cells from Columns,
 * and a display color from TemplateId. Every Is property reads Flags through HasFlag, which needs
 * all bits of the asked flag. TemplateColor computes a color on first read and caches it unless
 * one was set explicitly.
 */
using System;
using System.Linq;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib
{
    public class CommonEntryItem
    {
        public int Id { get; set; }

        public string Path { get; set; } = "\\";

        public string RootId { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public string VolumeName { get; set; } = string.Empty;

        public int ClassificationLevel { get; set; }

        public bool IsWeb { get; set; }

        public bool IsShortcut
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsShortcut);
            }
        }

        public bool IsElecDocument
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsElectDocument);
            }
        }

        /// <summary>
        /// Shared empty array, so Columns is not null by default and lookups on a fresh item find
        /// nothing.
        /// </summary>
        private static CommonColumnValue[] NoColumnValue = new CommonColumnValue[0];

        public CommonEntryFlags Flags { get; set; } = CommonEntryFlags.None;

        public CommonColumnValue[] Columns { get; set; } = NoColumnValue;

        /// <summary>
        /// Six colors built per instance; TemplateColor maps template ids onto them in a cycle of
        /// seven.
        /// </summary>
        private readonly int[] crColors = new int[]
        {
            MakeColor(0xff, 0xb1, 0xb1),
            MakeColor(0xb1, 0xff, 0xb1),
            MakeColor(0xb1, 0xb1, 0xff),
            MakeColor(0xb1, 0xff, 0xff),
            MakeColor(0xff, 0xb1, 0xff),
            MakeColor(0xff, 0xff, 0xb1),
        };

        private const int nIntensity = 0xb1;

        /// <summary>
        /// Packs red into the low byte, green into the next and blue into the third;
        /// MakeColor(0xff, 0xb1, 0xb1) gives 0xB1B1FF.
        /// </summary>
        private static int MakeColor(int r, int g, int b)
        {
            return r | (g << 8) | (b << 16);
        }

        /// <summary>
        /// Zero means no color cached or set yet, which is why TemplateColor recomputes while it
        /// stays zero.
        /// </summary>
        private int templateColor = 0;

        public string Extension { get; set; } = string.Empty;

        public string Template { get; set; } = string.Empty;

        public int TemplateColor
        {
            get
            {
                // A nonzero stored color always wins, and non-documents never get a computed one.
                if (templateColor != 0 || !IsDocument)
                {
                    return templateColor;
                }

                if (TemplateId > 0)
                {
                    // Cycle of seven slots where slot 0 means no color: TemplateId 1 or 8 gives i
                    // = 0, while TemplateId 3 gives i = 2 and so crColors[1].
                    int i = (TemplateId - 1) % (crColors.Length + 1);
                    if (i == 0)
                    {
                        return templateColor;
                    }

                    // Caches the result, so later TemplateId changes don't alter the color until
                    // it is set back to 0.
                    return templateColor = crColors[i - 1];
                }

                return templateColor;
            }

            // Any nonzero value overrides the computed color; 0 lets the next read compute again.
            set
            {
                templateColor = value;
            }
        }

        public int TemplateId { get; set; }

        public bool IsVersioned
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsVersioned);
            }
        }

        public bool IsCheckedout
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsCheckedOut);
            }
        }

        public bool IsCheckedoutbyMe
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsCheckedOutByMe);
            }
        }

        public bool IsFolder
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsFolder);
            }
        }

        public bool IsDocument
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsDocument);
            }
        }

        public bool IsRecordSeries
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsRecordSeries);
            }
        }

        public bool IsRoot
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsRoot);
            }
        }

        public bool IsRecordFolder
        {
            get
            {
                return HasFlag(CommonEntryFlags.IsRecordFolder);
            }
        }

        public string GetColumnAsString(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return "";
            }

            // Takes the first cell whose Code matches exactly, so later duplicates are ignored.
            var value = Columns.FirstOrDefault(r => r.Code == code);
            if (value == null)
            {
                return "";
            }

            // May still be null if the matching cell's StringValue was never set.
            return value.StringValue;
        }

        public object GetColumnAsObject(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            var value = Columns.FirstOrDefault(r => r.Code == code);
            if (value == null)
            {
                return null;
            }

            // Returns the raw object unchanged, giving null both for a missing code and for a
            // stored null.
            return value.RawValue;
        }

        private bool HasFlag(CommonEntryFlags flag)
        {
            return (Flags & flag) == flag;
        }
    }
}
