using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using System;
using Obnevio.BatchProcessor.UI;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Obnevio.Project;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Represents the context menu of a zone.
	/// </summary>
	public class ZoneContextMenu : ItemContextMenuBase
	{
		/// <summary>
		/// One bold font is built on first use and shared by every zone menu.
		/// </summary>
		private static Font labelFont;

		private ZoneCollection collection;
		private Zone currentZone;
		private ZoneDesigner designer;

		public ZoneContextMenu(object context, ZoneCollection collection, Zone zone, ZoneDesigner designer) : base(context) 
		{
			this.collection = collection;
			this.currentZone = zone;
			this.designer = designer;
		}

		/// <summary>
		/// The zone box that invokes this context menu.
		/// </summary>
		protected Zone Zone
		{
			get
			{
				return currentZone;
			}
		}

		/// <summary>
		/// The zone collection the zone box belongs to.
		/// </summary>
		protected ZoneCollection ZoneCollection
		{
			get
			{
				return collection;
			}
		}

		/// <summary>
		/// Set to true if add the label item to the context menu
		/// </summary>
		protected virtual bool AddLabelItem 
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a reference to the designer.
		/// </summary>
		protected AnnotationCollectionDesigner Designer 
		{
			get
			{
				return this.designer;
			}
		}

		/// <summary>
		/// Generates the context menu of the zone, headed by the zone label when the zone has text.
		/// </summary>
		/// <returns>The context menu of the zone.</returns>
		protected sealed override UI.LfContextMenuStrip GenerateContextMenu()
		{
			LfMenu lfMenu = new LfMenu();

			this.OnGenerateContextMenu(lfMenu);


			// The label and separator are added after the strip is built so derived menus cannot
			// take the header position.
			LfContextMenuStrip contextMenu = LfContextMenu.GenerateContextMenuStrip(lfMenu, this.ContextItem);

			// in the group header, we need a zone label!
			if (!String.IsNullOrEmpty(this.Zone.Text) && this.AddLabelItem)
			{
				ToolStripLabel labelItem = new ToolStripLabel();
				labelItem.Text = this.Zone.Text;
				if (labelFont == null)
				{
					// initialize when it's used first time
					labelFont = new Font(labelItem.Font, FontStyle.Bold);
				}
				labelItem.Font = labelFont;
				labelItem.AutoSize = false;
				labelItem.Width = TextRenderer.MeasureText(labelItem.Text, labelFont).Width;
				contextMenu.Items.Insert(0, labelItem);
				// The separator is added only when other items follow the label.
				if (contextMenu.Items.Count > 1)
					contextMenu.Items.Insert(1, new ToolStripSeparator());
			}
			return contextMenu;
		}

		/// <summary>
		/// Sets the context menu items.
		/// </summary>
		/// <param name="menu">The menu to fill.</param>
		protected virtual void OnGenerateContextMenu(LfMenu menu)
		{
			if (designer.ShowCopyPasteItems)
			{
				menu.Items.Add("Edit.CopyZone");
				menu.Items.Add("Edit.PasteZone");
			}

			// Deleting is offered only when the template allows more than one zone; whether it is
			// enabled depends on the count staying above the minimum and the zone being editable.
			if (designer.ShowDeleteItem &&
				((ZonePropertiesTemplate)collection.Template).MaximumZones > 1)
			{
				LfMenuItem deleteZoneItem = LfMenuItem.CreateDynamicMenuItem(Resources.Command_Delete, DeleteZoneClicked, DeleteZoneUpdated);
				menu.Items.Add(deleteZoneItem);
			}
		}

		protected virtual void DeleteZoneUpdated(object sender, Obnevio.CommandUpdateArgs args)
		{
			args.Enabled = this.collection.Count > ((ZonePropertiesTemplate)this.collection.Template).MinimumZones && !this.currentZone.IsReadOnly;
		}

		protected virtual void DeleteZoneClicked(object sender, Obnevio.CommandClickedArgs args)
		{
			// The zone leaves the collection first; the designer's notification then records the
			// removal.
			this.collection.Remove(this.Zone);
			designer.NotifyAnnotationRemoved(this, this.Zone);
		}
	}
}
