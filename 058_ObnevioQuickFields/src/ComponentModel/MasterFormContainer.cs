using System;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.Project;

namespace Obnevio.QuickFields.ComponentModel
{
	/// <summary>
	/// Represents a container for MasterForms.
	/// </summary>
	public class MasterFormContainer : ListBase<MasterForm>, IUndoCleanup
	{
		private WeakReference parent;
		private bool isReadOnly = false;
		private int selectedIndex = -1;

		public MasterFormContainer(ISessionItem parent)
		{
			// Held weakly so the container does not keep its owner alive.
			this.parent = new WeakReference(parent);
		}

		public bool IsReadOnly
		{
			get
			{
				return isReadOnly;
			}
			set
			{
				isReadOnly = value;
			}
		}

		public ISessionItem Parent
		{
			get 
			{
				if (parent != null && parent.IsAlive)
				{
					return (ISessionItem)parent.Target;
				}

				// Throws rather than returning null once the owner is gone, so callers must not
				// use the container after that.
				throw ER.NewObjectDisposedException("parent");
			}
		}

		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				selectedIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets a particular masterform based on its ID.
		/// </summary>
		/// <param name="id">The ID of the masterform.</param>
		/// <returns>Returns the masterform with the corresponding ID, or null if none of the masterforms
		/// match.</returns>
		public MasterForm this[String id]
		{
			get
			{
				foreach (MasterForm o in InnerList)
				{
					// Ids are compared exactly and the first match wins.
					if (o.Id == id)
					{
						return o;
					}
				}
				return null;
			}
			set
			{
				for (int i = 0; i < InnerList.Count; i++)
				{
					// Only an existing id is replaced; an unknown id adds nothing. Replacing here
					// does not set the new form's parent.
					if (InnerList[i].Id == id)
					{
						InnerList[i] = value;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Initializes the MasterFormContainer to only contain a default masterform.
		/// </summary>
		public void InitializeToDefaultMasterForm()
		{
			// Clears before adding so the container ends up holding only the default form.
			this.Clear();
			this.Add(MasterFormManager.CreateDefaultMasterForm(Parent, true));
		}

		/// <summary>
		/// Creates a default masterform with the standard settings.
		/// </summary>
		/// <param name="setProperties">Indicates whether the masterform should be created with the default
		/// properties (ie, saved to the .qfx file.)</param>
		/// <returns>Returns a masterform initialized to the standard default, as per MasterFormManager.</returns>
		public MasterForm CreateDefaultMasterForm(bool setProperties)
		{
			return MasterFormManager.CreateDefaultMasterForm(Parent, setProperties);
		}

		#region IUndoCleanup Members

		/// <summary>
		/// Delete the masterform image files
		/// </summary>
		void IUndoCleanup.Cleanup()
		{
			// Undo cleanup deletes the files of every form still held; forms with KeepFile set
			// keep theirs.
			foreach (MasterForm form in InnerList)
			{
				form.Delete();
			}
		}

		#endregion

		protected override void OnItemInserted(int index, MasterForm value)
		{
			base.OnItemInserted(index, value);
			if (value != null)
			{
				((ISessionItem)value).Parent = this.Parent;
			}
		}

		public MasterForm FindForm(String userId)
		{
			foreach (MasterForm form in InnerList)
			{
				// User ids match case-insensitively, unlike the id indexer.
				if (String.Equals(form.UserId, userId, StringComparison.InvariantCultureIgnoreCase))
				{
					return form;
				}
			}
			return null;
		}
	}
}
