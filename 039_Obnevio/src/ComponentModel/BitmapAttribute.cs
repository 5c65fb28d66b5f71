using System;
using System.Drawing;

namespace Obnevio.ComponentModel
{
	/// <summary>
	/// Defines a bitmap or icon for a field that can be shown in a user interface.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class BitmapAttribute : System.Attribute
	{
		/// <summary>
		/// Initialize a new instance of <c>BitmapAttribute</c>.
		/// </summary>
		/// <param name="resourceId">resource Id for the icon</param>
		public BitmapAttribute(string resourceId)
		{
			// A null or empty id makes GetObject return null, so Image, LargeImage and Icon all
			// return null.
			this.resourceId = resourceId;
		}

		/// <summary>
		/// Initialize a new instance of a <c>BitmapAttribute</c> class with resourceId
		/// and context.
		/// </summary>
		/// <param name="resourceId">resource Id for the icon</param>
		/// <param name="context">Stack of contexts. For example if we are in a command line for
		/// DocumentExport we may provide a context for the bitmap.  Likely, we
		/// would have one bitmap for this object within the context of DocumentExport and
		/// another for this object in the context of of ContentWarehouse.</param>
		public BitmapAttribute(string resourceId, string context) : this(resourceId)
		{
			this.context = context;
			return;
		}

		/// <summary>
		/// Initialize a new instance of a <c>BitmapAttribute</c> class with resourceId, context
		/// and resourceFile.
		/// </summary>
		/// <param name="resourceId">resource Id for the icon</param>
		/// <param name="context">context of the bitmap.</param>
		/// <param name="resourceFile">resource containing the icon.</param>
		public BitmapAttribute(string resourceId, string context, string resourceFile) : this(resourceId, context) 
		{
			this.resourceFile = resourceFile;
			return;
		}

		/// <summary>
		/// Image (16x16) for this type
		/// </summary>
		public Image Image
		{
			get { return GetImage(new Size(16, 16)); }
		}

		/// <summary>
		/// (32,32) Image for a given type.
		/// </summary>
		public Image LargeImage
		{
			get { return GetImage(new Size(32, 32)); }
		}


		/// <summary>
		/// Icon stored in the properties of a given class.
		/// </summary>
		public Icon Icon
		{
			// Unlike Image, this returns null for any resource that is not an Icon, and never
			// resizes or substitutes a placeholder.
			get { return GetObject() as Icon; }
		}


		/// <summary>
		/// Context of the current attribute.
		/// </summary>
		public string Context
		{
			get { return context; }
		}

		/// <summary>
		/// File containing the resources.
		/// </summary>
		public string ResourceFile
		{
			get { return resourceFile; }
		}

		/// <summary>
		/// Resource Id.
		/// </summary>
		protected string ResourceId
		{
			get { return resourceId; }
		}

		/// <summary>
		/// GetResourceFile should return the filename that will be used to retrieve the icons for 
		/// a given item.
		/// </summary>
		public string GetResourceFile()
		{
			if (!string.IsNullOrEmpty(ResourceFile))
			{
				return ResourceFile;
			}
            // An empty ResourceFile counts as unset; for example id "Save" with no resource file
            // gives "Save.ico".
            return string.Format("{0}.ico", ResourceId);
		}

		/// <summary>
		/// Returns the actual object given the resource id.
		/// </summary>
		/// <returns>returns a boolean, byte, char, datetime, decimal, double, Int16, Int32, Int64, SByte, Single, string,
		/// UInt16, UInt32 or UInt64.</returns>
		protected virtual object GetObject()
		{
			if (string.IsNullOrEmpty(ResourceId))
				return null;
			return SR.GetObject(ResourceId);
		}

		/// <summary>
		/// Changes the resourceId of this attribute to be the same as <c>attr</c>
		/// </summary>
		/// <param name="attr">attribute from which to assign the resourceId</param>
		protected void AssignResourceId(BitmapAttribute attr)
		{
			// Copies only the id; this attribute's context and resource file stay as they were.
			resourceId = attr.resourceId;
		}

		/// <summary>
		/// Assigns this instance's resource id to the value passed in.
		/// </summary>
		/// <param name="resourceId">the new resource id</param>
		protected void AssignResourceId(string resourceId)
		{
			this.resourceId = resourceId;
		}

		private object GetObjectInternal()
		{
			return GetObject();
		}

		private Image GetImage(Size size)
		{
			object bitmap = GetObjectInternal();
			if (bitmap == null)
			{
				return null;
			}
			Icon icon = bitmap as Icon;
			if (icon != null)
			{
				// The resized icon copy is disposed here; ToBitmap produces a separate Bitmap that
				// the caller receives.
				using (Icon newIcon = new Icon(icon, size))
				{
					return newIcon.ToBitmap();
				}
			}
			Image img = bitmap as Image;
			if (img != null)
			{
				// An image already at the requested size is returned itself, not a copy; only a
				// size mismatch creates a new Bitmap.
				if (img.Size != size)
					return (Bitmap) new Bitmap(img, size);
				return img;
			}
			// A resource that exists but is neither Icon nor Image gets a placeholder at the
			// requested size, while a missing one gives null.
			return new Bitmap(Properties.Resources.NotImplemented, size);
		}

		#region private fields
		private string context = string.Empty;	// DocumentExport, Edit, View, Export, Content
		private string resourceId = string.Empty;
		private string resourceFile = string.Empty;
		#endregion
	}
}
