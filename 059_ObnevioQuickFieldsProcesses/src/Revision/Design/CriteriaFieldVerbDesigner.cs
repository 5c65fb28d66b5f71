/*
 * Builds field verbs from a revision process's lookup criteria. GetInputFields collects the field
 * names referenced by tokens in the criterion values, ProcessInputFieldVerbs keeps the names the
 * item actually has, and CreateInputFieldVerb makes one verb for each, captioned with the process
 * name. ResolveFieldVerbImage supplies the image for the key those verbs carry.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;


namespace Obnevio.QuickFields.Processes.Revision.Design
{
	public class CriteriaFieldVerbDesigner : RevisionProcessFieldVerbDesigner
	{
		public CriteriaFieldVerbDesigner(RevisionProcess process)
			: base(process)
		{
		}

		protected virtual string InputFieldVerbTooltip
		{
			get { return string.Format(Resources.DataInputField_Text, this.Process.Name); }
		}

		protected virtual string InputFieldVerbIconKey
		{
			get { return "InputFieldVerbIcon"; }
		}

		protected virtual System.Drawing.Icon InputFieldVerbIcon
		{
			get { return Resources.DefaultInputFieldVerbIcon; }
		}

		protected virtual DataRevisionProcess DataProcess
		{
			get { return (DataRevisionProcess)this.Process; }
		}

		/// <summary>
		/// When GetFields yields null for the item, no verbs are built and an empty array is
		/// returned rather than null.
		/// </summary>
		public override Obnevio.BatchProcessor.ComponentModel.Design.FieldVerb[] RetrieveFieldVerbs(Obnevio.BatchProcessor.ISessionItem item, Obnevio.BatchProcessor.BPItemDesigner designer)
		{
			List<Obnevio.BatchProcessor.ComponentModel.Design.FieldVerb> verbCollection = new List<Obnevio.BatchProcessor.ComponentModel.Design.FieldVerb>();
			Obnevio.BatchProcessor.ComponentModel.BPFields fields = this.GetFields(item);
			if (fields != null)
				ProcessInputFieldVerbs(item, fields, verbCollection);
			return verbCollection.ToArray();
		}

		/// <summary>
		/// Only the key assigned in CreateInputFieldVerb gets an image; any other key yields null.
		/// The 16-pixel icon copy is disposed once it has been turned into a bitmap.
		/// </summary>
		public override System.Drawing.Image ResolveFieldVerbImage(string key)
		{
			if (key == InputFieldVerbIconKey)
				using (System.Drawing.Icon icon = new System.Drawing.Icon(InputFieldVerbIcon, new System.Drawing.Size(16, 16)))
					return icon.ToBitmap();

			return null;
		}

		/// <summary>
		/// Names from the criteria that FindField cannot match on this item are skipped silently.
		/// </summary>
		protected virtual void ProcessInputFieldVerbs(Obnevio.BatchProcessor.ISessionItem contextItem, Obnevio.BatchProcessor.ComponentModel.BPFields fields, List<Obnevio.BatchProcessor.ComponentModel.Design.FieldVerb> verbCollection)
		{
			foreach (string fieldName in this.GetInputFields())
			{
				Obnevio.BatchProcessor.ComponentModel.FieldProperties field = fields.FindField(fieldName);
				if (field != null)
				{
					CreateInputFieldVerb(contextItem, verbCollection, field);
				}
			}
		}

		protected virtual void CreateInputFieldVerb(Obnevio.BatchProcessor.ISessionItem contextItem, List<Obnevio.BatchProcessor.ComponentModel.Design.FieldVerb> verbCollection, Obnevio.BatchProcessor.ComponentModel.FieldProperties field)
		{
			Obnevio.BatchProcessor.ComponentModel.Design.FieldContext context = new Obnevio.BatchProcessor.ComponentModel.Design.FieldContext(field, contextItem, this);
			Obnevio.BatchProcessor.ComponentModel.Design.FieldVerb verb = new Obnevio.BatchProcessor.ComponentModel.Design.FieldVerb(this.Process.Name, context);

			verb.ToolTipText = this.InputFieldVerbTooltip;
			verb.ImageKey = this.InputFieldVerbIconKey;
			verb.SuggestedRank = 50;
			verbCollection.Add(verb);
		}

		/// <summary>
		/// Gets list of input field names.
		/// </summary>
		/// <returns>The list of the input field names.</returns>
		protected virtual List<string> GetInputFields()
		{
			List<string> inputFields = new List<string>();
			// The cast requires the process to be a RealTimeLookupProcess; any other process type
			// throws InvalidCastException here.
			foreach (Obnevio.Project.Data.Criterion criterion in ((RealTimeLookupProcess)this.DataProcess).Criteria)
			{
				foreach (Obnevio.TokenParserMatch match in Obnevio.TokenParser.RetrieveTokens(criterion.Value))
				{
					// Only tokens whose custom name matches the fields token name, ignoring case,
					// count as field references.
					if (string.Equals(match.CustomTokenName, Resources.FieldsCustomTokenName, StringComparison.CurrentCultureIgnoreCase))
					{
						// Duplicates are dropped by case-sensitive comparison, and first-seen
						// order is kept: criteria referencing X, then Y, then X give X, Y.
						if (!inputFields.Contains(match.CustomTokenValue))
						{
							inputFields.Add(match.CustomTokenValue);
						}
					}
				}
			}
			return inputFields;
		}
	}

}
