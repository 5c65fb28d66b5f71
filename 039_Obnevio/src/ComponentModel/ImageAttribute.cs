using System.Drawing;

namespace Obnevio.ComponentModel
{
	/// <summary>
	/// Defines an bitmap for a field that appears in a user interface.
	/// </summary>
	public class ImageAttribute : System.Attribute
	{
		/// <summary>
		/// Initialize a new instance of an <c>ImageAttribute</c>.
		/// </summary>
		public ImageAttribute(string resourceId)
		{
			// Only one per target, since without AttributeUsage AllowMultiple defaults to false.
			this.resourceId = resourceId;
		}

		/// <summary>
		/// The image represented by this attribute.
		/// </summary>
		public Image Image
		{
			get
			{
				// Returns null when the resource is not an Image, such as an Icon; there is no
				// resizing or placeholder here.
				return GetObject() as Image;
			}
		}

		/// <summary>
		/// Resource Id.
		/// </summary>
		protected string ResourceId
		{
			get
			{
				return resourceId;
			}
		}

		/// <summary>
		/// Returns the object for the resource id.
		/// </summary>
		protected virtual object GetObject()
		{
			return SR.GetObject(resourceId);
		}
		
		#region private fields
		private string resourceId;
		#endregion
	}
}
