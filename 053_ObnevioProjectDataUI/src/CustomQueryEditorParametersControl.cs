using System.Collections.Generic;
using System.Linq;
using Obnevio.UI;
using System.Windows.Forms;

namespace Obnevio.Project.Data.UI
{
    /// <summary>
    /// The custom query editor parameters control.
    /// </summary>
    public partial class CustomQueryEditorParametersControl : MultivaluedControlInputParameterDesignable
    {
        private CustomQueryEditor host;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomQueryEditorParametersControl"/> class.
        /// </summary>
        public CustomQueryEditorParametersControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the host.
        /// </summary>
        /// <param name="host">
        /// The host.
        /// </param>
        public void SetHost(CustomQueryEditor host)
        {
            // Call this before any rows are created. Each row keeps the host it was built with, so
            // rows created earlier are not updated.
            this.host = host;
        }

        /// <summary>
        /// The create value control.
        /// </summary>
        /// <returns>
        /// The <see cref="Control"/>.
        /// </returns>
        protected override Control CreateValueControl()
        {
            // Each new row receives whatever host is set at this moment.
            return new CustomQueryEditorParameter(host);
        }

        /// <summary>
        /// The get value controls.
        /// </summary>
        /// <returns>
        /// The <see cref="List{CustomQueryEditorParameter}"/>.
        /// </returns>
        public List<CustomQueryEditorParameter> GetValueControls()
        {
            var ret = new List<CustomQueryEditorParameter>();
            // Only direct children that wrap an InputParameter are scanned. The result follows the
            // order of the Controls collection.
            foreach (var item in this.Controls.OfType<MultivaluedItemBase<InputParameter>>())
            {
                if (item.ValueControl is CustomQueryEditorParameter)
                    ret.Add(item.ValueControl as CustomQueryEditorParameter);
            }
            return ret;
        }

        /// <summary>
        /// The is item value default.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected override bool IsItemValueDefault(MultivaluedItemBase<InputParameter> item)
        {
            // A row counts as empty when both name and value are null or empty, even if a data
            // type is chosen. Whitespace-only text counts as filled.
            return string.IsNullOrEmpty(item.Value.Name) && string.IsNullOrEmpty(item.Value.Value);
        }
    }
}
