/*
 * Gathers the field verbs and their images for one session item. Create runs Initialize right
 * after the private constructor. Initialize looks on the item's runtime type for designer
 * attributes whose base type is FieldVerbDesigner and creates each designer named there. When a
 * designer shows field icons, its verbs are merged into the rank-sorted Verbs, and one image is
 * cached per image key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class FieldVerbHelper
	{
		private FieldVerbCollection collection;
		private ISessionItem item;
		private BPItemDesigner designer;
		private Dictionary<string, Image> images;

		private FieldVerbHelper(ISessionItem item, BPItemDesigner designer)
		{
			this.item = item;
			this.designer = designer;
		}

		public FieldVerbCollection Verbs
		{
			get
			{
				if (collection == null)
					collection = new FieldVerbCollection();


				return collection;
			}
		}

		public IDictionary<string, Image> VerbImages
		{
			get
			{
				if (images == null)
					images = new Dictionary<string, Image>();
				return images;
			}
		}

		public static FieldVerbHelper Create(ISessionItem item, BPItemDesigner designer)
		{
			FieldVerbHelper helper = new FieldVerbHelper(item, designer);
			helper.Initialize();

			return helper;
		}

		protected virtual void Initialize()
		{
			// A null item leaves Verbs and VerbImages empty.
			if(item == null)
				return;
			
			DesignerAttribute[] atts = (DesignerAttribute[])item.GetType().GetCustomAttributes(
				typeof(DesignerAttribute), true);
			Type fieldVerbDesignerBaseType = typeof(FieldVerbDesigner);

			foreach (DesignerAttribute att in atts)
			{
				if (fieldVerbDesignerBaseType.AssemblyQualifiedName == att.DesignerBaseTypeName)
				{
					// Type names that don't resolve give null instead of throwing, and are
					// skipped.
					Type fieldVerbDesignerType = Type.GetType(att.DesignerTypeName, false);
					if (fieldVerbDesignerType != null)
					{
						FieldVerbDesigner fieldVerbDesigner =
							(FieldVerbDesigner)Activator.CreateInstance(fieldVerbDesignerType);

						if (fieldVerbDesigner.ShowFieldIcons)
						{
							FieldVerb[] fieldVerbs = fieldVerbDesigner.RetrieveFieldVerbs(item, designer);
							if (fieldVerbs != null)
							{
								Verbs.AddRange(fieldVerbs);
								foreach (FieldVerb verb in fieldVerbs)
								{
									// The first designer to supply an image for a key keeps it. A
									// null image is not stored, so the key is tried again for the
									// next verb.
									if (!VerbImages.ContainsKey(verb.ImageKey))
									{
										Image verbImage = fieldVerbDesigner.ResolveFieldVerbImage(verb.ImageKey);
										if (verbImage != null)
											VerbImages[verb.ImageKey] = verbImage;
									}
								}
							}

						}
					}
				}
			}
		}
	}
}
