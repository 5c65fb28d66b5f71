/*
 * Field verb shown only for fields not yet marked verified. Each update starts it hidden. For a
 * QuickFields document class that has document properties, or for a document, it asks the field
 * value store whether the context field's name is verified and shows the verb when it is not. For
 * other item types the verb stays hidden.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace Obnevio.QuickFields.ComponentModel.Design;

internal sealed class UnverifiedFieldVerb : FieldVerb
{
	/// <summary>
	/// Starts hidden. OnUpdate decides visibility on each update.
	/// </summary>
	public UnverifiedFieldVerb(FieldContext fieldContext)
		: base("UnverifiedFieldVerb", fieldContext)
	{
		((FieldVerb)this).ToolTipText = Resources.UnverifiedFieldVerb;
		((FieldVerb)this).Enabled = true;
		((FieldVerb)this).Visible = false;
	}

	protected override FieldVerbUpdateArgs OnUpdate()
	{
		FieldVerbUpdateArgs updateArgs = base.OnUpdate();
		((FieldVerbUpdateArgs)updateArgs).Visible = false;
		ISessionItem sessionItem = ((FieldVerb)this).Context.SessionItem;
		if (sessionItem.ItemType == SessionItemType.DocumentClass)
		{
			if (sessionItem is QFDocumentClass qFDocumentClass)
			{
				QFDocumentProperties documentProperties = qFDocumentClass.DocumentProperties;
				if (documentProperties != null)
				{
					UpdateVerb(updateArgs, documentProperties.Fields);
				}
			}
		}
		else if (sessionItem.ItemType == SessionItemType.Document && sessionItem is IDocument document)
		{
			// Any exception while reading the document's fields leaves the verb hidden, because
			// Visible was set to false above.
			try
			{
				UpdateVerb(updateArgs, document.Fields);
			}
			catch
			{
			}
		}
		return updateArgs;
	}

	private void UpdateVerb(FieldVerbUpdateArgs args, BPFields fields)
	{
		((FieldVerbUpdateArgs)args).Visible = !fields.FieldValueStore.GetIsFieldVerified(((ObnevioItemProperties)((FieldVerb)this).Context.Field).Name);
		((FieldVerb)this).Visible = ((FieldVerbUpdateArgs)args).Visible;
	}
}
