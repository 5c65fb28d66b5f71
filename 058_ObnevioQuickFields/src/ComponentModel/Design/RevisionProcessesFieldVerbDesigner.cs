/*
 * Gathers field verbs from every enabled revision process of an item. For each process it finds
 * DesignerAttribute entries whose base type is RevisionProcessFieldVerbDesigner, creates that
 * designer with the process, and asks it for verbs. The verb images are cached by key in this
 * instance, so ResolveFieldVerbImage can serve them later without the per-process designers.
 */
using System.Drawing;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System;
using System.ComponentModel;
using Obnevio.Project;
using System.Collections.Generic;
using Obnevio.QuickFields.Scripting;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class RevisionProcessesFieldVerbDesigner : FieldVerbDesigner
    {
		/// <summary>
		/// Keyed by ImageKey. The first designer to return a non-null image for a key fills the
		/// entry, and later designers are not asked for that key.
		/// </summary>
		private Dictionary<string, Image> images = new Dictionary<string, Image>();

		public override FieldVerb[] RetrieveFieldVerbs(ISessionItem item, BPItemDesigner designer)
		{
			List<FieldVerb> verbs = new List<FieldVerb>();
			RevisionProcessCollection collection = GetRevisionProcesses(item);

			if (collection != null)
			{
				Type baseType = typeof (RevisionProcessFieldVerbDesigner);
				foreach (RevisionProcess process in collection)
				{
					if (process.Enabled)
					{
						try
						{
							foreach (DesignerAttribute attr in AttributeHelper.GetAttributes<DesignerAttribute>(process))
							{
								// Matching uses the assembly-qualified name, so attributes naming
								// any other designer base type are skipped.
								if (attr.DesignerBaseTypeName == baseType.AssemblyQualifiedName)
								{
									// The designer type needs a constructor taking the process;
									// the instance is created on each call and not kept.
									RevisionProcessFieldVerbDesigner verbDesigner = (RevisionProcessFieldVerbDesigner) Activator.CreateInstance(TypeGetter.GetType(attr.DesignerTypeName), new object[] {process});
									// Designers that switch off field icons contribute no verbs
									// and no images.
									if (verbDesigner.ShowFieldIcons)
									{
										FieldVerb[] fieldVerbList = verbDesigner.RetrieveFieldVerbs(item, designer);
										if (fieldVerbList != null)
										{
											verbs.AddRange(fieldVerbList);
											foreach (FieldVerb verb in fieldVerbList)
											{
												if (!images.ContainsKey(verb.ImageKey))
												{
													Image image = verbDesigner.ResolveFieldVerbImage(verb.ImageKey);
													if (image != null)
													{
														images[verb.ImageKey] = image;
													}
												}
											}
										}
									}
								}
							}
						}
						catch (Exception ex)
						{
							// A failure is reported and the loop moves on to the next process;
							// verbs already added from the failing process stay in the list.
							BaseProject.ShowErrorMessage(ex, true);
						}
					}
				}
			}

			return verbs.ToArray();
		}

		public override Image ResolveFieldVerbImage(string key)
		{
			Image image;

			// Keys never cached, including those whose designer returned a null image, yield null.
			if (images.TryGetValue(key, out image))
			{
				return image;
			}

			return null;
		}

		protected virtual RevisionProcessCollection GetRevisionProcesses(ISessionItem item)
		{
			// Items without revision processing return null, and RetrieveFieldVerbs then returns
			// an empty array.
			if (item is ISupportRevisionProcessing)
			{
				return ((ISupportRevisionProcessing) item).RevisionProcesses;
			}

			return null;
		}
	}
}
