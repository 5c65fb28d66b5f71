/*
 * Design-time support for an OptionsContainer: three designer verbs add a blank page, remove the
 * current page, or add a page whose type is chosen in a picker dialog. Each add makes the new page
 * current and registers it with the designer host's container, and removal unregisters it. Hit
 * testing lets clicks on the container's tree view reach the control in the designer.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;


namespace Obnevio.UI.Design
{
	/// <summary>
	/// This designer manages the addition, removal, and update of pages contained within the control we set to design: the is control is an OptionsContainer.  
	///  We add a few menu items to the containers verb collection to support this behavior.  
	/// </summary>
	/// <seealso cref="ParentControlDesigner" />
	public class OptionsFormDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Filled once in the constructor and returned by Verbs, so the designer menu shows these
		/// three verbs.
		/// </summary>
		private DesignerVerbCollection m_verbs;

		public override DesignerVerbCollection Verbs
		{
			get { return this.m_verbs; }
		}

		public OptionsFormDesigner()
		{
			this.m_verbs = new DesignerVerbCollection();
			DesignerVerb verb1 = new DesignerVerb("Add New Options Pages", this.OnAddNewOptionsPage);
			DesignerVerb verb2 = new DesignerVerb("Remove Current Page", this.OnRemoveCurrentPage);
			DesignerVerb verb3 = new DesignerVerb("Add Pre-Made Page", this.OnAddPreMadePage);
			this.m_verbs.Add(verb1);
			this.m_verbs.Add(verb2);
			this.m_verbs.Add(verb3);
		}

		/// <summary>
		/// Adding the page to the host container makes it a designed component; without a host, it
		/// is only added to Pages.
		/// </summary>
		protected virtual void OnAddNewOptionsPage(Object sender, EventArgs e)
		{
			OptionsContainer options = (OptionsContainer)this.Control;
			if (options != null)
			{
				OptionsPageBase page = new OptionsPageBase();
				page.Title = "Test";
				options.Pages.Add(page);
				options.CurrentPage = page;
				IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
				if (host != null)
				{
					host.Container.Add(page);
				}
			}
		}

		/// <summary>
		/// Does nothing when no page is current; otherwise it drops the page from both Pages and
		/// the host container.
		/// </summary>
		protected virtual void OnRemoveCurrentPage(Object sender, EventArgs e)
		{
			OptionsContainer options = (OptionsContainer)this.Control;
			if (options != null && options.CurrentPage != null)
			{
				OptionsPageBase page = options.CurrentPage;
				options.Pages.Remove(page);
				IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
				if (host != null)
				{
					host.Container.Remove(page);
				}
			}
		}

		/// <summary>
		/// A cancelled dialog or a null Type adds nothing; the chosen type needs a parameterless
		/// constructor and must derive from OptionsPageBase for the cast.
		/// </summary>
		protected virtual void OnAddPreMadePage(Object sender, EventArgs e)
		{
			OptionsContainer options = (OptionsContainer)this.Control;
			if (options != null)
			{
				OptionsPagePicker picker = new OptionsPagePicker();
				if (picker.ShowDialog() == System.Windows.Forms.DialogResult.OK && picker.Type != null)
				{
					OptionsPageBase page = (OptionsPageBase)Activator.CreateInstance(picker.Type);
					page.Title = "Test";
					options.Pages.Add(page);
					options.CurrentPage = page;
					IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
					if (host != null)
					{
						host.Container.Add(page);
					}
				}
			}
		}

		protected override bool GetHitTest(Point point)
		{
			OptionsContainer control = (OptionsContainer)this.Control;
			if (control != null)
			{
				if (control.OptionTreeView != null)
				{
					// The point arrives in screen coordinates and is converted for comparison with
					// the tree view's Bounds; true sends the click to the control.
					Point p = control.PointToClient(point);
					return control.OptionTreeView.Bounds.Contains(p);
				}
			}
			return base.GetHitTest(point);
		}
	}
}
