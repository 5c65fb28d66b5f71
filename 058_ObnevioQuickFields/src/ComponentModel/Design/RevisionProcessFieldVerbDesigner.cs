/*
 * Abstract base for field-verb designers bound to one RevisionProcess, which is stored at
 * construction and exposed to subclasses through Process.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public abstract class RevisionProcessFieldVerbDesigner : FieldVerbDesigner
    {
		private RevisionProcess process;

		public RevisionProcessFieldVerbDesigner(RevisionProcess process)
		{
			this.process = process;
		}

		protected RevisionProcess Process
		{
			get
			{
				return process;
			}
		}

		protected virtual BPFields GetFields(ISessionItem item)
		{
			// Documents supply their own fields. Any other item falls back to the fields of its
			// document class. Null is returned when no class is found or its properties are not
			// QFDocumentProperties.
			if (item.ItemType == SessionItemType.Document)
			{
				return ((IDocument) item).Fields;
			}
			else
			{
				DocumentClass documentClass = BPManager.Instance.FindDocumentClass(item);

				if (documentClass != null)
				{
					QFDocumentProperties documentProperties = documentClass.DocumentProperties as QFDocumentProperties;
					if (documentProperties != null)
					{
						return documentProperties.Fields;
					}
				}
			}

			return null;
		}
	}
}
