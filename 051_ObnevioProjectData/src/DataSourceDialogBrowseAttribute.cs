/*
 * Describes one browse dialog offered for a data source location. Because AllowMultiple is true, a
 * class can list several. Types are kept as assembly-qualified names and resolved through
 * TypeGetter on each read. Caption and Filter pass through the virtual GetString, which returns
 * text unchanged here and lets subclasses localize it.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.Project.Data
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DataSourceDialogBrowseAttribute : Attribute
    {
        private BrowseType browseType = BrowseType.Database;
        /// <summary>
        /// Defaults to BaseProject.Name and an OpenFileDialog when not set.
        /// </summary>
        private string caption = BaseProject.Name;
        private string dialogType = typeof(OpenFileDialog).AssemblyQualifiedName;
        private string filter = string.Empty;
        private string locationProviderType = string.Empty;
        private bool isVisible = true;

        public DataSourceDialogBrowseAttribute(BrowseType browseType)
        {
            this.browseType = browseType;
        }

        public BrowseType BrowseType
        {
            get { return browseType; }
        }
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }
        public string Caption
        {
            get { return GetString(caption); }
            set { caption = value; }
        }
        public virtual Type DialogType
        {
            get { return TypeGetter.GetType(dialogType); }
            // Reads AssemblyQualifiedName, so a non-null Type is required.
            set { dialogType = value.AssemblyQualifiedName; }
        }
        public virtual string Filter
        {
            get { return GetString(filter); }
            set { filter = value; }
        }
        public virtual Type LocationProviderType
        {
            get { return TypeGetter.GetType(locationProviderType); }
            set { locationProviderType = value.AssemblyQualifiedName; }
        }

        protected virtual string GetString(string value)
        {
            return value;
        }
    }
}
