/*
 * Marks a class with the option group (tab) it belongs to and, optionally, a resource id for the
 * group's picture. The group name and resource id come from the constructors, while GroupKey and
 * ParentGroupKey are settable named properties. Every picture property reads through GetObject,
 * which looks the id up with SR.GetObject. GetImage then turns whatever comes back into an image
 * of the requested size.
 */
using Obnevio.Properties;
using System;
using System.Drawing;

namespace Obnevio.UI
{
    /// <summary>
	/// Attribute used to reference the group for a type specific Option (Tab).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class OptionGroupAttribute : Attribute
    {
		#region Private Fields

		private string groupName;
		private string groupKey;
		private string parentKey;
        /// <summary>
        /// Stays empty unless the two-argument constructor supplies an id.
        /// </summary>
        private string bitmapId = string.Empty;

        #endregion Private Fields

		#region Public Constructors

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.#ctor(System.String)"]/*'/>
        public OptionGroupAttribute(string group)
        {
            bitmapId = string.Empty;
            groupName = group;
        }

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.#ctor(System.String,System.String)"]/*'/>
        public OptionGroupAttribute(string group, string bitmapId)
        {
            this.bitmapId = bitmapId;
            groupName = group;
        }

		#endregion Public Constructors

		#region Public Properties

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.Group"]/*'/>
		public virtual string Group
		{
			get
			{
				return groupName;
			}
            protected set
            {
                groupName = value;
            }
        }

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.GroupKey"]/*'/>
		public string GroupKey
		{
			get
			{
				return groupKey;
			}
			set
			{
				groupKey = value;
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.ParentGroupKey"]/*'/>
		public string ParentGroupKey
		{
			get
			{
				return parentKey;
			}
			set
			{
				parentKey = value;
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.HasIcon"]/*'/>
		public bool HasIcon
		{
			get
			{
				// True for any non-empty id, even if the lookup later yields neither an Icon nor
				// an Image; Image then falls back to the NotImplemented picture.
				return !string.IsNullOrEmpty(ResourceId);
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.Image"]/*'/>
		public Image Image
		{
			get
			{
				// Asks for 16x16; see GetImage for how each kind of resource is sized.
				return GetImage(new Size(16, 16));
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.LargeImage"]/*'/>
		public Image LargeImage
		{
			get
			{
				// Asks for 32x32, through the same path as Image.
				return GetImage(new Size(32, 32));
			}
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.Icon"]/*'/>
		public Icon Icon
		{
			get
			{
				// Unlike Image, this returns null when the resource is not an Icon, with no
				// fallback picture.
				return GetObject() as Icon;
			}
		}

		#endregion Public Properties

		#region Protected Properties

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.ResourceId"]/*'/>
		protected string ResourceId
		{
			get
			{
				return bitmapId;
			}
		}

		#endregion Protected Properties

		#region Protected Methods

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupAttribute.GetObject"]/*'/>
		protected virtual object GetObject()
		{
			// Virtual so a subclass can supply the picture from elsewhere; Image, LargeImage and
			// Icon all read through here.
			return SR.GetObject(ResourceId);
		}

		#endregion Protected Methods

		#region  Private Methods

		/// <summary>
		/// Picks a path by resource type. An Icon is re-created at the requested size and converted
		/// to a new bitmap. An Image is returned as is when its size already matches, or copied
		/// into a new Bitmap scaled to that size. Anything else, including null, yields the
		/// NotImplemented resource.
		/// </summary>
		private Image GetImage(Size size)
		{
			//unboxing and validating icon validity
			object resourceObj = GetObject();
			Icon resourceIcon = resourceObj as Icon;

			Image returnImage;
			if (resourceIcon != null)
			{
				// The resized Icon is only needed for the conversion, so it is disposed once
				// ToBitmap has produced the bitmap.
				using (Icon myIcon = new Icon(resourceIcon, size))
				{
					returnImage = myIcon.ToBitmap();
				}
			}
			else
			{
				Image image = resourceObj as Image;
				if (image != null)
				{
					// Example: a 32x32 Image read through Image (16x16) is scaled into a new
					// Bitmap, while LargeImage gets the looked-up object itself.
					if (image.Size != size)
					{
						return new Bitmap(image, size);
					}
					else
					{
						return image;
					}
				}
				else
				{
					return Obnevio.Properties.Resources.NotImplemented;
				}
			}

			return returnImage;
		}

		#endregion  Private Methods
	}
}
